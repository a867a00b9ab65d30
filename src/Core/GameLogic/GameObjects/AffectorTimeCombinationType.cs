using System;

namespace Core.GameLogic.GameObjects
{
    /// <summary>
    /// Decides how a reapplied affector's time combines with the previous one.
    /// </summary>
    [Serializable]
    public enum AffectorTimeCombinationType
    {
        //не делаем ничего с новым, но оставляем старое время
        DoNothing = 0,
        
        //${среднее время}${старый хэш} -> {большее значение}
        BigestTime = 10, 
        
        //${Среднее время}${старый хэш} -> {большее значение} + {оставшееся время предыдущего хэша}
        SummTime = 20,

        //принудительное задание нового значения в аффектор
        SetNewestTime = 30,

        //сохранение старого значения и добавления его к новому
        SetOldestTime = 40
    }
}
