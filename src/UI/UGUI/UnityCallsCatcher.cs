/*
 * Logs the object's name through Core.Debug.LogErrorSomeMagic each time the component is enabled
 * or disabled.
 */
using Core;
using UnityEngine;

namespace UI.UGUI
{
    public class UnityCallsCatcher : MonoBehaviour
    {
        void OnEnable()
        {
            Core.Debug.LogErrorSomeMagic(gameObject.name + " OnEnable");
        }

        void OnDisable()
        {
            Core.Debug.LogErrorSomeMagic(gameObject.name + " OnDisable");
        }
    }
}
