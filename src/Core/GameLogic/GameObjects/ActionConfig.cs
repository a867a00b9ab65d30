using System;
using Core.GameLogic.Aspects.Configs;

namespace Core.GameLogic.GameObjects
{
    /// <summary>
    /// An action kept as an asset; Use runs it against a process context.
    /// </summary>
    [Serializable]
    public abstract class ActionConfig : UnionConfig, IAction
    {
        public abstract void Use(ProcessContext processContext);

        /// <summary>
        /// The object picked by the sifter when there is one, else the object stored in the context
        /// under the id (as its decimal string); null when there is none.
        /// </summary>
        public static IGameObject GetObject(ProcessContext context, IContextSift<IGameObject> sifter, int objectId)
        {
            if (sifter != null)
            {
                return sifter.Evaluate(context);
            }

            return context.Get<IGameObject>(objectId.ToString(), null);
        }

        /// <summary>
        /// Uses each action of the list, in order, on the context; a list left unset runs nothing.
        /// </summary>
        protected static void InvokeActions(ProcessContext context, ActionConfig[] actions)
        {
            if (actions == null)
            {
                return;
            }

            foreach (var action in actions)
            {
                InvokeAction(context, action);
            }
        }

        /// <summary>
        /// Uses the action on the context; an empty slot is skipped.
        /// </summary>
        protected static void InvokeAction(ProcessContext context, ActionConfig action)
        {
            if (action != null)
            {
                action.Use(context);
            }
        }
    }
}
