/*
 * How blood is searched for: by raycast or by sector.
 */
using System;
using Core.GameLogic.GameObjects;
using Core.Visual.Particles;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    [Serializable]
    public enum SearchTypeBlood
    {
        Raycast = 0, Sector = 1
    }
}
