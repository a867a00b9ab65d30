/*
 * Immutable description of a morph: the GameObjectConfig, the start time, MorphTime and the
 * MorphOption, all fixed at construction. Create only forwards to the constructor.
 */
using Core.GameLogic.Aspects.Configs;

namespace Core.GameLogic.Morphing
{
    public class MorphingObject
    {
        /// <summary>
        /// String keys for the last heal and last rage context values.
        /// </summary>
        public const string CONTEXT_LAST_HEAL_VALUE = "MorphLastHealValue";
        public const string CONTEXT_LAST_RAGE_VALUE = "MorphLastRageValue";

        public GameObjectConfig GameObjectConfig { get; }

        public float StartMorphTime { get; }

        public MorphOption MorphOption { get; }

        public float MorphTime { get; }

        public static MorphingObject Create(GameObjectConfig config, float startMorphTime, float morphTime, MorphOption morphOption)
        {
            return new MorphingObject(config, startMorphTime, morphTime, morphOption);
        }

        public MorphingObject(GameObjectConfig config, float startMorphTime, float morphTime, MorphOption morphOption)
        {
            GameObjectConfig = config;
            StartMorphTime = startMorphTime;
            MorphTime = morphTime;
            MorphOption = morphOption;
        }
    }
}
