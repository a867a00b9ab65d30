using System;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Asset that binds the receive-affector interface to ReceiveAffectorAspect; it carries no
    /// settings.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "ReceiveAffectorAspectConfig",
        menuName = "Configs/AspectConfigs/ReceiveAffectorAspectsConfigs/ReceiveAffectorAspectConfig")]
    public class ReceiveAffectorAspectConfig : AspectConfigBase<IReceiveAffectorAspect, ReceiveAffectorAspect>
    {
    }
}
