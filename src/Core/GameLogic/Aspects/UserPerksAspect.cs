/*
 * Aspect for IUserPerksAspect with no behavior; its Release is empty.
 */
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public class UserPerksAspect : BaseAspect, IUserPerksAspect
    {
        public override void Release()
        {
        }
    }
}
