/*
 * Makes skinned-mesh unit animators from prefab sets. A new object is instantiated from the
 * prototype with no parent, and its animator's transform is placed at the requested position and
 * rotation. A reused object is only moved and rotated. The prototype's Unity instance id serves as
 * its prototype id.
 */
using Core.Visual;
using Core.Visual.Animations;
using UnityEngine;

namespace Core.Factories {
  public class SkinnedMeshUnitFactory : BaseObjectFactory<SkinnedMeshUnitAnimator, SkinnedMeshesSetPrefab > {
    public SkinnedMeshUnitFactory(GameObjectsCacheConfig settings) : base(settings) {}

    protected override SkinnedMeshUnitAnimator CreateNewObject(Vector3 position, Quaternion rotation, SkinnedMeshesSetPrefab prototype) {
      var objectT = prototype.InstantiateTo(null);
      objectT.SkinnedMeshUnitAnimator.transform.position = position;
      objectT.SkinnedMeshUnitAnimator.transform.rotation = rotation;
      return objectT.SkinnedMeshUnitAnimator;
    }

    /// <summary>
    /// Only the pose is reset, so any other state left on a cached animator carries over to its
    /// next use.
    /// </summary>
    protected override void PrepareForReuse(SkinnedMeshUnitAnimator cachedObject,
                                            Vector3                 position,
                                            Quaternion              rotation,
                                            SkinnedMeshesSetPrefab  prototype) {

      cachedObject.transform.position = position;
      cachedObject.transform.rotation = rotation;
    }

    protected override int GetPrototypeId(SkinnedMeshesSetPrefab prototype) {
      return prototype.GetInstanceID();
    }
  }
}
