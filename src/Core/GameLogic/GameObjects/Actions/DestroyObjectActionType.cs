using System;

namespace Core.GameLogic.GameObjects.Actions
{
    /// <summary>
    /// KillSelf is zero and is the default.
    /// </summary>
    [Serializable]
    public enum DestroyObjectActionType
    {
        KillSelf = 0, // игроки можно прекрасно использовать этот тип
        Destroy = 10, // только для NetworkServer, если попытаться этим убить игрока то все сломается
    }
}
