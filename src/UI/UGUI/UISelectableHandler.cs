/*
 * Switches two groups of serialized objects by one boolean: entries of unselectedObjects are
 * active while Selection is false, entries of selectedObjects while it is true. Awake applies the
 * initial false state, and each later change of Selection applies it again. Every update also
 * appends the non-null objects it touched to the Selections list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


namespace UI.UGUI
{
    /// <summary>
    /// Помогает переключать параметры ui элемента (картинка, альфу) в зависимости от его текущего состояния selected/unselected
    /// </summary>
    public class UISelectableHandler : MonoBehaviour
    {
        /// <summary>
        /// Видимые объекты, когда эл-т unselected
        /// </summary>
        [SerializeField]
        private GameObject[] unselectedObjects;
        
        /// <summary>
        /// Видимые объекты когда эл-т selected
        /// </summary>
        [SerializeField]
        private GameObject[] selectedObjects;

        private List<GameObject> selections = new List<GameObject>();
        public List<GameObject> Selections
        {
            get { return selections; }
        }
        

        private bool _selection;
        public virtual bool Selection
        {
            get => _selection;
            set
            {
                // Setting the same value again does nothing, so objects are only toggled on a real
                // change.
                if (_selection == value) return;
                _selection = value;
                UpdateSelection();
            }
        }

        /// <summary>
        /// Applies the default false state, so the unselected group is visible from the start.
        /// </summary>
        protected void Awake()
        {
            UpdateSelection();
        }

        private void UpdateSelection()
        {
            for (int i = 0; i < unselectedObjects.Length; i++)
            {
                // Null array entries are skipped and never added to the list.
                if (unselectedObjects[i])
                {
                    unselectedObjects[i].SetActive(!Selection);
                    selections.Add(unselectedObjects[i]);
                }
            }
            for (int i = 0; i < selectedObjects.Length; i++)
            {
                if (selectedObjects[i])
                {
                    selectedObjects[i].SetActive(Selection);
                    selections.Add(selectedObjects[i]);
                }
            }
        }
    }
}
