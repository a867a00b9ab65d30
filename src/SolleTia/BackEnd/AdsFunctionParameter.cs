namespace SolleTia.BackEnd
{
    /// <summary>
    /// What a watched ad is for, sent to the back end that rewards it: the ad type's name and the
    /// item, slot index or item instance that it speeds up, when it has one.
    /// </summary>
    public class AdsFunctionParameter
    {
        public string Type;
        public string ItemId;
        public int? ItemIndex;
        public string ItemInstanceId;
    }
}
