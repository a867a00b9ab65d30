using Core.GameLogic.Aspects.Configs;
using Scripts.Core.GameLogic.Aspects.Conditions;

namespace Core.GameLogic.GameObjects
{
    /// <summary>
    /// Просеиватель контекста - используется, чтобы форматировать контекст для дополнительного использования в Conditions/Actions
    /// Используется через интерфейс и имеет свой отдельный конфиг - тут у нас только вспомогатлеьные классы
    /// </summary>
    /// <typeparam name="TValue">Входной параметр, последующее фильтрование контекста происходит в <see cref="Evaluate"/></typeparam>
    public interface IContextSift<TValue>
    {
        /// <summary>
        /// Turns a process context into a TValue.
        /// </summary>
        TValue Evaluate(ProcessContext context);
    }
}
