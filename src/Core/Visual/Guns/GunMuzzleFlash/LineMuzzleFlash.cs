/*
 * Draws a straight beam from this object to a target point as one LineRenderer, with an end
 * particle at the target. Show and the particle fader's visibility switch the line on at its full
 * configured width or off, with no easing. While the line is on, LateUpdate moves the end particle
 * straight to the target, re-spaces the line vertices and scrolls the texture.
 */
using Core.Visual.Particles;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.Visual.Guns.GunMuzzleFlash
{
    public partial class LineMuzzleFlash : ParticleObject, ILineMuzzleFlash
    {
        public bool Show
        {
            get => show;
            set
            {
                // Turning on from hidden collapses the end particle and vertex 1 onto the origin
                // until the next LateUpdate places them.
                if (!show && value)
                {
                    EndParticle.transform.position = transform.position;
                    Line.SetPosition(1,transform.position);
                }
                
                show = value;
                UpdateLineVision();
            }
        }
        
        public void SetTargetPoint(Vector3 point, bool moveInstant = false)
        {
            targetEndPos = point;
            if (moveInstant)
            {
                EndParticle.transform.transform.position = targetEndPos;
                Line.SetPosition(1, targetEndPos);
            }
        }
        
        [UsedImplicitly]
        protected override void Awake()
        {
            // The vertex buffer is sized from the LineRenderer before base.Awake runs, so its
            // length matches the renderer's position count at that moment.
            positions = new Vector3[Line.positionCount];
            
            base.Awake();

            Show = false;
            // The target starts at the origin, so the first UpdatePoints puts every vertex on the
            // same spot.
            targetEndPos = EndParticle.transform.transform.position = transform.position;

            UpdatePoints();
            
            particleFader.OnChangeVisible += UpdateLineVision;
        }

        [UsedImplicitly]
        protected void LateUpdate()
        {
            if (!SomeLineIsVisible())
            {
                return;
            }
            UpdatePositions();

            if (Line)
            {
                Line.material.mainTextureOffset += LineUwSpeed * Time.deltaTime;
            }
        }

        private void UpdatePositions()
        {
            // Unlike HealGunParticleHelper, there is no smoothing here: the end particle jumps to
            // the target every frame.
            EndParticle.transform.position = targetEndPos;
            UpdatePoints();
        }
        
        private bool SomeLineIsVisible()
        {
            return Line != null && Line.enabled;
        }
        
        private void UpdateLineVision()
        {
            if (Line)
            {
                Vector2 targetWidth = show ? LineWidth : Vector2.zero;
                // Width is set directly rather than eased, so the line switches on and off in a
                // single step.
                Line.enabled = particleFader.IsVisible && targetWidth.magnitude > 0.01f;
                
                if (Line.enabled)
                {
                    Line.SetWidth(targetWidth.x, targetWidth.y);
                }
            }

            //particles
            if (Show && particleFader.IsVisible)
            {
                if (!EndParticle.isPlaying)
                {
                    EndParticle.Play();
                }
            }
            else
            {
                if (EndParticle.isPlaying)
                {
                    EndParticle.Stop();
                }
            }
        }
        
        private void UpdatePoints()
        {
            // Vertices are spaced evenly along the straight line; with 5 positions the step is 1 /
            // 4, giving points at 0, 0.25, 0.5, 0.75 and 1 of the way to the target.
            var differencePosAtLength = 1f / (positions.Length - 1);
            var differenceFullPos = targetEndPos - transform.position;

            for (int i = 0; i < positions.Length; i++)
            {
                positions[i] = transform.position + differenceFullPos * differencePosAtLength * i;
            }
            
            Line.SetPositions(positions);
        }
        
        [SerializeField]
        protected LineRenderer Line;
        [SerializeField]
        protected Vector2 LineUwSpeed;
        [SerializeField]
        protected Vector2 LineWidth;
        [SerializeField]
        protected ParticleSystem EndParticle;
        
        private bool show = true;
    }
}
