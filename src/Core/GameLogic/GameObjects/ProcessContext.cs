/*
 * Keyed store of objects shared along a process, layered as a chain in which each context has its
 * own dictionary and an optional parent set by Clone. Reads through ContainsKey and Get check the
 * local dictionary first and then walk up the parents. Writes through Add and SetUseCustomId touch
 * only the local layer, so a clone can shadow its parent's entries but never change them. Add
 * hands out sequential numeric string keys, and the root object takes key "0".
 */
using System.Collections.Generic;

namespace Core.GameLogic.GameObjects
{
    public class ProcessContext : IContext
    {
        public IGameObject RootObject { get; private set; }

        private Dictionary<string, object> contextData;
        private int currentId;
        private ProcessContext previousContext;

        public ProcessContext(IGameObject rootObject)
        {
            RootObject = rootObject;
            contextData = new Dictionary<string, object>
            {
                { currentId.ToString(), rootObject }
            };
            // The root holds id 0, so the first Add on a fresh context returns "1".
            currentId++;
        }

        private ProcessContext()
        {
        }

        public bool ContainsKey(string id)
        {
            if (contextData != null && contextData.ContainsKey(id))
                return true;
            return previousContext?.ContainsKey(id) ?? false;
        }

        public string Add(object data)
        {
            string resultId = currentId.ToString();
            
            if (contextData == null)
            {
                contextData = new Dictionary<string, object>();
            }
            // Dictionary.Add throws if the key already exists, for example when SetUseCustomId has
            // already stored that numeric string.
            contextData.Add(resultId, data);
            currentId++;
            return resultId;
        }

        public void SetUseCustomId<TType>(string id, TType data)
        {
            if (contextData == null)
            {
                contextData = new Dictionary<string, object>();
            }

            contextData[id] = data;
        }

        /// <summary>
        /// A key found locally wins even if its value is null, and a stored value of another type
        /// makes the cast throw.
        /// </summary>
        public TObjectType Get<TObjectType>(string id, TObjectType defaultValue = default(TObjectType))
        {
            if (contextData != null && contextData.ContainsKey(id))
            {
                return (TObjectType) contextData[id];
            }

            if (previousContext != null)
            {
                return (previousContext.Get<TObjectType>(id, defaultValue));
            }

            return defaultValue;
        }

        public ProcessContext Clone()
        {
            // Copying currentId lets the clone continue the parent's numbering: a parent at 3
            // gives the clone's first Add "3". The clone's own dictionary stays null until its
            // first write.
            return new ProcessContext {previousContext = this, currentId = currentId, RootObject = RootObject};
        }
    }
}
