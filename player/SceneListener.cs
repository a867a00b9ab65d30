// The start's part of reading a scene file: a listener that the scene's data wires to a UI event (a persistent
// call), which the copies of a prefab keep, each calling its own copy of the target.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>On waking, wires the click of the button (or the change of the slider) on this object to a method of the target.</summary>
    public sealed class SceneListener : MonoBehaviour
    {
        public Component Target;
        public string Method;

        private void Awake()
        {
            MethodInfo method = Target.GetType().GetMethod(Method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            GetComponent<Button>()?.onClick.AddListener(() => method.Invoke(Target, null));
            GetComponent<Slider>()?.onValueChanged.AddListener(value => method.Invoke(Target, null));
        }

        /// <summary>Wires the UI component on <paramref name="source"/> to <paramref name="target"/>'s method.</summary>
        public static void Wire(GameObject source, Component target, string method)
        {
            var listener = source.AddComponent<SceneListener>();
            listener.Target = target;
            listener.Method = method;
        }
    }
}
