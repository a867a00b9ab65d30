/*
 * Shows a range marker for the user-controlled unit, placed at the active gun's damage range along
 * the unit's facing direction. With the weapon-range setting on, StartAspect subscribes to the
 * respawn aspect's unit-created event. Each created unit that belongs to the user gets a fresh
 * marker from the object factory and a destroy subscription that returns the marker to the factory
 * cache. LateUpdate moves and turns the marker every frame and hides it when there is no gun, the
 * gun's config disallows showing range, or there is no facing direction.
 */
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Guns;
using Core.Visual;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public class FireRangeVisualAspect : BaseAspect, IFireRangeVisualAspect
    {
        private IVisualObject fireRangeObject;

        //-------------------------------------------------------------
        private FireRangeVisualAspectConfig Config => GetConfig<FireRangeVisualAspectConfig>();

        //-------------------------------------------------------------
        public override void StartAspect()
        {
            // With the setting off, no subscription is made and no marker is ever created.
            if (!SettingsCtrl.showWeaponRange) return;

            var respawnControlAspect = Owner.GetActiveAspect<IUnitRespawnControlAspect>();
            if (respawnControlAspect != null)
                respawnControlAspect.OnUnitCreated += OnUnitCreated;
        }

        //-------------------------------------------------------------
        public override void Release()
        {
            if (!SettingsCtrl.showWeaponRange) return;

            var respawnControlAspect = Owner.GetActiveAspect<IUnitRespawnControlAspect>();
            if (respawnControlAspect != null)
                respawnControlAspect.OnUnitCreated -= OnUnitCreated;

            if (fireRangeObject != null)
                SharedSingletons.Game.Factories.GameObjectFactory.SendToCache(fireRangeObject);
        }

        //-------------------------------------------------------------
        private void OnUnitCreated()
        {
            // Owner may be null; a unit that does not belong to the user gets no marker.
            var controlledUnit = Owner?.GetUserControlledUnit();
            if (controlledUnit != null && controlledUnit.BelongsToUser)
            {
                CreateRangeObject();
                // The destroy subscription sends the marker back to the cache when this unit dies,
                // ahead of the next respawn.
                controlledUnit.OnDestroyGameObject += OnControlledUnitDestroy;
            }
        }

        //-------------------------------------------------------------
        private void LateUpdate()
        {
            if (!SettingsCtrl.showWeaponRange) return;

            var controlledUnit = Owner?.GetUserControlledUnit();
            if (controlledUnit != null)
                if (fireRangeObject != null)
                {
                    // Both lookups are null-conditional, so a unit lacking a fire-control or
                    // facing aspect hides the marker instead of throwing.
                    IGun currentWeapon = controlledUnit.GetActiveAspect<FireAspects.IFireControlAspect>()?.ActiveGun;
                    Vector3? faceDirection = controlledUnit.GetActiveAspect<IFaceDirectionAspect>()?.FaceDirection;
                    if (currentWeapon == null || !currentWeapon.GunConfig.CanShowWeaponRange ||
                        faceDirection == null)
                    {
                        Show(false);
                        return;
                    }

                    Show(true);
                    // Example: unit at (0,0,0), DamageRange 10, facing (0,0,1) puts the marker at
                    // (0,0,10), rotated to look along the same direction.
                    fireRangeObject.transform.position = controlledUnit.Position + (currentWeapon.DamageRange *
                                                                                     faceDirection.Value);
                    fireRangeObject.transform.rotation = Quaternion.LookRotation(faceDirection.Value);
                }
        }

        //-------------------------------------------------------------
        private void OnControlledUnitDestroy(IGameObject controlledUnit)
        {
            controlledUnit.OnDestroyGameObject -= OnControlledUnitDestroy;
            if (fireRangeObject != null)
                SharedSingletons.Game.Factories.GameObjectFactory.SendToCache(fireRangeObject);
        }

        //-------------------------------------------------------------
        private void Show(bool value)
        {
            // Unity's overloaded equality also treats a destroyed GameObject as null here; the two
            // checks below make SetActive run only when the state actually changes.
            if (fireRangeObject?.gameObject == null) return;
            if (value && fireRangeObject.gameObject.activeSelf) return;
            if (!value && !fireRangeObject.gameObject.activeSelf) return;

            fireRangeObject.gameObject.SetActive(value);
        }

        //-------------------------------------------------------------
        private void CreateRangeObject()
        {
            // Without a prefab an error is logged and any previous marker is kept.
            if (Config.fireRangePrefab == null)
            {
                Debug.LogErrorVisuals("You has missed visual prefab!!!");
                return;
            }

            // The previous marker goes back to the cache first, so the field only ever holds the
            // newest one.
            if (fireRangeObject != null)
                SharedSingletons.Game.Factories.GameObjectFactory.SendToCache(fireRangeObject);

            // The marker spawns at this aspect's transform; LateUpdate moves it into place on the
            // next frame.
            fireRangeObject = SharedSingletons.Game.Factories.GameObjectFactory.CreateObject(transform.position, transform.rotation,
                Config.fireRangePrefab);
        }
    }
}
