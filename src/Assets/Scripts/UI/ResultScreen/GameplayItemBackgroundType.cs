/*
 * Serializable choice between small and big result-screen gameplay item backgrounds.
 */
using UnityEngine;

namespace Assets.Scripts.UI.ResultScreen
{
    [System.Serializable]
    public enum GameplayItemBackgroundType
    {
        SmallSizeBackground,
        BigSizeBackground,
    }
}
