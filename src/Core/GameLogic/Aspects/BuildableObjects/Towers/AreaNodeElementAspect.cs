/*
 * Aspect with no state or behaviour of its own; Release does nothing.
 */
using Core.GameLogic.Data;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Aspects.BuildableObjects.Towers {
    public class AreaNodeElementAspect : BaseAspect, IAreaNodeElementAspect, IAspect, IReleasable {
        public override void Release() {
        }
    }
}
