using System;

namespace Core.GameLogic.GameObjects
{
    /// <summary>
    /// Numeric values are serialized, so reordering must keep them fixed.
    /// </summary>
    [Serializable]
    public enum AffectorTag
    {
        /// <summary>
        /// Нельзя снять пассивному аффектору
        /// </summary>
        Negative = 0, 
        /// <summary>
        /// Можно удалить обычному аффектору
        /// </summary>
        Positive = 1,
        /// <summary>
        /// Нельзя снять без какого ни будь тригера
        /// </summary>
        Passive = 10,
        /// <summary>
        /// Для морфинга
        /// </summary>
        Morph = 20,
        /// <summary>
        /// Для огненных атак
        /// </summary>
        Fire = 30,
        /// <summary>
        /// Для стана. 
        /// </summary>
        Stun = 40,
        /// <summary>
        /// Для замедления. Не ест стан
        /// </summary>
        Slow = 50
    }
}
