namespace ClientSideTutorials.Aspects.Affectors
{
    /// <summary>
    /// The status effects a tutorial unit can receive.
    /// </summary>
    public enum TutorialAffectorType
    {
        FlameAffector,
        StunAffector
    }
}
