/*
 * Holds no state: it only reads its ResistanceAspectConfig through a private property and does
 * nothing on Release.
 */
using Core.GameLogic.Aspects.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public class ResistanceAspect : BaseAspect, IResistanceAspect
    {
        private  ResistanceAspectConfig Config => GetConfig<ResistanceAspectConfig>();

        public override void Release()
        {
        }
    }
}
