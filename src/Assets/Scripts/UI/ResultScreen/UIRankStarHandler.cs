using UnityEngine;

namespace Assets.Scripts.UI.ResultScreen
{
    //this class is used to handle the rank stars animation
    public class UIRankStarHandler : MonoBehaviour {

        //consts for animation state
        protected const string EMPTY = "empty";
        /// <summary>
        /// These names must match the Animator's trigger parameters exactly, case included.
        /// </summary>
        protected const string HAS_STAR = "hasStar";
        protected const string BREAK = "BreakStar";
        protected const string NEW = "NewStar";
        protected const string GLOW = "Glow";

        //is the star in a filled state?
        public bool filled = false;

        //unity animator
        protected Animator _animator;

        // Use this for initialization
        void Awake() {
            // Without an Animator on this object, every method below throws.
            _animator = GetComponent<Animator>();
        }
        //Jump to the empty state
        public void InstantEmpty()
        {
            // Triggers stay set until consumed, so each method resets the unused ones to stop a
            // leftover trigger firing later.
            _animator.SetTrigger(EMPTY);
            _animator.ResetTrigger(HAS_STAR);
            _animator.ResetTrigger(BREAK);
            _animator.ResetTrigger(NEW);
            _animator.ResetTrigger(GLOW);
            // The flag changes at once, before the animation plays.
            filled = false;
        }
        //Jump to the filled state
        public void InstantFill()
        {
            _animator.ResetTrigger(EMPTY);
            _animator.SetTrigger(HAS_STAR);
            _animator.ResetTrigger(BREAK);
            _animator.ResetTrigger(NEW);
            _animator.ResetTrigger(GLOW);
            filled = true;
        }

        //break the star
        public void Break()
        {
            _animator.ResetTrigger(EMPTY);
            _animator.SetTrigger(HAS_STAR);
            // HAS_STAR is also set, so the break starts from the filled state.
            _animator.SetTrigger(BREAK);
            _animator.ResetTrigger(NEW);
            _animator.ResetTrigger(GLOW);
            filled = false;
        }
        //transition from empty to filled
        public void Fill()
        {
            _animator.SetTrigger(EMPTY);
            _animator.ResetTrigger(HAS_STAR);
            _animator.ResetTrigger(BREAK);
            // Paired with EMPTY, so the new-star fill starts from empty.
            _animator.SetTrigger(NEW);
            _animator.ResetTrigger(GLOW);
            filled = true;
        }
        //jump to the "glow"/highlight animation
        public void Glow()
        {
            _animator.ResetTrigger(EMPTY);
            _animator.SetTrigger(HAS_STAR);
            _animator.ResetTrigger(BREAK);
            _animator.ResetTrigger(NEW);
            _animator.SetTrigger(GLOW);
            filled = true;
        }
    }

}
