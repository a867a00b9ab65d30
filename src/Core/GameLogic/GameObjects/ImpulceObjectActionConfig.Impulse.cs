/*
 * Adds an extra impulse vector to the impulse object action's settings.
 */
namespace Core.GameLogic.GameObjects
{
    public partial class ImpulceObjectActionConfig
    {
        public UnityEngine.Vector3 AdditionalImpulse;
    }
}
