/*
 * Configures a flying affector with no settings of its own beyond AffectorConfig. CreateAffector
 * passes this config to a new FlyAffector.
 */
using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Data;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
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
