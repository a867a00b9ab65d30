/*
 * Networked aspect holding the affectors on its object. It counts them per AffectorConfig,
 * enumerates the configs and the HashSet groups of IAffector, and raises update, add and remove
 * callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.GameLogic.Aspects
{
    public interface IReceiveAffectorAspect : INetworkAspect
    {
        int CountOfAffectors(AffectorConfig affectorConfig);        
        IEnumerable<AffectorConfig> AffectorsEnumerable { get; }
        IEnumerable<HashSet<IAffector>> AffectorsHashSet { get; }

        Action<IAffector> OnUpdateAffector { get; set; }
        Action<IAffector> OnAddAffector { get; set; }
        Action<IAffector> OnRemoveAffector { get; set; }        
    }
}
