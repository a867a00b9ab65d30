namespace SolleTia.BackEnd
{
    /// <summary>
    /// Where the hero rotation stands this session: not read yet, read, or not available to this
    /// player.
    /// </summary>
    public enum RotationState
    {
        NotGetted,
        Getted,
        NotAbleToBeGetted
    }
}
