/*
 * Unity asset, made from the editor's create menu, that holds the tuning values for a
 * gravity-projectile gun and builds the matching runtime module. Create passes this asset itself
 * to the module. The nested GradationAngles entries pair a maximum distance with an angle and an
 * impulse.
 */
namespace Core.GameLogic.Guns
{
    using System;
    using System.Runtime.CompilerServices;
    using UnityEngine;

    [CreateAssetMenu(fileName = "GunGravityDamageModule", menuName="Configs/GunsConfigs/DamageModules/GravityProjectile")]
    [Serializable]
    public class GunGravityDamageModuleConfig : GunProjectileBaseDamageModuleConfig
    {
        [SerializeField]
        public GravityShotType ShotType;

        [SerializeField]
        public float ShootAngle;

        [SerializeField]
        public GradationAngles[] ShootRanges;

        [SerializeField]
        public float ShootImpulce;

        [SerializeField]
        public float SplashDamage;

        /// <summary>
        /// Passes this asset by reference, so the module reads its live field values;
        /// damageModificator is forwarded unchanged.
        /// </summary>
        public override GunDamageModule Create(IGun gun, Core.GameLogic.GameObjects.IGameObject owner, float damageModificator)
        {
            return new GunGravityDamageModule(this, gun, owner, damageModificator);
        }

        [Serializable]
        public class GradationAngles
        {
            [SerializeField]
            public float MaxDistance;

            [SerializeField]
            public float Angle;

            [SerializeField]
            public float ShootImpulce;

            /// <summary>
            /// Squared form of MaxDistance, so it can be compared with a squared distance without a
            /// square root; for example, 12 gives 144.
            /// </summary>
            public float SqrMaxDistance
            {
                get { return MaxDistance * MaxDistance; }
            }
        }
    }
}
