/*
 * Exposes the serialized icon Image so other code can set or read it.
 */
using Assets.Scripts.UI.Patterns;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Progress
{
    public class UIMissedUnit : MonoBehaviour
    {
        [SerializeField] private Image icon;

        public Image Icon => icon;
    }
}
