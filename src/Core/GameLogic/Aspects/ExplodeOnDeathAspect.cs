/*
 * Keeps no state: it exposes only a typed accessor for its ExplodeOnDeathAspectConfig and a
 * Release with nothing to undo.
 */
using Core.GameLogic.Aspects.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Configures;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public class ExplodeOnDeathAspect : BaseAspect, IExplodeOnDeathAspect
    {
        private ExplodeOnDeathAspectConfig Config => this.GetConfig<ExplodeOnDeathAspectConfig>();

        public override void Release()
        {
        }
    }
}
