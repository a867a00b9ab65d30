/*
 * Singleton that, during Initialize, indexes its inspector-assigned collections by CollectionName
 * and initializes each one. It then answers sprite lookups by collection and sprite name. An
 * unknown collection logs an error and returns null; an unknown sprite in a known collection
 * returns null without logging.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Patterns;
using UnityEngine;

namespace Assets.Scripts.UI.Common
{
    public class UISpriteManager : SingletonGameObject<UISpriteManager>
    {
        [SerializeField]
        private UISpriteCollection[] spriteCollections = new UISpriteCollection[0];

        /// <summary>
        /// Filled only in Initialize, so GetSprite finds nothing before that runs.
        /// </summary>
        private Dictionary<string, UISpriteCollection> spriteCollectionsTable = new Dictionary<string, UISpriteCollection>();

        protected override void Initialize()
        {
            base.Initialize();

            for (int i = 0; i < spriteCollections.Length; ++i)
            {
                UISpriteCollection collection = spriteCollections[i];

                // Collections that share a name overwrite each other, and the last one wins. Each
                // collection is still initialized.
                spriteCollectionsTable[collection.CollectionName] = collection;
                collection.Initialize();
            }
        }

        public Sprite GetSprite(string collectionName, string spriteName)
        {
            if (!spriteCollectionsTable.ContainsKey(collectionName))
            {
                Debug.LogErrorFormat("Cant find collection with name '{0}'!", collectionName);
                return null;
            }

            return spriteCollectionsTable[collectionName].GetSprite(spriteName);
        }
    }
}
