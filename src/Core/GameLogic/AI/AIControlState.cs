/*
 * Serializable AI tuning data. RandomizedParameter draws a float from Unity's Random.Range between
 * its min and max, and the float overload includes both ends. AIWeaponParameterSettings pairs a
 * gun config with such a range.
 */
using System;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Guns;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Core.GameLogic.AI
{
    [Serializable]
    public class RandomizedParameter
    {
        [SerializeField]
        public float MinParameterValue;
        
        [SerializeField]
        public float MaxParameterValue;

        public float GenerateRandomValue()
        {
            return Random.Range(MinParameterValue, MaxParameterValue);
        }
    }

    [Serializable]
    public class AIWeaponParameterSettings
    {
        [SerializeField]
        public GunConfig GunConfig;
        
        [SerializeField]
        public RandomizedParameter RandomizedParameter;
    }
}
