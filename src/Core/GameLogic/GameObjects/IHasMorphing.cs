/*
 * Declares morphing for a game object: morph into another config for a time with options, or
 * demorph. Both calls return an IGameObject. A stack of morphing objects is set with its start
 * time and duration, and can be checked for emptiness. Events report morph results and the
 * pre-morph flag.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.Morphing;

namespace Core.GameLogic.GameObjects
{
    public interface IHasMorphing
    {
        float MorphingTime { get; set; }
        float StartMorphTime { get; set; }
        void SetMorphStack(Stack<MorphingObject> stack, float startMorphingTime, float morphingTime);
        IGameObject Morph(Aspects.Configs.GameObjectConfig to, float time, Morphing.MorphOption migrationOptions);
        IGameObject DeMorph();
        bool IsMorphingStackNotEmpty();
        event Action<IGameObject, bool, float> OnMorphedTo;
        event Action<bool> OnPreMorph;
    }
}
