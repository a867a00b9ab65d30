using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// The chat panels' content fitter, set in the inspector; the panels call none of its members.
    /// </summary>
    public class OptimizeContentSizeFitter : MonoBehaviour
    {
    }
}
