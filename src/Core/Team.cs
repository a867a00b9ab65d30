namespace Core
{
    /// <summary>
    /// Team0 and Team1 start at 1 so NotSetted can stay 0; Neutral and Observer sit apart at 30 and
    /// 31.
    /// </summary>
    [System.Serializable]
    public enum Team
    {
        NotSetted = 0,
        /// <summary>
        /// Another name of NotSetted: the team is not known yet.
        /// </summary>
        None = NotSetted,
        Team0 = 1,
        Team1 = 2,

        Neutral = 30,
        Observer = 31,
    }
}
