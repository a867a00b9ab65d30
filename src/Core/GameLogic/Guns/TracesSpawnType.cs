using System;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    /// <summary>
    /// Sets whether traces spawn once per fire or on each shot.
    /// </summary>
    [Serializable]
    public enum TracesSpawnType
    {
        WhenFire = 0,
        EachShot = 10,
    }
}
