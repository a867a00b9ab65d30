/*
 * Aspect for IDamageOnCollisionAspect with no behavior; its Release is empty.
 */
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public class DamageOnCollisionAspect : BaseAspect, IDamageOnCollisionAspect
    {
        public override void Release()
        {
        }
    }
}
