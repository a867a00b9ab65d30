/*
 * Declares an aspect for objects built over time, exposing creation progress and callbacks for
 * start and completion.
 */
using System;

namespace Core.GameLogic.Aspects.BuildableObjects
{
    public interface IBuildableObjectAspect : IAspect, IReleasable
    {
        float CreationTime { get; }
        bool IsFullyCreated { get; }
        float TotalCreationTime { get; }
        Action OnBeginCreation { get; set; }
        Action OnFullyCreated { get; set; }
    }
}
