/*
 * Abstract config base over IResist and IGameObject; only subclasses construct it.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;

namespace Core.GameLogic.GameObjects
{
    public abstract class ResistConfig : Config<IResist, IGameObject>
    {
        protected ResistConfig() { }
    }
}
