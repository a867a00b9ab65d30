/*
 * Lets callers swap clips on a unit's Animator while it runs. Awake wraps the Animator's base
 * controller in a new AnimatorOverrideController and caches its override pairs, indexed by the
 * name of each original clip. ReplaceClip and RestoreClip change those cached pairs, and a
 * coroutine applies them all at once at the end of the frame. OnDisable applies any change still
 * pending. savedAnimations holds the clip that RestoreClip puts back for each name.
 */
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.Visual.Animations
{
    public class UnitBasicAnimator : AnimationEvents
    {
        private AnimatorOverrideController animatorOverrideController;

        public Animator Animator;

        /// <summary>
        /// Maps each original clip name to the clip RestoreClip puts back. It is filled on the
        /// first replacement, or explicitly when overrideBasic is set.
        /// </summary>
        private readonly Dictionary<string, AnimationClip> savedAnimations = new Dictionary<string, AnimationClip>();
        /// <summary>
        /// True while an end-of-frame apply is scheduled, so at most one coroutine is queued at a
        /// time.
        /// </summary>
        private bool                                       needApplyClips;

        /// <summary>
        /// The working copy of the controller's override pairs. Changes are made here and pushed to
        /// the controller in ApplyClips.
        /// </summary>
        private List<KeyValuePair<AnimationClip, AnimationClip>> overridePairs;
        /// <summary>
        /// Maps an original clip name to its index in overridePairs.
        /// </summary>
        private Dictionary<string, int>                          overrideIndexesTable;

        public bool IsReady => Animator != null && Animator.isInitialized;

        [UsedImplicitly]
        protected void Awake()
        {
            // AnimationEvents requires an Animator, so one is on this GameObject.
            Animator = GetComponent<Animator>();
            InitOverrideController();
        }

        [UsedImplicitly]
        protected virtual void OnDisable()
        {
            // Pending overrides are applied at once. The queued coroutine later finds
            // needApplyClips false and does nothing.
            ApplyClips();
        }

        public void ReplaceClip(string originalClipName, AnimationClip overrideClip, bool overrideBasic = false)
        {
            if (animatorOverrideController == null)
            {
                Debug.LogError("Hasn't overide animator");
                return;
            }

            if (overrideBasic)
            {
                // With overrideBasic, overrideClip also becomes the clip RestoreClip brings back.
                savedAnimations[originalClipName] = overrideClip;
            }
            else if (!savedAnimations.ContainsKey(originalClipName))
            {
                // Only the first replacement records the clip currently in effect, so replacing a
                // clip several times still restores the clip that was there first.
                savedAnimations[originalClipName] = animatorOverrideController[originalClipName];
            }

            AddLateReplaceClips(originalClipName, overrideClip);
        }

        public void RestoreClip(string originalClipName)
        {
            if (savedAnimations.ContainsKey(originalClipName))
            {
                AddLateReplaceClips(originalClipName, savedAnimations[originalClipName]);
            }
        }

        private void AddLateReplaceClips(string originalClipName, AnimationClip overrideClip)
        {
            // Names that are not in the controller's override table are ignored silently.
            if (overrideIndexesTable.ContainsKey(originalClipName))
            {
                var index = overrideIndexesTable[originalClipName];
                // If the clip is already the target, nothing is changed or scheduled.
                if (overridePairs[index].Value != overrideClip)
                {
                    overridePairs[index] = new KeyValuePair<AnimationClip, AnimationClip>(overridePairs[index].Key, overrideClip);
                    if (!needApplyClips)
                    {
                        // Runs on a shared coroutine runner, not on this component, so it still
                        // runs after this object is disabled.
                        SharedSingletons.CoroutinesController.StartSimpleCoroutine(LateReplaceClips());
                    }
                }
            }
        }

        private IEnumerator LateReplaceClips()
        {
            needApplyClips = true;
            // Waiting until the end of the frame groups all replacements made in this frame into
            // one ApplyOverrides call.
            yield return new WaitForEndOfFrame();
            ApplyClips();
        }

        private void ApplyClips()
        {
            if (needApplyClips)
            {
                // One batch call writes every cached pair, changed or not.
                animatorOverrideController.ApplyOverrides(overridePairs);
            }

            needApplyClips = false;
        }

        private void InitOverrideController()
        {
            animatorOverrideController = new AnimatorOverrideController();
            // The new override controller wraps the base controller, so nested overrides are
            // flattened into one layer.
            animatorOverrideController.runtimeAnimatorController = GetActiveRuntimeAnimatorController(Animator);

            // Overrides that were already set up on the assigned controller are copied over, so
            // they are kept.
            if (Animator.runtimeAnimatorController is AnimatorOverrideController)
            {
                List<KeyValuePair<AnimationClip, AnimationClip>> overrides = new List<KeyValuePair<AnimationClip, AnimationClip>>();
                (Animator.runtimeAnimatorController as AnimatorOverrideController).GetOverrides(overrides);
                animatorOverrideController.ApplyOverrides(overrides);
            }

            Animator.runtimeAnimatorController = animatorOverrideController;
            
            // The list's capacity is set to the override count, and GetOverrides then fills it.
            overridePairs =  new List<KeyValuePair<AnimationClip, AnimationClip>>(animatorOverrideController.overridesCount);
            overrideIndexesTable = new Dictionary<string, int>();
            
            animatorOverrideController.GetOverrides(overridePairs);

            for (int i = 0; i < overridePairs.Count; i++)
            {
                // Indexed by the original clip's name. If two clips share a name, the later index
                // replaces the earlier one.
                overrideIndexesTable[overridePairs[i].Key.name] = i;
            }
        }

        private RuntimeAnimatorController GetActiveRuntimeAnimatorController(Animator animator)
        {
            // Follows nested override controllers down to the base controller. For override A,
            // which wraps override B, which wraps controller C, the result is C.
            RuntimeAnimatorController rac = animator.runtimeAnimatorController;
            AnimatorOverrideController aoc = rac as AnimatorOverrideController;
            while (aoc != null)
            {
                rac = aoc.runtimeAnimatorController;
                aoc = rac as AnimatorOverrideController;
            }

            return rac;
        }
    }
}
