/*
 * A pooled corpse shown after a unit dies. Initialize parents the dead unit's visual under the
 * corpse, takes over the previous owner's corpse particles, and plays a random special animation
 * set. A coroutine then moves the corpse to a navmesh point, waits out the loop clip, sinks it,
 * and sends it to the cache. SendToCache destroys the particles, stops the special animation,
 * returns the skinned-mesh animator to its pool, and then returns the corpse itself.
 */
using System.Collections;
using System.Collections.Generic;
using Core.Factories;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using Core.Visual.Animations;
using UnityEngine;
using UnityHelpers;

namespace Core.Visual.Corpses
{
    public class CorpseObject : SimpleVisualGameObject
    {
        private IVisualTransform VisualTransform;
        private CorpseOptions Options;
        private List<Visual.Particles.IParticleObject> particles = null;

        public void Initialize(IVisualTransform visualTransform, CorpseOptions options, IGameObject previusOwner)
        {
            // 没有visualTransform 或者 没有GW动画时 直接回收corpse
            VisualTransform = null;
            // VisualTransform was cleared above, so SendToCache on this path finds no skinned
            // animator to return to the pool.
            if (visualTransform == null || !HasAnimations(options))
            {
                SendToCache();
                return;
            }
            VisualTransform = visualTransform;
            // The unit visual goes under the corpse, so it follows the corpse's moves and sinking.
            this.AddChild(this.VisualTransform);

            Options = options;

            // Particles are detached before the animation is started; if the chosen set has no
            // loop clip the corpse is cached together with its detached particles.
            DetachParticles(previusOwner);
            PlayAnimation();
        }

        private IEnumerator DeadCoroutine(float animationTime)
        {
            var startTime = Time.time;
            // The target is the navmesh point that the helper returns for the corpse's current
            // position.
            var startPosition = UnityHelpers.NavMeshHelper.FindNavmeshPoint(this.transform.position, 5f);

            // 走到指定位置
            while ((this.transform.position - startPosition).sqrMagnitude > 0.1f)
            {
                this.transform.position = Vector3.MoveTowards(this.transform.position, startPosition, Time.deltaTime * 10f);
                yield return null;
            }

            // 播放gw动画
            var timePassed = animationTime - (Time.time - startTime);
            if (timePassed > 0)
            {
                yield return new WaitForSeconds(timePassed);
            }

            // 向下移动
            var moveDownTime = (Options.MoveDownTime + animationTime);
            while ((Time.time - startTime) < moveDownTime)
            {
                this.transform.position += Vector3.down * Options.MoveDownSpeed * Time.deltaTime;
                yield return null;
            }

            SendToCache();
        }

        private void DetachParticles(Core.GameLogic.GameObjects.IGameObject previusOwner)
        {
            // If there is no previous owner or it has no FX shower aspect, no particles are taken.
            var previusOwnerFxAspect = previusOwner?.GetActiveAspect<IFxShowerAspect>();
            if (previusOwnerFxAspect == null)
                return;

            if (particles != null)
            {
                Debug.LogErrorVisuals("You cant detach particles for corpse when has others!");
                return;
            }

            particles = previusOwnerFxAspect.DetachCorpseParticles(this);

            if (particles != null)
            {
                foreach (var particle in particles)
                {
                    // Particles that are destroyed by other code remove themselves from the list
                    // through this handler.
                    particle.OnParticleDestroy += OnParticleDestroy;
                }
            }
        }

        private void DestroyParticles()
        {
            if (particles == null)
            {
                return;
            }

            foreach (var particle in particles)
            {
                // Unsubscribing before Destroy keeps OnParticleDestroy from removing items from
                // the list while this loop runs over it.
                particle.OnParticleDestroy -= OnParticleDestroy;
                particle.Destroy();
            }

            particles = null;
        }

        private void OnParticleDestroy(Visual.Particles.IParticleObject particleObject)
        {
            particleObject.OnParticleDestroy -= OnParticleDestroy;
            particles.Remove(particleObject);
        }

        private void SendToCache()
        {
            DestroyParticles();
            this.ClearAnimation();
            // The skinned animator is searched for under the attached unit visual, which is null
            // on the early-exit path.
            var animator = this.VisualTransform?.transform?.GetComponentInChildren<Animations.SkinnedMeshUnitAnimator>();
            if (animator != null)
            {
                animator.SendToCache();
            }
            else
            {
                Debug.LogErrorVisuals("Corpse can't find: SkinnedMeshUnitAnimator");
            }
            
            SharedSingletons.Game.Factories.GameObjectFactory.SendToCache(this);
        }

        private bool HasAnimations(CorpseOptions options)
        {
            return options.AnimationSets != null && options.AnimationSets.Length > 0;
        }

        private void PlayAnimation()
        {
            // 随机动画
            Visual.Animations.SimpleAnimationsSet animationSet = this.Options.AnimationSets[UnityEngine.Random.Range(0, this.Options.AnimationSets.Length)];

            // A loop clip is required because its length sets how long the corpse waits before
            // sinking.
            if (!animationSet.HasLoop)
            {
                // 没播放动画 直接删除corpse
                Debug.LogErrorVisuals("Corpse hasn't Anim Clip!");
                SendToCache();
                return;
            }

            var unitAnimator = VisualTransform.transform.GetComponentInChildren<Animations.UnitBasicAnimator>();
            // The special set starts only if a UnitBasicAnimator exists under the visual, but the
            // coroutine starts either way.
            unitAnimator?.PlaySpecialAnimationSet(animationSet);

            this.StartCoroutine(DeadCoroutine(animationSet.GetLoop().length));
        }

        private void ClearAnimation()
        {
            // The stop trigger is fired before the animator is returned to the pool, so a reused
            // instance does not keep playing the death set.
            var unitAnimator = VisualTransform?.transform?.GetComponentInChildren<Animations.UnitBasicAnimator>();
            unitAnimator?.StopSpecialAnimationSet();
        }

    }

}
