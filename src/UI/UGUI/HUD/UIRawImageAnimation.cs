/*
 * Plays a sprite-sheet animation on a RawImage by moving its uvRect over a grid of horizontalCount
 * by verticalCount cells. Start sizes the uvRect to one cell. Play resets the frame, optionally to
 * a random one, and arms the timer. Update then advances one frame every timeStep seconds of
 * unscaled time, forward or in reverse. OnEnable also calls Play, so each activation restarts the
 * animation.
 */
using Core;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI.HUD
{
    public class UIRawImageAnimation : MonoBehaviour
    {
        [SerializeField] private int horizontalCount = 4;
        [SerializeField] private int verticalCount = 4;
        [SerializeField] private int frameCount = 16;
        [SerializeField] private float timeStep = 0.1f;
        [SerializeField] private bool isAutoStart = true;
        [SerializeField] private bool isLoop = true;
        [SerializeField] private bool isReverceMode;
        [SerializeField] private bool isRandomStartFrame;
        [SerializeField] private bool isDisableOnEnd;

        private float horizontalSize = 0.25f;
        private float verticalSize = 0.25f;

        private RawImage rawImage;

        private int currentFrame;
        private int startFrame;
        private float nextTime;
        private bool isPlaying;

        [UsedImplicitly]
        private void Awake()
        {
            rawImage = GetComponent<RawImage>();
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            Play();
        }

        [UsedImplicitly]
        private void Start()
        {
            // A cell is a fraction of the texture: with 4 by 4 cells, each one is 0.25 wide and
            // 0.25 high.
            horizontalSize = 1f / horizontalCount;
            verticalSize = 1f / verticalCount;
            var rect = rawImage.uvRect;
            rect.width = horizontalSize;
            rect.height = verticalSize;
            rawImage.uvRect = rect;

            if (isAutoStart)
            {
                Play();
            }
        }

        [UsedImplicitly]
        private void Update()
        {
            if (!isPlaying)
            {
                return;
            }

            // Unscaled time keeps the animation running while Time.timeScale is changed or zero.
            if (Time.unscaledTime > nextTime)
            {
                if (isReverceMode)
                {
                    // Adding frameCount before the modulo wraps backwards: 0 becomes 15 when
                    // frameCount is 16.
                    currentFrame = (currentFrame - 1 + frameCount) % frameCount;
                }
                else
                {
                    currentFrame = (currentFrame + 1) % frameCount;
                }

                // A non-looping run stops when the index comes back to startFrame, and that frame
                // is not drawn again. Starting at 0 going forward, frames 0 to 15 are shown and
                // frame 15 stays visible.
                if (!isLoop && currentFrame == startFrame)
                {
                    isPlaying = false;

                    if (isDisableOnEnd)
                    {
                        EnableRenderer(false);
                    }
                }
                else
                {
                    SetFrame(currentFrame);

                    nextTime = Time.unscaledTime + timeStep;
                }
            }
        }

        public void Play()
        {
            EnableRenderer(true);

            currentFrame = startFrame = 0;

            if (isRandomStartFrame)
            {
                currentFrame = startFrame = UnityEngine.Random.Range(0, frameCount);
            }

            SetFrame(currentFrame);

            nextTime = Time.unscaledTime + timeStep;
            isPlaying = true;
        }

        private void EnableRenderer(bool value)
        {
            gameObject.SetActive(value);
        }

        private void SetFrame(int frame)
        {
            // Frames run row by row. Frame 5 with 4 columns and cells of 0.25 gives x = 0.25 * 1 =
            // 0.25 and y = 0.25 * floor(1.25) = 0.25. The offset is (0.25, -0.25).
            float x = horizontalSize * ((float)frame % horizontalCount);
            float y = verticalSize * Mathf.Floor((float)frame / horizontalCount);
            Vector2 offset = new Vector2(x, -y);
            var newRect = rawImage.uvRect;
            newRect.x = offset.x;
            newRect.y = offset.y;
            rawImage.uvRect = newRect;
        }

    }
}
