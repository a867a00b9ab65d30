/*
 * Asset holding an affector's audio: one clip info played for OnStart, one for OnEnd and a
 * ProccesAudioClipInfo under OnProccess, with no logic of its own.
 */
using System;
using Core.GameLogic.Aspects.Configs;
using Core.Sounds;
using UnityEngine;

namespace Core.Visual.Sounds
{
    /// <summary>
    /// Конфиг звуков аффектора. Editable on client side.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "AffectorSoundConfig", menuName = "Configs/AffectorSound/AffectorSoundConfig")]
    [GameLogic.Aspects.SerializeConfigInfo("Конфиг звуков аффектора. Редактируется на клиенте.")]
    public class SoundAffectorConfig : UnionConfig
    {
        public AudioClipInfo OnStart;
        public AudioClipInfo OnEnd;
        public ProccesAudioClipInfo OnProccess;
    }
}
