namespace UnityHelpers.Serializable
{
    /// <summary>
    /// State shared by every UpdateOffsetter: how many times the synchronised clock that they run
    /// on has been set up anew. A running offsetter that sees the count change carries its
    /// progress over to the new clock instead of jumping with it.
    /// </summary>
    public static class UpdateOffsetterStatic
    {
        public static int ClockVersion { get; private set; }

        public static void Reset()
        {
            ClockVersion++;
        }
    }
}
