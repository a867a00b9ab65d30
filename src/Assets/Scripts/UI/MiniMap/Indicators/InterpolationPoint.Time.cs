namespace Assets.Scripts.UI.MiniMap.Indicators
{
    public partial struct InterpolationPoint
    {
        /// <summary>
        /// Time.time when the position was sampled.
        /// </summary>
        public float Time { get; set; }
    }
}
