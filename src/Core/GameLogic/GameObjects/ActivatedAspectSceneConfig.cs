/*
 * Serializable per-scene settings held in ActivatedAspect.SceneConfig: a list of capturable
 * points, a team, and a flag named InvertActivation.
 */
using Core.GameLogic.Aspects.CaptureAspects;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [Serializable]
    public class ActivatedAspectSceneConfig
    {
        [SerializeField]
        public List<CapturablePointAspect> CapturableObject;

        [SerializeField]
        public Team ByTeam;

        [SerializeField]
        public bool InvertActivation;
    }
}
