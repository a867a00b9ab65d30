/*
 * Config of visual parts to show or hide, by object and by render name, added to a skinned meshes
 * set.
 */
using Core.Visual;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs.Visual
{
    public interface IVisualPartConfig
    {
        GameObject[] PartsForShow { get; }
        GameObject[] PartsForHide { get; }
        string[] RenderPartsForHide { get; }

        void AddParts(SkinnedMeshesSet toSet);
    }
}
