/*
 * Plain data holder pairing a deactivation time with an integer value, both set by the
 * constructor.
 */
namespace Core.GameLogic.GameModes.WaterDefence
{
    public class WaterLossModificator
    {
        public float DeactivateTime;
        public int Value;

        public WaterLossModificator(float deactivateTime, int value)
        {
            DeactivateTime = deactivateTime;
            Value = value;
        }
    }
}
