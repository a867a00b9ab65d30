/*
 * Checks a float against a threshold stored with the asset, so the operator and the number are
 * both picked in the inspector; any Comparison value other than the five handled ones makes
 * Compare return false.
 */
using System;

namespace Core.GameLogic.Aspects.Configs
{
    /// <summary>
    /// A serialized comparison against a fixed value: Compare(x) checks "x ComparisonType Value".
    /// </summary>
    [Serializable]
    public class ComparisonFloat
    {
        public Comparison ComparisonType = Comparison.Equal;
        public float Value;

        /// <summary>
        /// With ComparisonType More and Value 3, Compare(5) tests 5 &gt; 3 and returns true, while
        /// Compare(3) returns false.
        /// </summary>
        public bool Compare(float value)
        {
            switch (ComparisonType)
            {
                case Comparison.Less:
                    return value < Value;
                case Comparison.LessOrEqual:
                    return value <= Value;
                case Comparison.Equal:
                    return value == Value;
                case Comparison.MoreOrEqual:
                    return value >= Value;
                case Comparison.More:
                    return value > Value;
                default:
                    return false;
            }
        }
    }
}
