using System;
using Core.Eventor.Reactive;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Aspects.Configs.Authorization;
using Core.GameLogic.Data;
using Core.GameLogic.Modifiers.Configs;
using Core.GameLogic.Publics;
using Core.GameLogic.SiftConditions;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    /// <summary>
    /// Carries no settings of its own, only the shared base fields.
    /// </summary>
    [System.Serializable]    
    [CreateAssetMenu(fileName = "FlyAffector",menuName = "Configs/AffectorsConfigs/Other/FlyAffector")]
    public class FlyAffectorConfig : AffectorConfig
    {
        
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new FlyAffector(this);
        }
    }
}
