using System;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    /// <summary>
    /// Sets whether traces spawn once per fire, on each shot, or all the time while firing.
    /// </summary>
    [Serializable]
    public enum TracesSpawnType
    {
        WhenFire = 0,
        EachShot = 10,
        ContinuousFire = 20,
    }
}
