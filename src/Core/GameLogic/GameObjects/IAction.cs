/*
 * Declares an action that runs against a given process context.
 */
using Core.GameLogic.Aspects.Configs;
using Scripts.Core.GameLogic.Aspects.Conditions;

namespace Core.GameLogic.GameObjects
{
    public interface IAction
    {
        void Use(ProcessContext processContext);
    }
}
