/*
 * Base for a value that writes and reads itself over the network and reports changes: the setter
 * stores a new value only when it differs and then notifies listeners, while subclasses supply the
 * wire format.
 */
using System;
using UnityEngine.Networking;

namespace UnityHelpers.NetworkExtension
{
    public abstract class SerializableVariable<TType> : ISerializableVariable
    {
        private TType currentValue;

        protected SerializableVariable(TType startValue, bool necessarilySerialize = true,
            Action<TType> onChangeValue = null)
        {
            // The start value is stored directly, so no change callback fires for it.
            currentValue = startValue;
            if (onChangeValue != null)
            {
                OnChangeValue += onChangeValue;
            }

            NecessarilySerialize = necessarilySerialize;
        }

        public virtual TType CurrentValue
        {
            get => currentValue;

            set
            {
                if (ValuesIsEqual(currentValue, value))
                {
                    return;
                }

                currentValue = value;
                // OnChange receives the variable itself and runs before OnChangeValue, which
                // receives the new value; OnChange is a plain property, so assigning it replaces
                // any earlier handler.
                OnChange?.Invoke(this);
                OnChangeValue?.Invoke(currentValue);
            }
        }

        protected virtual bool ValuesIsEqual(TType a, TType b)
        {
            return a.Equals(b);
        }

        public abstract void Serialize(NetworkWriter writer);

        public abstract void Deserialize(NetworkReader networkReader);

        public bool NecessarilySerialize { get; set; }
        public Action<ISerializableVariable> OnChange { get; set; }
        public event Action<TType> OnChangeValue;
    }
}
