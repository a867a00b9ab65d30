/*
 * Serializable pairing of a GameObject with the ActivateOption that governs how it is toggled.
 */
using System;
using UnityEngine;

namespace UI.UGUI
{
    [Serializable]
    public struct ActivateObject
    {
        [SerializeField]
        public ActivateOption ActivateOption;
        [SerializeField]
        public GameObject Object;
    }
}
