using JetBrains.Annotations;
using System;
using UnityEngine;

namespace RateUs
{
    public interface IRateUsHandler
    {
        /// <summary>
        /// If return unsuccess result it is necessary to set ShowRateUs table again all fields.
        /// </summary>
        RateUs Load();
        /// <summary>
        /// Every argument defaults to null, so a caller can name only the fields it saves.
        /// </summary>
        void Save([CanBeNull]string buildVersionRateUs = null, float? blockDataShowRateUs = null, int? countShowRateUs = null);
    }

    /// <summary>
    /// Serializable so Unity's serializer can store these public fields.
    /// </summary>
    [Serializable]
    public struct RateUs
    {
        [SerializeField] public string BuildVersionRateUs;
        [SerializeField] public float BlockDataShowRateUs;
        [SerializeField] public int CountShowRateUs;
        [SerializeField] public int ShowInCurrentBuild;
        [SerializeField] public float BlockDataInYearRateUs;
    }
}
