/*
 * Holds an id string on a GameObject; the class has no behaviour.
 */
using UnityEngine;

namespace UI.UGUI
{
    public class SpriteIdUIHandler : MonoBehaviour
    {
        public string id;
    }
}
