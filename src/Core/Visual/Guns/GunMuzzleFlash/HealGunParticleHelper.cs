/*
 * Renders a wavering beam from this object to a target point as two textured lines. The lines
 * follow a curve through three points: the origin, a middle point that drifts to random positions,
 * and the end point. SetTargetPoint and Show are driven from outside. LateUpdate smooths the end
 * and middle points toward their targets, rebuilds the curve and scrolls the line textures.
 * UpdateLineVision eases line widths toward full or zero, enables a line only while the fader is
 * visible and its width is noticeable, and plays the end particle while the beam is shown.
 */
using System;
using System.Collections.Generic;
using Core.FogOfWar.Faders;
using Core.Visual.Particles;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.Visual.Guns.GunMuzzleFlash
{
    public partial class HealGunParticleHelper : ParticleObject, ILineMuzzleFlash
    {
        [SerializeField]
        protected LineRenderer line1;
        [SerializeField]
        protected Vector2 line1Speed;
        [SerializeField]
        protected LineRenderer line2;
        [SerializeField]
        protected Vector2 line2Speed;
        [SerializeField]
        protected Transform midlePoint;
        [SerializeField]
        protected Transform endPoint;
        [SerializeField]
        protected ParticleSystem endParticle;
        [SerializeField]
        protected Vector2 midleReposTime;
        [SerializeField]
        protected Vector2 midleSideOffcet;
        [SerializeField]
        protected bool moveBackIfNoUpdate;

        private float _nextMidleTimeRepos;

        [SerializeField]
        protected Vector2 line1Width;
        [SerializeField]
        protected Vector2 line2Width;

        private Vector2 _line1CurrentWidth;
        private Vector2 _line2CurrentWidth;
        private Vector2 _line1CurrentWidthVelocity;
        private Vector2 _line2CurrentWidthVelocity;
        private int _lineVisionFrame;

        public bool Show
        {
            get => _show;
            set
            {
                // Turning on from hidden collapses the end and middle points onto the origin, so
                // the beam grows out from the muzzle instead of appearing at its old length.
                if (!_show && value)
                {
                    endPoint.position = transform.position;
                    midlePoint.position = transform.position;
                }
                _show = value;
                // Width easing starts here on a change of Show or fader visibility and continues
                // every frame in LateUpdate.
                UpdateLineVision();
            }
        }

        [UsedImplicitly]
        protected override void Awake()
        {
            base.Awake();

            // Each line gets 3 + 2 * subPointsCount vertices; with the default of 2 that is 7,
            // which UpdatePoints splits between the two curve segments.
            points = new Vector3[3 + subPointsCount * 2];

            if (line1)
                line1.SetVertexCount(3 + subPointsCount * 2);

            if (line2)
                line2.SetVertexCount(3 + subPointsCount * 2);

            // The origin and the end are listed twice so the curve code can read one node before
            // and two nodes after each segment's start; segment 1 runs from origin to middle, and
            // segment 2 from middle to end.
            mNodes.Add(transform);
            mNodes.Add(transform);
            mNodes.Add(midlePoint);
            mNodes.Add(endPoint);
            mNodes.Add(endPoint);

            // Because _show starts true, this assignment skips the reset in the setter, so the
            // positions are reset explicitly just below.
            Show = false;
            endPoint.transform.position = transform.position;
            midlePoint.transform.position = transform.position;

            particleFader.OnChangeVisible += UpdateLineVision;
        }

        [UsedImplicitly]
        protected void LateUpdate()
        {
            // Width easing runs once a frame, here unless Show was set this frame; no other work
            // is done while both lines are disabled. The middle point is moved to its target in
            // UpdateLineVision instead.
            if (_lineVisionFrame != Time.frameCount)
            {
                UpdateLineVision();
            }
            if (!SomeLineIsVisible())
            {
                return;
            }
            
            if (Time.time >= _nextMidleTimeRepos)
            {
                CalculateNewMidleTargetPos();
            }

            endPoint.transform.position = Vector3.SmoothDamp(endPoint.transform.position, _targetEndPos, ref endVelocity, endSmoothMove * Time.deltaTime);
            // The middle point moves with midleSmoothMove while shown and with endSmoothMove while
            // hiding. Smooth times are scaled by deltaTime: with endSmoothMove at 4 and 60 frames
            // a second, the end point damps over about 0.067 s.
            midlePoint.transform.position = Vector3.SmoothDamp(midlePoint.transform.position, _targetMidlePos, ref midleVelocity, (Show ? midleSmoothMove : endSmoothMove) * Time.deltaTime);

            UpdatePoints();

            if (line1)
            {
                line1.material.mainTextureOffset += line1Speed * Time.deltaTime;
            }

            if (line2)
            {
                line2.material.mainTextureOffset += line2Speed * Time.deltaTime;
            }
        }
        
        public void SetTargetPoint(Vector3 point, bool moveInstant = false)
        {
            _targetEndPos = point;
            // moveInstant also picks a new middle target and jumps straight to it, so the curve is
            // at full length with no smoothing.
            if (moveInstant)
            {
                endPoint.transform.position = _targetEndPos;
                CalculateNewMidleTargetPos();
                midlePoint.transform.position = _targetMidlePos;
            }
        }

        private void UpdateLineVision()
        {
            _lineVisionFrame = Time.frameCount;
            if (line1)
            {
                // Width smoothing uses deltaTime * widthSmoothMove as the smooth time and caps
                // each step at deltaTime; when the beam is hidden, the target width is zero.
                _line1CurrentWidth = Vector2.SmoothDamp(_line1CurrentWidth, Show ? line1Width : Vector2.zero, 
                    ref _line1CurrentWidthVelocity, Time.deltaTime * widthSmoothMove, 
                    float.MaxValue, Time.deltaTime);
                
                // A width with magnitude below 0.01 counts as gone, so a hiding line disables
                // itself once its width has eased down.
                line1.enabled = particleFader.IsVisible && _line1CurrentWidth.magnitude > 0.01f;
                
                if (line1.enabled)
                {
                    line1.SetWidth(_line1CurrentWidth.x, _line1CurrentWidth.y);
                }
            }
            if (line2)
            {
                _line2CurrentWidth = Vector2.SmoothDamp(_line2CurrentWidth, Show ? line2Width : Vector2.zero, 
                    ref _line2CurrentWidthVelocity, Time.deltaTime * widthSmoothMove,
                    float.MaxValue, Time.deltaTime);
                
                line2.enabled = particleFader.IsVisible && _line2CurrentWidth.magnitude > 0.01f;
                
                if (line2.enabled)
                {
                    line2.SetWidth(_line2CurrentWidth.x, _line2CurrentWidth.y);
                }
            }

            // While no line is drawn, the middle point snaps to its target, because LateUpdate
            // stops moving it.
            if (!SomeLineIsVisible())
            {
                midlePoint.position = _targetMidlePos;
            }
            
            //particles
            if (Show && particleFader.IsVisible)
            {
                if (!endParticle.isPlaying)
                {
                    endParticle.Play();
                }
            }
            else
            {
                if (endParticle.isPlaying)
                {
                    endParticle.Stop();
                }
            }
        }

        private bool SomeLineIsVisible()
        {
            return (line1 != null && line1.enabled) || (line2 != null && line2.enabled);
        }

        private void CalculateNewMidleTargetPos()
        {
            Vector3 direction = endPoint.transform.position - transform.position;
            // The side offset is the beam direction turned 90 degrees about the vertical axis and
            // scaled by a random factor within midleSideOffcet; the along-beam offset is up to a
            // sixth of the beam. Each offset gets a random sign. For example, a beam of (6, 0, 0)
            // with a random value of 0.5 gives an along offset of (0.5, 0, 0), possibly negated.
            Vector3 sideOffcet = Quaternion.AngleAxis(90, Vector3.up) * direction * UnityEngine.Random.Range(midleSideOffcet.x, midleSideOffcet.y);
            Vector3 midleOffcet = direction / 6 * UnityEngine.Random.value;

            if (UnityEngine.Random.value > 0.5f)
            {
                midleOffcet *= -1;
            }
            if (UnityEngine.Random.value > 0.5f)
            {
                sideOffcet *= -1;
            }

            // FixedHeight replaces the vertical part of the along offset with a random height
            // within 0.5 of midleHight, which is added to the midpoint's own height.
            if (modesOfRendering == ModesOfRendering.FixedHeight)
            {
                midleOffcet.y = UnityEngine.Random.Range(midleHight - 0.5f, midleHight + 0.5f);
            }

            // WithoutRandom ignores both offsets and uses the exact midpoint.
            _targetMidlePos = modesOfRendering == ModesOfRendering.WithoutRandom
                ? transform.position + direction / 2
                : transform.position + direction / 2 + sideOffcet + midleOffcet;


            _nextMidleTimeRepos = Time.time + UnityEngine.Random.Range(midleReposTime.x, midleReposTime.y);
        }

        private void UpdatePoints()
        {
            // With 7 points, lineArrayCount is 3, so points 0 to 2 sample segment 1 at t = 0, 1/3
            // and 2/3, and points 3 to 6 sample segment 2 at t = 0, 1/3, 2/3 and 1, ending exactly
            // on the end point.
            var lineArrayCount = points.Length / 2;

            for (int i = 0; i < points.Length; i++)
            {
                float t = 0f;

                if (i < lineArrayCount)
                {
                    t = (float)i / (float)(lineArrayCount);
                }
                else
                {
                    t = (float)(i - lineArrayCount) / (float)(lineArrayCount);
                }

                points[i] = GetInterpPos(t, i < lineArrayCount ? 1 : 2);
            }

            if (line1)
            {
                line1.SetPositions(points);
            }

            for (int i = 0; i < points.Length; i++)
            {
                // The second line reuses the same curve, raised on the vertical axis by
                // line2Offcet, which is 0.05 by default.
                points[i] += new Vector3(0, line2Offcet);
            }

            if (line2)
            {
                line2?.SetPositions(points);
            }
        }

        private Vector3 GetInterpPos(float param, int mCurrentIdx)
        {
            // Easing applies only below 1, so t = 1 still lands exactly on the segment's far node.
            if (param < 1f)
            {
                param = MathUtilsSplines.Ease(param, 0.0f, 1f);
            }
            return GetHermiteInternal(mCurrentIdx, param);
        }

        private Vector3 GetHermiteInternal(int idxFirstPoint, float t)
        {
            float t2 = t * t;
            float t3 = t2 * t;
            Vector3 P0 = mNodes[idxFirstPoint - 1].position;
            Vector3 P1 = mNodes[idxFirstPoint].position;
            Vector3 P2 = mNodes[idxFirstPoint + 1].position;
            Vector3 P3 = mNodes[idxFirstPoint + 2].position;
            // A tension of 0.5 gives Catmull-Rom tangents from the neighbouring nodes, and the
            // four weights are the cubic Hermite basis, so t = 0 returns P1 and t = 1 returns P2.
            float tension = 0.5f;
            Vector3 T1 = tension * (P2 - P0);
            Vector3 T2 = tension * (P3 - P1);
            float Crt0 = 2 * t3 - 3 * t2 + 1;
            float Crt1 = -2 * t3 + 3 * t2;
            float Crt2 = t3 - 2 * t2 + t;
            float Crt3 = t3 - t2;
            return Crt0 * P1 + Crt1 * P2 + Crt2 * T1 + Crt3 * T2;
        }

        [SerializeField]
        protected float line2Offcet = 0.05f;
        [SerializeField]
        protected float targetMoveSpeed = 10f;

        [SerializeField]
        protected int subPointsCount = 2;

        [SerializeField]
        protected float midleSmoothMove = 6f;

        [SerializeField]
        protected float endSmoothMove = 4f;

        [SerializeField]
        protected ModesOfRendering modesOfRendering = ModesOfRendering.AllRandom;

        [SerializeField]
        protected float midleHight = 1f;

        [SerializeField]
        protected float widthSmoothMove = 5f;

        private List<Transform> mNodes = new List<Transform>();
        private bool _show = true;
    }
}
