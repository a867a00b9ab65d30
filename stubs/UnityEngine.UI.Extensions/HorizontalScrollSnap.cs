// Stand-in for Unity UI Extensions (UnityEngine.UI.Extensions): HorizontalScrollSnap, a scroll view that snaps to one page at a time; pages are the children of the scroll content (or of the object itself when it has no ScrollRect content), laid out a view's width apart; a drag turns the pages it covers.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler
    {
        private int currentPage;

        private Vector2 dragStart;

        /// <summary>Raised with the new page's index whenever the current page changes.</summary>
        public UnityEvent<int> OnSelectionPageChangedEvent = new UnityEvent<int>();

        public int CurrentPage
        {
            get { return currentPage; }
        }

        private Transform Container
        {
            get
            {
                ScrollRect scrollRect = GetComponent<ScrollRect>();
                if (scrollRect != null && scrollRect.content != null)
                {
                    return scrollRect.content;
                }
                return transform;
            }
        }

        /// <summary>Moves to page <paramref name="page"/>; a page that does not exist is ignored.</summary>
        public void ChangePage(int page)
        {
            if (page < 0 || page >= Container.childCount || page == currentPage)
            {
                return;
            }
            currentPage = page;
            OnSelectionPageChangedEvent.Invoke(page);
        }

        /// <summary>Adds <paramref name="page"/> as the last page.</summary>
        public void AddChild(GameObject page)
        {
            page.transform.SetParent(Container, false);
        }

        /// <summary>Takes every page out of the view and hands them back; the view is left on page 0.</summary>
        public void RemoveAllChildren(out GameObject[] childrenRemoved)
        {
            Transform container = Container;
            List<GameObject> removed = new List<GameObject>();
            while (container.childCount > 0)
            {
                Transform page = container.GetChild(0);
                page.SetParent(null, false);
                removed.Add(page.gameObject);
            }
            childrenRemoved = removed.ToArray();
            currentPage = 0;
        }

        /// <summary>The width of the view, which one page fills.</summary>
        private float PageWidth
        {
            get
            {
                RectTransform view = transform as RectTransform;
                return view != null && view.rect.width > 0 ? view.rect.width : 1f;
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            dragStart = eventData.position;
        }

        /// <summary>The content follows the finger: a drag to the left by a page's width shows the next page; the view snaps to the nearest page.</summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            int pages = Mathf.RoundToInt((dragStart.x - eventData.position.x) / PageWidth);
            ChangePage(Mathf.Clamp(currentPage + pages, 0, Container.childCount - 1));
        }

        /// <summary>Lays the pages out side by side and fits the current page to the pages there are now.</summary>
        public void UpdateLayout()
        {
            int pages = Container.childCount;
            for (int i = 0; i < pages; i++)
            {
                Container.GetChild(i).localPosition = new Vector3(i * PageWidth, 0f, 0f);
            }

            if (pages == 0)
            {
                currentPage = 0;
            }
            else if (currentPage >= pages)
            {
                ChangePage(pages - 1);
            }
        }
    }
}
