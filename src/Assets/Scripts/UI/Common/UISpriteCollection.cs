/*
 * Named set of inspector-assigned sprites, indexed by sprite name for lookup. Initialize must run
 * before GetSprite; otherwise the table is empty and every lookup returns null. UISpriteManager
 * calls it during its own initialization. CheckSpriteUniqueNames logs errors for empty slots and
 * for duplicate names.
 */
using System.Collections.Generic;
using Core;
using UnityEngine;

namespace Assets.Scripts.UI.Common
{
    public class UISpriteCollection : MonoBehaviour
    {
        [SerializeField]
        private string collectionName;
        [SerializeField]
        private List<Sprite> sprites = new List<Sprite>();

        /// <summary>
        /// Name-to-sprite index, filled only by Initialize.
        /// </summary>
        private Dictionary<string, Sprite> spritesTable = new Dictionary<string, Sprite>();

        public string CollectionName
        {
            get 
            { 
                return collectionName; 
            }
        }

        public List<Sprite> Sprites
        {
            get 
            {
                return sprites;
            }
        }

        public void Initialize()
        {
            for (int i = 0; i < sprites.Count; ++i)
            {
                Sprite sprite = sprites[i];

                // Empty list slots are skipped rather than indexed.
                if (sprite == null)
                {
                    continue;
                }

                // Assigning through the indexer overwrites, so with duplicate names the later list
                // entry wins.
                spritesTable[sprite.name] = sprite;
            }
        }

        /// <summary>
        /// the method takes care about having in collection sprites with unique names
        /// it needed only for DEBUG, because it takes time
        /// </summary>
        private void CheckSpriteUniqueNames()
        {
            // Maps each name to the first index where it appeared, so a duplicate report can name
            // both positions.
            Dictionary<string, int> tableNameCount = new Dictionary<string, int>();

            for (int i = 0; i < sprites.Count; ++i)
            {
                if (sprites[i] == null)
                {
                    Core.Debug.LogErrorUI(string.Format("Missed sprite, index '{0}' - check UISpriteManager!", i));
                    continue;
                }

                string name = sprites[i].name;

                if (tableNameCount.ContainsKey(name))
                {
                    Core.Debug.LogErrorUI(string.Format("Error, sprite with name '{0}' already in collection '{1}'! Sprites at indexes - {2}, {3}.", name, CollectionName, i, tableNameCount[name]));
                    continue;
                }
                else
                {
                    tableNameCount.Add(name, i);
                }
            }
        }

        /// <summary>
        /// return sprite by name
        /// </summary>
        public Sprite GetSprite(string spriteName)
        {
            // An absent name returns null instead of throwing.
            if (!spritesTable.ContainsKey(spriteName))
            {
                return null;
            }

            return spritesTable[spriteName];
        }
    }
}
