namespace Core.Metrica
{
    /// <summary>
    /// What is known of the running battle for its finish event: kept by GameStateMetricaManager
    /// until the battle ends normally, or is reported as a disconnect or quit.
    /// </summary>
    public struct BattleFinishResult
    {
        public string BattleId;
        public string PlayerResult;
        public int Duration;
        public string Hero;
        public int Damage;
        public int Kills;
        public int Deaths;
        public string GameMode;
        public string FinishReason;
        public string EndType;
        public int PlaceInTeam;
        public int XpReward;
        public int SoftRaward;
    }
}
