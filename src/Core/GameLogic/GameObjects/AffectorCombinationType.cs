using System;

namespace Core.GameLogic.GameObjects
{
    /// <summary>
    /// Explicit values keep serialized affector settings stable.
    /// </summary>
    [Serializable]
    public enum AffectorCombinationType
    {
        //добавляем без учета совпадения по хешам
        JustAdd = 0,

        //считаем хеши, если существует, то удаляем или обновляем предыдущий, добавляя нового
        LeaveNewest = 20,

        //считаем хеши, если существует, тогда ничего не делаем
        LeaveOldest = 21,

        //считаем хеши, если существует, то указываем стек
        Stack = 30
    }
}
