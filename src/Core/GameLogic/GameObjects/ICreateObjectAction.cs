/*
 * Declares an action that creates an object from a config, along with condition monitors and
 * condition actions.
 */
using Core.GameLogic.Aspects.Configs;
using Scripts.Core.GameLogic.Aspects.Conditions;

namespace Core.GameLogic.GameObjects
{
    public interface ICreateObjectAction
    {
        GameObjectConfig CreatedObjectConfig { get; }
        IConditionMonitor[] ConditionMonitors { get; }
        IAction[] CondidionActions { get; }
    }
}
