/*
 * Inspector-set entry for UIHealthBar: a sprite, its width, and a Value that serves both as the
 * threshold for picking the sprite and as the amount per tile.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Healthbars
{
    [System.Serializable]
    public class TiledSpriteSettings
    {
        [SerializeField] private Sprite sprite;
        [SerializeField] private float  width;
        [SerializeField] private float  value;
        public Sprite Sprite
        {
            get { return sprite; }
        }
        public float Value
        {
            get { return value; }
        }
        public float Width
        {
            get { return width; }
        }
    }
}
