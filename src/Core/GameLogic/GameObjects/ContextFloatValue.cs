/*
 * Holds a float together with the game object that produced it, plus a lazily created string-keyed
 * bag of extra data. Entries get either an auto id from a counter or a caller-chosen id, and Clone
 * copies the bag into a new dictionary so the two can diverge, though the stored values are not
 * duplicated.
 */
using System.Collections.Generic;
using System.Linq;

namespace Core.GameLogic.GameObjects
{
    public class ContextFloatValue : IContext
    {
        public float Value { get; private set; }
        public IGameObject Creator { get; private set; }

        /// <summary>
        /// Stays null until the first Add or SetUseCustomId, so ContainsKey and Get null-check it
        /// before use.
        /// </summary>
        private Dictionary<string, object> context;
        private int lastId = 0;

        public ContextFloatValue(float value, IGameObject creator)
        {
            Value = value;
            Creator = creator;
            context = null;
        }

        public void SetValue(float newValue)
        {
            Value = newValue;
        }

        public void SetCreator(IGameObject creator)
        {
            Creator = creator;
        }

        public ContextFloatValue Clone()
        {
            var result = new ContextFloatValue(Value, Creator);
            result.context = context?.ToDictionary(entry => entry.Key,
                entry => entry.Value);
            return result;
        }

        public bool ContainsKey(string id)
        {
            return context != null && context.ContainsKey(id);
        }

        /// <summary>
        /// Ids come from the counter as decimal text: the first call returns "0", the next "1", and
        /// so on.
        /// </summary>
        public string Add(object data)
        {
            if (context == null)
            {
                context = new Dictionary<string, object>();
            }
            context[lastId.ToString()] = data;
            lastId++;
            return (lastId - 1).ToString();
        }

		public void SetUseCustomId<TType>(string id, TType data)
		{
			if (context == null)
			{
				context = new Dictionary<string, object>();
			}
			
			context[id] = data;
		}

		/// <summary>
		/// A missing id logs an error and returns defaultValue; a stored value of a different type
		/// makes the cast throw.
		/// </summary>
		public TObjectType Get<TObjectType>(string id, TObjectType defaultValue = default(TObjectType))
        {
            if (context != null && context.ContainsKey(id))
            {
                return (TObjectType) context[id];
            }
			Debug.LogError("Don't find data in context. Id: " + id);

			return defaultValue;
        }
    }
}
