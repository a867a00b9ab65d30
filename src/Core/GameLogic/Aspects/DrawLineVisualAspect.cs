/*
 * Turns a LineRenderer, added in StartAspect, into a two-point effect with two modes: fixed world
 * points, or followed transforms plus offsets. Either DrawLineEffect overload stores its mode and
 * then calls ShowLine, which enables the line and this component; while the component is enabled,
 * LateUpdate recomputes the ends every frame. HideLine disables both and destroys the line
 * particle; it runs on Release, on death and when a followed transform is gone. The death
 * subscription is made in AllAspectsStarted and dropped in Release.
 */
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using Core.Visual.Particles;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Draws a line, LineHieght wide and in the material of the owner's team, between two points
    /// or between two transforms that it follows every frame; the line hides when a followed
    /// transform is gone. The team's particle plays on the owner while a line is shown, and the
    /// team's death particle where the owner dies.
    /// </summary>
    public class DrawLineVisualAspect : BaseAspect, ILineDrawVisualAspect
    {
        private LineRenderer line;
        private bool followTransforms;
        private Transform fromTransform;
        private Transform toTransform;
        private Vector3 fromPoint;
        private Vector3 toPoint;
        private bool useColliders;
        private IParticleObject lineParticle;
        private IDeathAspect deathAspect;

        private DrawLineVisualAspectConfig Config => GetConfig<DrawLineVisualAspectConfig>();

        public override void StartAspect()
        {
            line = gameObject.AddComponent<LineRenderer>();
            // Two positions only, set by UpdateLine; the line stays hidden until a DrawLineEffect
            // call.
            line.positionCount = 2;
            line.material = Config.MaterialByTeam.ByTeamGet(Owner);
            line.SetWidth(Config.LineHieght, Config.LineHieght);
            line.enabled = false;
        }

        public override void AllAspectsStarted()
        {
            deathAspect = Owner.GetActiveAspect<IDeathAspect>();
            if (deathAspect != null)
            {
                deathAspect.OnDeath += OnDeath;
            }
        }

        public override void Release()
        {
            if (deathAspect != null)
            {
                deathAspect.OnDeath -= OnDeath;
                deathAspect = null;
            }

            HideLine();
            fromTransform = null;
            toTransform = null;
        }

        public void DrawLineEffect(Vector3 from, Vector3 to)
        {
            followTransforms = false;
            fromPoint = from;
            toPoint = to;
            useColliders = false;
            ShowLine();
        }

        public void DrawLineEffect(Transform from, Transform to, Vector3 fromOffset, Vector3 toOffset, bool useColliders)
        {
            followTransforms = true;
            fromTransform = from;
            toTransform = to;
            // In follow mode fromPoint and toPoint hold offsets added to the computed ends, not
            // world positions.
            fromPoint = fromOffset;
            toPoint = toOffset;
            this.useColliders = useColliders;
            ShowLine();
        }

        private void LateUpdate()
        {
            UpdateLine();
        }

        private void ShowLine()
        {
            line.enabled = true;
            // Enabling the component is what lets LateUpdate run; HideLine disables it again, so a
            // hidden line gets no per-frame update.
            enabled = true;
            UpdateLine();

            var particleConfig = Config.ParticleByTeam.ByTeamGet(Owner);
            // The particle is made once per shown line: a repeated DrawLineEffect keeps the
            // existing one, and only HideLine clears it for the next show.
            if (lineParticle == null && particleConfig != null)
            {
                lineParticle = particleConfig.SimpleCreateParticleObject(Owner.VisualRootTransform, Owner, Owner.UserId);
            }
        }

        private void HideLine()
        {
            enabled = false;
            // The renderer can still be null if HideLine runs before StartAspect has added it.
            if (line != null)
            {
                line.enabled = false;
            }

            lineParticle?.Destroy();
            lineParticle = null;
        }

        private void UpdateLine()
        {
            var start = fromPoint;
            var end = toPoint;

            if (followTransforms)
            {
                // Unity's == null is also true for a destroyed transform, so a followed object
                // that is gone hides the line and stops the updates.
                if (fromTransform == null || toTransform == null)
                {
                    HideLine();
                    return;
                }

                // Each end is aimed at the other end's position: with from at (0,0,0), to at
                // (10,0,0) and a to collider spanning x 9 to 11, the end lands at x 9, the
                // collider's near face, before its offset is added.
                start = EndPoint(fromTransform, toTransform.position) + fromPoint;
                end = EndPoint(toTransform, fromTransform.position) + toPoint;
            }

            line.SetPosition(0, start);
            line.SetPosition(1, end);
        }

        /// <summary>
        /// The point of the end's collider bounds nearest to the other end, when colliders are used
        /// and the end has one; else the end's position.
        /// </summary>
        private Vector3 EndPoint(Transform end, Vector3 otherEnd)
        {
            var endCollider = useColliders ? end.GetComponent<Collider>() : null;
            if (endCollider == null)
                return end.position;

            // Collider.bounds is a world-space axis-aligned box, so the clamp gives the box's
            // nearest point, not the nearest point of the collider's shape.
            var min = endCollider.bounds.min;
            var max = endCollider.bounds.max;
            return new Vector3(Mathf.Clamp(otherEnd.x, min.x, max.x), Mathf.Clamp(otherEnd.y, min.y, max.y),
                Mathf.Clamp(otherEnd.z, min.z, max.z));
        }

        private void OnDeath(IGameObject whoDead, IGameObject killer, CorpseType corpseType)
        {
            HideLine();

            var particleConfig = Config.ParticleOnDeathByTeam.ByTeamGet(Owner);
            // The death particle is placed at the owner's position with no rotation and is not
            // kept, so HideLine never removes it.
            particleConfig?.SimpleCreateParticleObject(Owner.Position, Quaternion.identity, Owner, Owner.UserId);
        }
    }
}
