/*
 * Serializable inspector pairing of a scene type with the UIDynamicPart array that belongs to it.
 * Both are exposed read-only; Parts returns the stored array itself, so callers can change its
 * elements.
 */
using UnityEngine;
using Core.ScenesManagment;

namespace Assets.Scripts.UI.Common
{
    [System.Serializable]
    public class UILocationParts
    {
        [SerializeField]
        private SceneType scenType;
        [SerializeField]
        private UIDynamicPart[] parts;

        public SceneType SceneType
        {
            get
            {
                return scenType;
            }
        }

        public UIDynamicPart[] Parts
        {
            get
            {
                return parts;
            }
        }
    }
}
