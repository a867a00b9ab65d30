/*
 * Declares TeslaTracesController as a plain class with no base type and no members, so it has no
 * behaviour.
 */
using Core.Factories;
using Core.GameLogic.Aspects;
using Core.GameLogic.Behaviours;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Guns;
using Core.Visual.Guns;
using Core.Visual.Particles;
using UnityEngine;

namespace Core.Visual.Guns.GunTraces
{
    public class TeslaTracesController
    {
    }
}
