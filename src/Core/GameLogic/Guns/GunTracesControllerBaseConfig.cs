/*
 * Abstract settings shared by trace controllers: a spawn type, a minimum delay between spawns,
 * target-shooting and spread settings, and a raycast distance flag that defaults to true.
 * Subclasses such as GunLongRangeTracesControllerConfig supply Create.
 */
using UnityEngine;
using Core.Visual.Guns;

namespace Core.GameLogic.Guns
{
    public abstract class GunTracesControllerBaseConfig : GunVisualPartBaseConfig
    {
        [SerializeField]
        [Tooltip("Принцип спавна трейсов")]
        public TracesSpawnType SpawnType;

        [SerializeField]
        [Tooltip("Минимальная задержка между спавнами")]
        public float MinSpawnDelay;

        [SerializeField]
        [Tooltip("Проверяет, есть ли необходимость стрелять не по направлению взгляда, а в конкретную цель")]
        public bool ShootToTarget;

        [SerializeField]
        [Tooltip(" Угл разброса  по горизонтали. относительн напрпавления. т.е. это половина полного угла разброса.")]
        public float SpreadAngel;

        [SerializeField]
        [Tooltip("Рейкасты на сервере исходят из центра обьекта, а значит длинну полёта нужно скореектировать, на дистанцию выступания пушки.")]
        public bool RayCastDistanceCorrector = true;
    }
}
