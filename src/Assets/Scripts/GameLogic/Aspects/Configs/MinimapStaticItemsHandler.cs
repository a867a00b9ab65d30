using System;
using UnityEngine;

namespace Assets.Scripts.GameLogic.Aspects.Configs
{
    /// <summary>
    /// The minimap's elements for static objects, each under its id; a static object's aspect
    /// turns its element on while the object lives. Instance is the handler of the open minimap.
    /// </summary>
    public class MinimapStaticItemsHandler : MonoBehaviour
    {
        [Serializable]
        public class StaticItem
        {
            public string ElementId;
            public GameObject Element;
        }

        [SerializeField]
        private StaticItem[] items = new StaticItem[0];

        public static MinimapStaticItemsHandler Instance { get; private set; }

        public void ActivateElement(string elementId)
        {
            SetElementActive(elementId, true);
        }

        public void Deactivate(string elementId)
        {
            SetElementActive(elementId, false);
        }

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        private void SetElementActive(string elementId, bool active)
        {
            foreach (var item in items)
            {
                if (item.ElementId == elementId && item.Element != null)
                {
                    item.Element.SetActive(active);
                }
            }
        }
    }
}
