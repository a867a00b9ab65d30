/*
 * Holds scene references for a label with a title text, a name text, two position objects and an
 * IsChip flag; it has no behavior of its own.
 */
using Assets.Scripts.UI.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.ResultScreen
{
    public class UINewLevelLabel : MonoBehaviour
    {
        public GameObject ButtonPosition;
        public GameObject ContentPosition;
        public Text TitleText;
        public Text NameText;
        public bool IsChip = false;
    }
}
