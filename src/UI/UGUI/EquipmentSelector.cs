/*
 * Abstract base for selectors that build buttons from item ids into ButtonsDictionary, keyed by
 * button id. They report a picked button through OnNewSelection and a confirmed one through
 * OnAcceptSelection.
 */
namespace UI.UGUI
{
    using System;
    using System.Collections.Generic;
    using Buttons;
    using SolleTia.BackEnd;
    using UnityEngine;

    public abstract class EquipmentSelector : MonoBehaviour
    {
        public Dictionary<string, IUIButton> ButtonsDictionary { get; } = new Dictionary<string, IUIButton>();

        public Action<IUIButton> OnAcceptSelection;
        public Action<IUIButton> OnNewSelection;

        public abstract bool IsFilled { get; protected set; }

        public abstract void FillGrid(IEnumerable<string> buttonIds);

        public abstract void Refresh();

        public abstract void SelectFirst();

        /// <summary>
        /// The default ignores buttonId and selects the first element.
        /// </summary>
        public virtual void ForceSelectButtonId(string buttonId)
        {
            SelectFirst();
        }

        public virtual void UpdateUpgradeNowPrice(string newValue, bool available)
        {
        }
    }
}
