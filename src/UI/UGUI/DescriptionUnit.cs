/*
 * Inspector data holder for a title, text, name and price; it has no behaviour.
 */
using UnityEngine;

namespace UI.UGUI
{
    public class DescriptionUnit : MonoBehaviour
    {
        public string Title;
        public string Text;
        public string Name;
        public float Price;
    }
}
