/*
 * Declares a marker interface for capturable spawners and an aspect implementing it whose release
 * does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Core.GameLogic.Aspects.SpawnAspects
{
    public interface ICapturableSpawnAspect : ISpawnAspect
    {
    }

    public class CapturableSpawnAspect : BaseAspect, ICapturableSpawnAspect
    {
        public override void Release()
        {
        }
    }
}
