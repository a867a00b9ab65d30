/*
 * Builds a horizontal snap-scroll of match-type banners, one per sorted match type, plus one
 * pagination dot per banner, and moves the page to the last match type saved in player prefs.
 * Landing on an unlocked banner's page selects that type for matchmaking and saves it; a locked
 * page instead pages back to the nearest unlocked banner before it. Banners refresh on enable and
 * after a basic login load while the panel is active, and starting a drag finishes the two
 * mode-change tutorials.
 */
namespace UI.UGUI
{
    using System.Collections.Generic;
    using Core;
    using Core.Matchmaking;
    using JetBrains.Annotations;
    using SolleTia.BackEnd;
    using Tutorial.DynamicTutorial;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI.Extensions;
    using Debug = Core.Debug;

    public class MapSelectorBannerHolder : MonoBehaviour
    {
        [SerializeField]
        private MatchTypeUIHandler handlerPrefab;

        [SerializeField]
        private GameObject handlersContainer;

        [SerializeField]
        private GameObject paginationsContainer;

        [SerializeField]
        private GameObject paginationPrefab;

        [SerializeField]
        private HorizontalScrollSnap scrollSnap;

        /// <summary>
        /// Indices into this list are used directly as scroll page indices.
        /// </summary>
        private List<MatchTypeUIHandler> showedHandlers = new List<MatchTypeUIHandler>();

        [UsedImplicitly]
        protected void Start()
        {
            CreateHandlers();
            scrollSnap.OnSelectionPageChangedEvent.AddListener(OnChangeSelection);
            var entry = new EventTrigger.Entry {eventID = EventTriggerType.BeginDrag};
            entry.callback.AddListener(OnBeginDrag);
            // Needs an EventTrigger on the scroll snap object; the BeginDrag entry is added to its
            // existing triggers.
            scrollSnap.GetComponent<EventTrigger>().triggers.Add(entry);
            PlayFabCtrl.onLoadBasic += OnLogin;
        }

        [UsedImplicitly]
        protected void OnEnable()
        {
            RefreshPanel();
        }

        [UsedImplicitly]
        protected void OnDestroy()
        {
            handlersContainer.DestroyAllChilds();
            showedHandlers.Clear();
            scrollSnap.OnSelectionPageChangedEvent.RemoveListener(OnChangeSelection);
            PlayFabCtrl.onLoadBasic -= OnLogin;
        }

        /// <summary>
        /// Login events for an inactive panel are ignored; OnEnable refreshes it when it is shown.
        /// </summary>
        private void OnLogin()
        {
            if (gameObject.activeSelf) {
                RefreshPanel();
            }
        }

        private void OnBeginDrag(BaseEventData data)
        {
            DynamicTutorialsController.Instance.FinishTutorial(DynamicTutorialType.ModeChange_01);
            DynamicTutorialsController.Instance.FinishTutorial(DynamicTutorialType.ModeChange_02);
        }

        private void OnChangeSelection(int page)
        {
            UpdateSelectedMap();
        }

        private void CreateHandlers()
        {
            foreach (var matchType in MatchTypeExtensions.SortedMatchTypes) {
                var newHandlerObj = Instantiate(handlerPrefab.gameObject);
                var newHandler = newHandlerObj.GetComponent<MatchTypeUIHandler>();
                scrollSnap.AddChild(newHandlerObj);
                newHandler.Initialize(matchType, null);
                showedHandlers.Add(newHandler);
            }
            
            showedHandlers.SortMatchTypeHandlers();

            UpdatePaginations();
            scrollSnap.UpdateLayout();
            // A null saved type makes ScrollToCurrent go to the first page.
            ScrollToCurrent(Client.PlayerPrefsHandler.GetLastSelectedMatchType());
        }

        private void RefreshPanel()
        {
            foreach (var newHandler in showedHandlers) {
                newHandler.Refresh();
            }
            
            if (showedHandlers.Count > 0) {
                ScrollToCurrent(Client.PlayerPrefsHandler.GetLastSelectedMatchType());
            }
        }

        /// <summary>
        /// A saved type with no matching banner leaves the page unchanged; only a null type resets
        /// to page 0.
        /// </summary>
        private void ScrollToCurrent(MatchType? matchType)
        {
            if (matchType != null) {
                for (int i = 0; i < showedHandlers.Count; i++) {
                    if (showedHandlers[i].MatchType == matchType) {
                        scrollSnap.ChangePage(i);
                        return;
                    }
                }

                return;
            }

            scrollSnap.ChangePage(0);
        }

        private void UpdatePaginations()
        {
            foreach (var child in paginationsContainer.GetChildList()) {
                // Unity delays Destroy until the end of the frame, so detaching first removes old
                // dots from the container at once, before the new ones are added.
                child.transform.parent = null;
                Destroy(child.gameObject);
            }

            for (int i = 0; i < showedHandlers.Count; i++) {
                UIHelper.AddChild(paginationsContainer, paginationPrefab);
            }

            // A single banner shows no pagination.
            paginationsContainer.SetActive(showedHandlers.Count > 1);
        }

        private void UpdateSelectedMap()
        {
            int index = scrollSnap.CurrentPage;
            // Guards against a page index past the end of the list.
            if (showedHandlers.Count <= index) {
                Debug.LogErrorUI("Can't select map! wrong scrollSnap index!");
                return;
            }

            var item = showedHandlers[index];
            if (item.IsUnlocked) {
                MapSelectorPanel.SelectedMatchType = item.MatchType;
                SharedSingletons.NetworkController.MatchmakingController.ExpectedMatchData
                                .FetchSelectedMatchType();
                Client.PlayerPrefsHandler.SaveLastSelectedMatchType(MapSelectorPanel.SelectedMatchType);
                return;
            }

            // Walks back to the nearest unlocked page: if page 3 is locked, page 2 locked and page
            // 1 unlocked, it changes to page 1. If no earlier page is unlocked, only the error
            // below is logged.
            while (index >= 1) {
                index--;
                if (showedHandlers[index].IsUnlocked) {
                    scrollSnap.ChangePage(index);
                    return;
                }
            }

            Debug.LogErrorUI("Can't select Unlocked map!!!");
        }
    }
}
