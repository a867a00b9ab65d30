namespace BackEnd
{
    /// <summary>
    /// Which music set plays. ForceSetState switches at once, e.g. back to the menu music when a
    /// tutorial match is left.
    /// </summary>
    public static class MusicCtrl
    {
        public enum State
        {
            InMenu
        }

        public static State CurrentState { get; private set; }

        public static void ForceSetState(State state)
        {
            CurrentState = state;
        }
    }
}
