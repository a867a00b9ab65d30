/*
 * Shows one status effect as an icon with a ring whose fill drains over the effect's remaining
 * time, tinted by whether the effect is tagged negative. Initialize sets the icon and tint, then
 * goes through InitializeWithoutAffector, which activates the object and sets the timers through
 * ReUpdateElement. Update then lowers the fill every frame. Release clears the stored affector and
 * hides the object so its owner can reuse it.
 */
using System.Linq;
using Core;
using Core.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.UI;
using Debug = Core.Debug;

namespace Assets.Scripts.UI.AffectorsVisual
{
    public class AffectorVisualElement : MonoBehaviour
    {
        [SerializeField] 
        private Image affectorImage;

        [SerializeField] 
        private AffectorDrawableElement AffectorCircleElement;
        
        public IAffector CurrentAffector
        {
            get { return currentAffector; }
        }
        
        private IAffector currentAffector;

        private float baseLifeTimeValue;
        private float currentLifeTime;

        public void Initialize(IAffector affector)
        {
            // If the icon is missing, the method returns before it stores the affector or
            // activates the object, so the element keeps its earlier state.
            if (affector.Config?.PlayerVisualAffectorsIcon?.IconAffector == null)
            {
                Debug.LogError("Icon config are null!!!");
                return;
            }
            
            currentAffector = affector;
            
            affectorImage.sprite = affector.Config.PlayerVisualAffectorsIcon.IconAffector;

            var isNegativeEffect = affector.Config.AffectorTags.Contains(AffectorTag.Negative);
            
            AffectorCircleElement.ElementImage.color = isNegativeEffect
                ? AffectorCircleElement.NegativeEffectColor
                : AffectorCircleElement.PositiveEffectColor;

            InitializeWithoutAffector(affector.RemainingLiveTime);
        }

        public void InitializeWithoutAffector(float remainingTime)
        {
            gameObject.SetActive(true);
            
            ReUpdateElement(remainingTime);
        }

        public void InitializeMorphImage(Sprite sprite)
        {
            affectorImage.sprite = sprite;
        }

        private void Update()
        {
            // ReUpdateElement changes the base only when given more than one second, so a first
            // call with a short time leaves the base at zero and the ring does not move.
            if (baseLifeTimeValue <= 0.01f)
                return;
            
            currentLifeTime -= Time.deltaTime;
            
            // For example, 6 seconds gives a base of 5 and a current of 6, so the ratio starts at
            // 1.2, reaches 1 after one second and reaches 0 after six.
            AffectorCircleElement.ElementImage.fillAmount = currentLifeTime / baseLifeTimeValue;
        }

        public void Release()
        {
            currentAffector = null;

            gameObject.SetActive(false);
        }

        public void ReUpdateElement(float newBaseLifeTimeValue)
        {
            if (newBaseLifeTimeValue > 1f)
            {
                // The base is one second shorter than the time passed in, which keeps the ring
                // full for the first second.
                baseLifeTimeValue = newBaseLifeTimeValue - 1f;
            }
            
            currentLifeTime = newBaseLifeTimeValue;
        }
    }
}
