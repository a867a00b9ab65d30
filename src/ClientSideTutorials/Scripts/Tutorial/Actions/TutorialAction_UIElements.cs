/*
 * Changes UI elements for a tutorial step and creates new ones from prefabs. Each element is
 * reached through a direct reference or by name. Name lookups go through a static cache shared by
 * every instance, and any element found in the scene is added to it, so later steps can still
 * reach elements that were hidden. Per element, the step applies show or hide, activate or
 * deactivate (which dims the element and locks its buttons and drags), or a scroll reset, then
 * scroll enabling, a scale tween and an alpha restore, in that order. Prefab instances are renamed
 * and cached, so running the step again re-shows them instead of making duplicates.
 */
using System;
using System.Collections.Generic;
using UI.Buttons;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public partial class TutorialAction_UIElements : TutorialAction
    {
        [Serializable]
        public struct UIElementAction
        {
            public GameObject element;
            public String elementName;

            /// <summary>
            /// show and hide toggle the GameObject's active state; activate and deactivate only
            /// change interactivity and dimming.
            /// </summary>
            public bool show;
            public bool hide;

            public bool activate;
            public bool deactivate;

            public bool tweenScaleStartAnimation;
            public bool tweenScaleStopAnimation;

            public bool activateScroll;
            public bool deactivateScroll;

            /// <summary>
            /// Only read when neither activate nor deactivate is set.
            /// </summary>
            public bool resetScrollPosition;

            public bool restoreAlpha;
        }

        public UIElementAction[] uIElements;
        /// <summary>
        /// Static, so cached elements outlive this step and are shared with every other
        /// TutorialAction_UIElements; destroyed entries compare equal to null and are skipped.
        /// </summary>
        public static List<GameObject> uiElements = new List<GameObject>();

        public override void StartAction()
        {
            if (uIElements != null)
            {
                foreach (var uiAction in uIElements)
                {
                    GameObject tempGo = uiAction.element;

                    if (tempGo == null)
                    {
                        tempGo = FindUIElemrnt(uiAction.elementName);
                    }


                    // An element that could not be found is skipped, and the other entries still
                    // run.
                    if (tempGo == null)
                        continue;

                    // Within each pair, the first flag wins when both are set.
                    if (uiAction.show)
                    {
                        ShowUIElement(tempGo, true);
                    }
                    else if (uiAction.hide)
                    {
                        ShowUIElement(tempGo, false);
                    }

                    if (uiAction.activate)
                    {
                        ActivateUIElement(tempGo, true);
                    }
                    else if (uiAction.deactivate)
                    {
                        ActivateUIElement(tempGo, false);
                    }
                    else if (uiAction.resetScrollPosition)
                    {
                        ResetScroll(tempGo);
                    }

                    if (uiAction.activateScroll)
                    {
                        ActivateScroll(tempGo, true);
                    }
                    else if (uiAction.deactivateScroll)
                    {
                        ActivateScroll(tempGo, false);
                    }

                    if (uiAction.tweenScaleStartAnimation)
                    {
                        TweenScaleAnimate(tempGo, true);
                    }
                    else if (uiAction.tweenScaleStopAnimation)
                    {
                        TweenScaleAnimate(tempGo, false);
                    }

                    if (uiAction.restoreAlpha)
                    {
                        RestoreAlpha(tempGo);
                    }
                }
            }

            // addActions entries create prefab instances under a named parent element.
            if (addActions != null)
            {
                foreach (var newInstantiate in addActions)
                {
                    if (newInstantiate.prefab == null)
                    {
                        continue;
                    }

                    // The parent is found the same way as other elements, so it is cached on first
                    // use.
                    GameObject activationTarget = FindUIElemrnt(newInstantiate.toUIElement);

                    if (activationTarget == null)
                    {
                        Core.Debug.LogErrorTutorial("Can't find: " + newInstantiate.toUIElement + " in: " +
                                                    this.gameObject.name);
                        continue;
                    }

                    // Looks only in the cache, so an instance made by an earlier run is reused
                    // instead of being created again.
                    GameObject alreadyInstantiated = UIElementWithName(newInstantiate.elementName);

                    if (alreadyInstantiated != null)
                    {
                        ActivateUIElement(alreadyInstantiated, true);
                        ShowUIElement(alreadyInstantiated, true);
                    }
                    else
                    {
                        GameObject newElement = UIHelper.AddChild(activationTarget, newInstantiate.prefab);
                        // The new instance takes the configured name, so UIElementWithName and
                        // FindUIElemrnt can find it later.
                        newElement.name = newInstantiate.elementName;

                        AddElement(newElement);

                        // Set after AddChild, so the offset is relative to the parent element.
                        newElement.transform.localPosition = newInstantiate.offcet;
                    }
                }
            }
        }

        private void RestoreAlpha(GameObject elementGO)
        {
            var canvasGroup = elementGO.GetComponent<CanvasGroup>();

            if (canvasGroup != null)
            {
                canvasGroup.alpha = 1f;
            }
        }

        /// <summary>
        /// Searches only the static cache, exact name match, first hit wins.
        /// </summary>
        private GameObject UIElementWithName(string name)
        {
            foreach (var tuElement in uiElements)
            {
                if (tuElement == null)
                    continue;

                if (tuElement.name.Equals(name))
                {
                    return tuElement;
                }
            }

            return null;
        }

        private void ActivateScroll(GameObject elementGO, bool activate)
        {
            var scroll = elementGO.GetComponent<ScrollRect>();

            if (scroll != null)
            {
                scroll.enabled = activate;
            }
        }

        /// <summary>
        /// Enables the ScrollRect, stops any inertia and moves it to normalized (0, 1), which in
        /// Unity's ScrollRect is the left edge horizontally and the top vertically.
        /// </summary>
        private void ResetScroll(GameObject elementGO)
        {
            var scroll = elementGO.GetComponent<ScrollRect>();

            if (scroll != null)
            {
                scroll.enabled = true;
                scroll.StopMovement();
                scroll.normalizedPosition = new Vector2(0f, 1f);
            }
        }

        private void ShowUIElement(GameObject elementGO, bool show)
        {
            elementGO.SetActive(show);
        }

        /// <summary>
        /// Activation sets CanvasGroup alpha to 1 and deactivation to 0.3, unless GameState reports
        /// a menu state, in which case alpha is left alone. Buttons, drag components and IUIButton
        /// refreshes are applied in every case.
        /// </summary>
        private void ActivateUIElement(GameObject elementGO, bool activate)
        {
            if (elementGO.GetComponent<CanvasGroup>() != null && !GameState.AnyMenuState())
            {
                elementGO.GetComponent<CanvasGroup>().alpha = activate ? 1f : 0.3f;
            }

            // Includes inactive children, so buttons on hidden parts of the element are locked or
            // unlocked too.
            foreach (Button b in elementGO.GetComponentsInChildren<Button>(true))
            {
                b.interactable = activate;
            }

            foreach (var uIDraggableAddedComponent in elementGO.GetComponentsInChildren<UIDraggableAddedComponent>(true))
            {
                uIDraggableAddedComponent.enabled = activate;
            }

            // Runs after interactable is changed, so each IUIButton refreshes against its new
            // state.
            foreach (var uiButton in elementGO.GetComponentsInChildren<IUIButton>(true))
            {
                uiButton.Refresh();
            }
        }

        private void TweenScaleAnimate(GameObject elementGO, bool animate)
        {
            // Only the first ScaleTweenerReplace found on the element or its children is toggled.
            var scale = elementGO.GetComponentInChildren<ScaleTweenerReplace>();

            if (scale != null)
            {
                scale.enabled = animate;
            }
        }

        /// <summary>
        /// Checks the cache first and skips destroyed entries; on a miss it falls back to
        /// GameObject.Find, which only sees active objects, and caches a hit.
        /// </summary>
        private GameObject FindUIElemrnt(string elementName)
        {
            foreach (var uiElement in uiElements)
            {
                if (uiElement == null)
                    continue;

                if (uiElement.name == elementName)
                    return uiElement;
            }

            GameObject result = null;
            result = GameObject.Find(elementName);

            if (result != null)
            {
                uiElements.Add(result);
            }
            else
            {
                // Logged through the tutorial log, and null is returned so callers skip the
                // element.
                Core.Debug.LogTutorial("ERROR: can't find UIelement: " + elementName);
            }

            return result;
        }

        /// <summary>
        /// Adds to the cache unless the element is null or already present, which keeps the list
        /// free of duplicates.
        /// </summary>
        private void AddElement(GameObject element)
        {
            if (element == null)
                return;

            if (uiElements.IndexOf(element) >= 0)
                return;

            uiElements.Add(element);
        }
    }
}
