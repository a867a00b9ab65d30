/*
 * Makes gun visuals from skin configs for the pooling base factory. A new object is cloned from
 * the skin's mesh prefab, or is an empty GameObject named "EmptyGun" when the skin or its prefab
 * is missing. In both cases it ends up with a GunVisualObject. Pool keys come from the skin's
 * instance ID, and the factory's CacheId is used for a null skin.
 */
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Guns;
using Core.Visual.Guns;
using UnityEngine;

namespace Core.Factories
{
    public class GunVisualFactory : BaseObjectFactory<GunVisualObject, GunSkinConfig>
    {
        public GunVisualFactory(GameObjectsCacheConfig settings) : base(settings)
        {
        }

        protected override GunVisualObject CreateNewObject(Vector3 position, Quaternion rotation, GunSkinConfig prototype)
        {
            GameObject newObj;

            // The null-conditional covers both a null skin and a skin without a mesh prefab.
            if (prototype?.MeshPrefab != null)
                newObj = Object.Instantiate(prototype.MeshPrefab, position, rotation);
            else
            {
                newObj = new GameObject("EmptyGun");
                newObj.transform.position = position;
                newObj.transform.rotation = rotation;
            }

            var visualObj = newObj.GetComponent<GunVisualObject>();

            if (visualObj == null)
                visualObj = newObj.AddComponent<GunVisualObject>();

            return visualObj;
        }

        protected override void PrepareForReuse(GunVisualObject cachedObject, Vector3 position, Quaternion rotation, GunSkinConfig prototype)
        {
            cachedObject.transform.position = position;
            cachedObject.transform.rotation = rotation;
        }

        protected override int GetPrototypeId(GunSkinConfig prototype)
        {
            // A non-null skin without a mesh still gets its own key, so its empty guns pool
            // separately from those built for a null skin.
            return (prototype != null) ? prototype.GetInstanceID() : CacheId;
        }
    }
}
