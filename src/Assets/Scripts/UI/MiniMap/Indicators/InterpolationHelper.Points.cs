using System.Collections.Generic;

namespace Assets.Scripts.UI.MiniMap.Indicators
{
    public partial class InterpolationHelper
    {
        /// <summary>
        /// Samples not yet played, oldest first.
        /// </summary>
        private readonly Queue<InterpolationPoint> points;

        /// <summary>
        /// The two samples GetPosition currently lerps between.
        /// </summary>
        private InterpolationPoint start;
        private InterpolationPoint end;
    }
}
