using Core.GameLogic.GameObjects;

namespace Core.TargetingSystem
{
    /// <summary>
    /// A target found by the aim search: the object, the angle between the search direction and
    /// it, and the priority it scored.
    /// </summary>
    public class AimingTarget
    {
        public float Angle { get; }
        public IGameObject Target { get; }
        public float Priority { get; }

        public AimingTarget(float angle, IGameObject target, float priority)
        {
            Angle = angle;
            Target = target;
            Priority = priority;
        }
    }
}
