/*
 * Asset that maps gun events to audio clip info. Ambient and firing-process sounds use
 * ProccesAudioClipInfo, while fire start, fire stop, shot and reload use AudioClipInfo. Create
 * passes the asset to a GunSoundEffects part for the gun visual.
 */
using Core.Sounds;
using Core.Visual.Guns;
using UnityEngine;
using UnityEngine.Audio;

namespace Core.GameLogic.Guns
{
    [System.Serializable]
    [CreateAssetMenu(
        fileName = "GunSoundEffectsConfig",
        menuName = "Configs/GunsConfigs/Sound/BasedEffects",
        order = 1)]
    public class GunSoundEffectsConfig : GunVisualPartBaseConfig
    {
        public ProccesAudioClipInfo OnAmbient;
        public AudioClipInfo OnFireStart;
        public AudioClipInfo OnFireStop;
        public AudioClipInfo OnShot;
        public ProccesAudioClipInfo OnFireProccess;
        public AudioClipInfo OnReloading;

        public override GunVisualPartBase Create(GunVisualObject gun)
        {
            return new GunSoundEffects(this, gun);
        }
    }
}
