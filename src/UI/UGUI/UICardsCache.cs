/*
 * Keeps scene-wide pools of card UI objects and card backs, with one pool of backs for each
 * CardBackType. Awake stores the first instance in a static field and builds the pools from the
 * serialized prefabs. The static methods work through that field, so they need a live cache.
 * Taking an object moves it under the caller's parent, and restoring it moves it back under the
 * cache before returning it to its pool.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Patterns;
using UnityEngine;

namespace UI.UGUI
{
    public class UICardsCache : MonoBehaviour
    {
        private static UICardsCache instance;
        
        private Dictionary<CardBackType, MonoBehaviourPool<CardBackGraphicHandler>> cardsBackPool = new Dictionary<CardBackType, MonoBehaviourPool<CardBackGraphicHandler>>(); 
        
        [SerializeField] 
        private CardUIHandler cardPrefab;
        
        [SerializeField]
        private CardBackGraphicHandler[] cardBacksPrefabs;
        
        private MonoBehaviourPool<CardUIHandler> cardsPool;
        
        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            
            cardsPool = new MonoBehaviourPool<CardUIHandler>(cardPrefab, transform, 5);
            
            foreach (var cardBackPrefab in cardBacksPrefabs)
            {
                // Dictionary.Add throws if two prefabs share a CardBackType.
                cardsBackPool.Add(cardBackPrefab.CardBackType, new MonoBehaviourPool<CardBackGraphicHandler>(cardBackPrefab, transform, 3));
            }
        }

        private void OnDestroy()
        {
            // Clearing the static field stops later static calls from reaching a destroyed cache.
            instance = null;
        }

        public static CardUIHandler GetCard(Transform parent)
        {
            var card = instance.cardsPool.Take();
            // Passing false keeps the card's local position, rotation and scale under the new
            // parent rather than its world placement.
            card.transform.SetParent(parent, false);
            return card;
        }

        public static void RestoreCard(CardUIHandler cardHandler)
        {
            cardHandler.transform.SetParent(instance.transform);
            
            instance.cardsPool.Release(cardHandler);
        }
        
        public static CardBackGraphicHandler GetCardBack(Transform parent, CardBackType backType)
        {
            if (instance.cardsBackPool.ContainsKey(backType))
            {
                var cardBack = instance.cardsBackPool[backType].Take();
                cardBack.transform.SetParent(parent, false);
                return cardBack;
            }
            // A back type with no pool yields null, so callers have to check the result.
            return null;
        }

        public static void RestoreCardBack(CardBackGraphicHandler cardBackHandler)
        {
            // A back whose type has no pool is left where it is and not pooled.
            if (instance.cardsBackPool.ContainsKey(cardBackHandler.CardBackType))
            {
                cardBackHandler.transform.SetParent(instance.transform);

                instance.cardsBackPool[cardBackHandler.CardBackType].Release(cardBackHandler);
            }
        }
    }
}
