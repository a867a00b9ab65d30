/*
 * Base contract for an aspect that belongs to an IGameObject Owner and is set up by Initialize
 * with that owner and an AspectConfig. StartAspect and AllAspectsStarted are separate start hooks.
 * Morph and DeMorph receive the previous object and a MorphingObject stack, and release comes from
 * IReleasable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Morphing;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public interface IAspect : IReleasable
    {
        IGameObject Owner { get; }
        void Initialize(IGameObject owner, AspectConfig config);

        Type InterfaceType { get; set; }
        AspectConfig AspectConfig { get; }

        void Morph(IGameObject oldObject, Stack<MorphingObject> stack);
        void DeMorph(IGameObject oldObject, Stack<MorphingObject> stack);

        void AllAspectsStarted();
        void StartAspect();
    }
}
