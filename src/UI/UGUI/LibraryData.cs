/*
 * Holds an inspector-assigned array of LibraryPanel category specifications on a scene object.
 */
using UnityEngine;

namespace UI.UGUI
{
    public class LibraryData : MonoBehaviour
    {
        public LibraryPanel.LibraryCategorySpecification[] categories;
    }
}
