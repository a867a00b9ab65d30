/*
 * Base class for animation aspects. It holds the hashed Animator parameter IDs and layer names
 * that derived aspects drive, and it lazily finds the Animator and its UnitBasicAnimator under the
 * owner. After all aspects start, it subscribes to the owner's visual aspect. A visual swap then
 * clears both cached components, so the next access looks them up again in the new hierarchy.
 * Release clears the caches and unsubscribes.
 */
namespace Core.GameLogic.Aspects
{
    using Core.GameLogic.Aspects.Configs;
    using Core.Visual.Animations;
    using UnityEngine;

    public abstract class AnimationAspect : BaseAspect
    {
        /// <summary>
        /// Parameter names are hashed once with Animator.StringToHash, so per-frame calls pass ints
        /// instead of strings. The strings must match the controller's parameter names exactly.
        /// </summary>
        protected static int ANIMATOR_VELOCITY_Z = Animator.StringToHash("velZ");
        protected static int ANIMATOR_VELOCITY_X = Animator.StringToHash("velX");
        protected static int ANIMATOR_VELOCITY_MAGNITUDE = Animator.StringToHash("velMagnitude");
        protected static int ANIMATOR_MOVE_ANIM_SPEED = Animator.StringToHash("moveAnimSpeed");

        protected static int ANIMATOR_ATTACK_UP_SHOTING = Animator.StringToHash("UpShoting");
        protected static int ANIMATOR_ATTACK_POSE = Animator.StringToHash("AttackPose");
        protected static int ANIMATOR_ATTACK_PLAY = Animator.StringToHash("AttackPlay");
        protected static int ANIMATOR_ATTACK_STOP = Animator.StringToHash("AttackStop");
        protected static int ANIMATOR_ATTACK_START = Animator.StringToHash("AttackStart");
        protected static int ANIMATOR_ATTACK_LOOP = Animator.StringToHash("AttackLoop");
        /// <summary>
        /// Layer names are turned into indices at runtime with GetLayerIndex. EMPTY_LAYER_TAG is a
        /// state tag checked on a layer, not a parameter.
        /// </summary>
        protected const string ATTACK_SPECIAL_NAME = "Special";
        protected const string ATTACK_LAYER_ADDITIVE_NAME = "AttackAdditive";
        protected const string ATTACK_LAYER_OVERRIDE_NAME = "AttackOverride";
        protected const string EMPTY_LAYER_TAG = "Empty";

        /// <summary>
        /// Position at the last animation update; the move animations measure the walked distance
        /// from it.
        /// </summary>
        protected Vector3 lastPosition;
        protected const float ATTACK_TRANSITION_WAIT_TIME = .15f; // Нужно для того, чтобы exit-анимация начала проигрываться, а не сбросилась от взлома анимацации и выключения позы

        protected static int ANIMATOR_ATTACK_END = Animator.StringToHash("AttackEnd");
        public static int ANIMATOR_SPECIAL_PLAY = Animator.StringToHash("SpecialPlay");
        public static int ANIMATOR_SPECIAL_STOP = Animator.StringToHash("SpecialStop");
        public static int ANIMATOR_SPECIAL_START = Animator.StringToHash("SpesialStart");
        public static int ANIMATOR_SPECIAL_LOOP = Animator.StringToHash("SpecialLoop");
        public static int ANIMATOR_SPECIAL_END = Animator.StringToHash("SpesialEnd");
        protected const float MOVE_ANIM_SPEED_MAX = 3;

        protected AnimationSpecialAspectConfig animationSpecialAspectConfig { get { return GetConfig<AnimationSpecialAspectConfig>(); } }
        protected IVisualAspect VisualAspect { get; private set; }

        /// <summary>
        /// Unity's overloaded null check treats a destroyed Animator as missing, so the getter
        /// searches again after the model is destroyed. The search includes inactive children.
        /// </summary>
        private Animator animatorCache;
        protected virtual Animator animator
        {
            get
            {
                if (!animatorCache)
                {
                    animatorCache = GetComponentInChildren<Animator>(true);
                }
                return animatorCache;
            }
        }

        protected virtual bool animatorIsReady
        {
            get
            {
                // isInitialized is false until the Animator has bound to its controller. Callers
                // can use this to skip parameter writes on a missing or freshly enabled Animator.
                return animator != null && animator.isInitialized;
            }
        }

        private UnitBasicAnimator unitBasicAnimatorCache = null;
        protected virtual UnitBasicAnimator unitBasicAnimator
        {
            get
            {
                // The lookup runs only when an Animator exists, and it searches the Animator's own
                // GameObject, not its children. A miss leaves the cache null, so the next call
                // retries.
                if (!unitBasicAnimatorCache && animator)
                {
                    unitBasicAnimatorCache = animator.GetComponent<UnitBasicAnimator>();
                }
                return unitBasicAnimatorCache;
            }
        }

        public override void AllAspectsStarted()
        {
            // If the owner has no visual aspect, nothing subscribes, and visual swaps never clear
            // the caches.
            VisualAspect = Owner.GetActiveAspect<IVisualAspect>();
            if (VisualAspect != null)
            {
                VisualAspect.OnChangeVisual += OnChangeVisual;
            }
        }

        public override void Release()
        {
            // Clearing here means any later access on this instance searches the hierarchy again
            // instead of reusing components from before the release.
            ClearCache();
            if (VisualAspect != null)
            {
                VisualAspect.OnChangeVisual -= OnChangeVisual;
            }
        }

        private void OnChangeVisual()
        {
            ClearCache();
        }

        /// <summary>
        /// Resets only these two component caches. Derived classes that cache data taken from the
        /// Animator, such as layer indices, keep that data.
        /// </summary>
        protected void ClearCache()
        {
            animatorCache = null;
            unitBasicAnimatorCache = null;
        }
    }
}
