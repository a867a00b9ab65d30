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
    }
}
