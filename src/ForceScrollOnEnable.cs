/*
 * Snaps the ScrollRect on the same object to an edge whenever it is enabled, using the inspector
 * option, or on demand through ForceScroll.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class ForceScrollOnEnable : MonoBehaviour
{
    [SerializeField] private ScrollOption scrollOption;
    private ScrollRect scrollRect;

    public void ForceScroll(ScrollOption option)
    {
        this.Scroll(option);
    }

    [UsedImplicitly]
    void OnEnable()
    {
        this.Scroll(this.scrollOption);
    }

    private void Scroll(ScrollOption option)
    {
        // Fetched lazily, so ForceScroll also works when it is called before OnEnable.
        if (scrollRect == null)
        {
            scrollRect = GetComponent<ScrollRect>();
        }

        // Top sets the vertical position to 1 and Bottom to 0; Left gives a horizontal position of
        // 0 and Right gives 1.
        if (option == ScrollOption.Bottom || option == ScrollOption.Top)
        {
            scrollRect.verticalNormalizedPosition = option == ScrollOption.Top ? 1f : 0f;
        }
        else
        {
            scrollRect.horizontalNormalizedPosition = option == ScrollOption.Right ? 1 : 0;
        }
    }

    public enum ScrollOption
    {
        Top,
        Bottom,
        Left,
        Right
    }
}
