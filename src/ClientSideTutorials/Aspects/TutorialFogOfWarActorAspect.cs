using Core.ComplexValue;
using Core.GameLogic.Aspects;
using System;
using UnityEngine.Networking;
using UnityHelpers.NetworkExtension;

namespace ClientSideTutorials.Aspects
{
    /// <summary>
    /// Fog-of-war actor that is always visible. IsVisible is fixed at true, deserialization reads
    /// nothing, and no code here raises the visibility events or reads IsInvisible.
    /// </summary>
    public class TutorialFogOfWarActorAspect : BaseAspect, IFogOfWarActorAspect
    {
        public ComplexBoolValue IsInvisible { get; } = new ComplexBoolValue(false, true);

        public bool IsVisible => true;

        public Action<bool> OnVisibleChanged { get; set; }
        public Action<bool> OnInvisibleChanged { get; set; }

        public override void Release()
        {
        }

        public void OnDeserialize(NetworkReader networkReader, bool isInitialState)
        {
        }
    }
}
