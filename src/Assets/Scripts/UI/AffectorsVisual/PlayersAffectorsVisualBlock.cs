/*
 * Holds the on-screen list of effect icons and one separate morph icon. Elements are pooled:
 * removed or cleared ones move to a cache and are reused before new ones are instantiated. Add
 * matches by affector hash to refresh an icon, while remove matches by config name.
 */
using System.Collections.Generic;
using Core;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using UnityEngine;

namespace Assets.Scripts.UI.AffectorsVisual
{
    public class PlayersAffectorsVisualBlock : MonoBehaviour
    {
        [SerializeField] 
        private AffectorVisualElement visualElement;
        [SerializeField] 
        private AffectorVisualElement morphVisualElement;
        [SerializeField] 
        private Sprite defaultMorphSprite;
        //since NetObject Player share same gameObject id, we cant get current morphConfig Id and show morph container correct
        //that why we must store need configs with their icons, at runtime get configId and (if possible) setup morph element with sprite
        //or use default morph icon
        [SerializeField]
        private CharacterMorphConfigWithSprite[] morphSprites;
        
        /// <summary>
        /// Elements move between these two lists and are never destroyed.
        /// </summary>
        private List<AffectorVisualElement>  activeAffectorsVisuals = new List<AffectorVisualElement>();
        private List<AffectorVisualElement> cachedAffectorsVisuals = new List<AffectorVisualElement>();

        public void AddAffector(IAffector affector)
        {
            // Affectors without an icon are skipped, which matches the check in Initialize.
            if (affector?.Config?.PlayerVisualAffectorsIcon?.IconAffector == null)
                return;
            
            foreach (var item in activeAffectorsVisuals)
            {
                // A matching hash only resets the existing element's timer, so the same affector
                // never gets two icons.
                if (affector.AffectorHash == item.CurrentAffector.AffectorHash)
                {
                    item.ReUpdateElement(affector.RemainingLiveTime);
                    return;
                }
            }
            
            AffectorVisualElement affectorVisualElement = null;
            
            // The first cached element is reused before a new one is instantiated under this
            // transform.
            if (cachedAffectorsVisuals.Count > 0)
            {
                affectorVisualElement = cachedAffectorsVisuals[0];
                cachedAffectorsVisuals.RemoveAt(0);
            }
            else
            {
                affectorVisualElement = Instantiate(visualElement, transform);
            }
            
            affectorVisualElement.Initialize(affector);

            activeAffectorsVisuals.Add(affectorVisualElement);
        }

        public void RemoveAffector(IAffector affector)
        {
            foreach (var item in activeAffectorsVisuals)
            {
                // Removal matches on config name, so only the first element with that name is
                // released. The break also ends the loop after the list has been changed.
                if (item.CurrentAffector.Config.name == affector.Config.name)
                {
                    activeAffectorsVisuals.Remove(item);
                    cachedAffectorsVisuals.Add(item);
                    
                    item.Release();
                    
                    break;
                }
            }
        }

        public void ShowMorphElement(float morphTime)
        {
            var morphElementSprite = defaultMorphSprite;
            // When the config id is -1, the lookup is skipped and the default sprite is used.
            if (NetworkObject.ConfigId != -1)
            {
                var localMorphConfig = SharedSingletons.ConfigsContainer.GetConfig<GameObjectConfig>(NetworkObject.ConfigId);
                foreach (var morphSprite in morphSprites)
                {
                    // Configs are compared by reference. When none matches, the default sprite
                    // stays.
                    if (morphSprite.MorphConfig == localMorphConfig)
                    {
                        morphElementSprite = morphSprite.ElementSprite;
                        break;
                    }
                }
            }

            morphVisualElement.InitializeMorphImage(morphElementSprite);
            morphVisualElement.InitializeWithoutAffector(morphTime);
        }

        /// <summary>
        /// Every active element goes back to the pool, and the morph icon is hidden too.
        /// </summary>
        public void ClearAffectors()
        {
            foreach (var item in activeAffectorsVisuals)
            {
                item.Release();
                cachedAffectorsVisuals.Add(item);
            }
            
            activeAffectorsVisuals.Clear();
            
            morphVisualElement.Release();
        }
    }
}
