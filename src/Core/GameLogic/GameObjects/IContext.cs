using Scripts.Core.GameLogic.Aspects.Conditions;

namespace Core.GameLogic.GameObjects
{
    /// <summary>
    /// Контекст, это некая сущность, которая проносится между конфигами. По умолчанию, значимый, но если с:
    /// Через <see cref="SetUseCustomId{TType}"/> задать id - его можно использовать для просачивания значений между конфигами.
    /// Либо есть методы, которые позволяют пометить что либо в контексте - но это больше для ActionAspect.
    /// </summary>
    public interface IContext
    {
        /// <summary>
        /// Lookup by string id.
        /// </summary>
        bool ContainsKey(string id);
        /// <summary>
        /// Stores the data and returns the id it was stored under.
        /// </summary>
        string Add(object data);

        void SetUseCustomId<TType>(string id, TType data);

        /// <summary>
        /// Returns defaultValue when the id is missing.
        /// </summary>
        TObjectType Get<TObjectType>(string id, TObjectType defaultValue = default);
    }
}
