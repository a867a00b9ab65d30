/*
 * Builds the encyclopedia's tabs and entries on demand. OnGlossaryWithType makes this panel the
 * static instance, creates one category button per specification in data once, and selects the
 * first category of the given type. Later clicks arrive through the static OnClicCategory and go
 * to the same SelectCategory. SelectCategory highlights only the chosen button, destroys the
 * previous entries and instantiates one entry per unit specification. categories ties each created
 * button to its specification, and units keeps the current entries so the next selection can
 * remove them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// The in-game encyclopedia: a tab per category of LibraryData and a list of entries of the
    /// selected tab. Tabs and entries are built on first use.
    /// </summary>
    public class LibraryPanel : MonoBehaviour
    {
        /// <summary>
        /// One entry of a category. image is optional and is applied only when set.
        /// </summary>
        [Serializable]
        public class LibraryUnitSpecification
        {
            public string name;
            public string sortingName;
            public string description;
            public string itemId;
            public GameObject image;
        }

        [Serializable]
        public class LibraryCategorySpecification
        {
            public LibraryCategoryType type;
            public string name;
            public string sortingName;
            public LibraryUnitSpecification[] units = new LibraryUnitSpecification[0];
        }

        [SerializeField] private LibraryData data;
        [SerializeField] private LibraryCategory categoryPrefab;
        [SerializeField] private Transform categoriesHolder;
        [SerializeField] private LibraryUnit unitPrefab;
        [SerializeField] private Transform unitsHolder;

        private static LibraryPanel instance;

        /// <summary>
        /// The keys are the button instances created in BuildCategories. A button that is not in
        /// this map is ignored by SelectCategory.
        /// </summary>
        private readonly Dictionary<LibraryCategory, LibraryCategorySpecification> categories = new Dictionary<LibraryCategory, LibraryCategorySpecification>();
        private readonly List<LibraryUnit> units = new List<LibraryUnit>();

        public static void OnClicCategory(LibraryCategory category)
        {
            if (instance != null)
            {
                instance.SelectCategory(category);
            }
        }

        public void OnGlossaryWithType(LibraryCategoryType type)
        {
            // instance is set here as well as in Awake, so clicks reach this panel even if its
            // Awake has not run yet.
            instance = this;
            BuildCategories();
            // When no category has this type, nothing is selected and the previous entries stay.
            foreach (var pair in categories)
            {
                if (pair.Value.type == type)
                {
                    SelectCategory(pair.Key);
                    return;
                }
            }
        }

        private void Awake()
        {
            instance = this;
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        private void BuildCategories()
        {
            // Tabs are built at most once. Missing data, categories or prefab leaves no tabs, so
            // no selection can succeed later.
            if (categories.Count > 0 || data == null || data.categories == null || categoryPrefab == null)
            {
                return;
            }
            foreach (var specification in data.categories)
            {
                var category = Instantiate(categoryPrefab, categoriesHolder, false);
                category.SetName(specification.name, specification.sortingName);
                category.Selection = false;
                categories[category] = specification;
            }
        }

        private void SelectCategory(LibraryCategory selected)
        {
            if (!categories.TryGetValue(selected, out var specification))
            {
                return;
            }
            foreach (var category in categories.Keys)
            {
                category.Selection = category == selected;
            }

            // Old entries are destroyed before the prefab check. A missing unitPrefab therefore
            // leaves the list empty rather than stale.
            foreach (var unit in units)
            {
                Destroy(unit.gameObject);
            }
            units.Clear();
            if (unitPrefab == null)
            {
                return;
            }
            foreach (var unitSpecification in specification.units)
            {
                var unit = Instantiate(unitPrefab, unitsHolder, false);
                unit.SetName(unitSpecification.name, unitSpecification.sortingName);
                unit.SetDescription(unitSpecification.description, unitSpecification.itemId);
                if (unitSpecification.image != null)
                {
                    unit.SetImage(unitSpecification.image);
                }
                units.Add(unit);
            }
        }
    }
}
