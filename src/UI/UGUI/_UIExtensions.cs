/*
 * Provides extension methods for Unity UI objects: listing, sorting, counting, finding and
 * destroying children, and wiring Button clicks so the callback gets its sender. It also sets
 * anchor presets, toggles state through null-tolerant setters that write only on change, sets
 * Animator parameters in bulk, centers images and glows, and concatenates Graphic arrays. No state
 * is shared; each method works only on the objects passed in.
 */
using System;
using System.Collections.Generic;
using Core;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public static class _UIExtensions
    {
        /// <summary>
        /// Enumerating a Transform yields only its direct children, in sibling order.
        /// </summary>
        public static List<Transform> GetChildList(this GameObject container)
        {
            List<Transform> lstChilds = new List<Transform>();

            foreach (Transform child in container.transform)
            {
                if (child == container.transform)
                {
                    continue;
                }

                lstChilds.Add(child);
            }

            return lstChilds;
        }

        /// <summary>
        /// Names are compared ordinally, so "B" comes before "a" and "Item10" before "Item2".
        /// Sibling indexes are then rewritten to match the sorted list.
        /// </summary>
        public static List<Transform> SortChilds(this GameObject container)
        {
            List<Transform> lstChilds = GetChildList(container);

            lstChilds.Sort(delegate (Transform trans1, Transform trans2)
                               {
                                   return string.CompareOrdinal(trans1.gameObject.name, trans2.gameObject.name);
                               });

            for (int i = 0; i < lstChilds.Count; i++)
            {
                lstChilds[i].SetSiblingIndex(i);
            }

            return lstChilds;
        }

        /// <summary>
        /// The wrapper hands the clicked Button to the callback, so one handler can serve many
        /// buttons.
        /// </summary>
        public static void AddListener(this Button button, Action<Button> buttonAction)
        {
            button.onClick.AddListener(() =>
                                       {
                                           buttonAction(button);
                                       });
        }

        /// <summary>
        /// Expects a Button component on this same GameObject.
        /// </summary>
        public static void AddListener(this GameObject button, Action<GameObject> buttonAction)
        {
            button.GetComponent<Button>().onClick.AddListener(() =>
                                                              {
                                                                  buttonAction(button);
                                                              });
        }

        /// <summary>
        /// The Button is looked up on the component's GameObject, and the callback receives the
        /// component typed as T.
        /// </summary>
        public static void AddListener<T>(this T componentWithButton, Action<T> componentAction)
            where T : Component
        {
            componentWithButton.gameObject.GetComponent<Button>().onClick.AddListener(() =>
                                                                                      {
                                                                                          componentAction(componentWithButton);
                                                                                      });
        }

        /// <summary>
        /// Counts only children with activeSelf set. With children A (active), B (inactive) and C
        /// (active), index 1 returns C. An index past the active count returns null.
        /// </summary>
        public static GameObject GetActiveChildGameObjectByIndex(this Transform transform, int index)
        {
            int childCounter = 0;

            foreach (Transform child in transform)
            {
                if (child && child.gameObject && child.gameObject.activeSelf)
                {
                    if (childCounter == index)
                    {
                        return child.gameObject;
                    }

                    childCounter++;
                }
            }

            return null;
        }

        /// <summary>
        /// This is the inverse of GetActiveChildGameObjectByIndex: in the same A, B, C example, C
        /// gives 1, while B gives -1 because inactive children are skipped.
        /// </summary>
        public static int GetActiveChildElementIndex(this Transform transform, GameObject target)
        {
            int childCounter = 0;

            foreach (Transform child in transform)
            {
                if (child && child.gameObject && child.gameObject.activeSelf)
                {
                    if (child.gameObject == target)
                    {
                        return childCounter;
                    }

                    childCounter++;
                }
            }

            return -1;
        }

        /// <summary>
        ///     Return count of active childs
        /// </summary>
        public static int GetActiveChildsCount(this Transform transform)
        {
            int childCounter = 0;

            foreach (Transform child in transform)
            {
                if (child && child.gameObject && child.gameObject.activeSelf)
                {
                    childCounter++;
                }
            }

            return childCounter;
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame, so the children remain enumerable and
        /// counted until then.
        /// </summary>
        public static void DestroyAllChilds(this GameObject parent)
        {
            foreach (Transform child in parent.transform)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }

        public static void DestroyAllChilds(this Transform parent)
        {
            foreach (Transform child in parent)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// A child is kept whenever the predicate returns true for it.
        /// </summary>
        public static void DestroyAllChilds(this GameObject parent, Func<GameObject, bool> noDestroyItemCondition)
        {
            foreach (Transform child in parent.transform)
            {
                if (noDestroyItemCondition(child.gameObject))
                {
                    continue;
                }

                UnityEngine.Object.Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// Anchors go to the parent's corners and the offsets to zero, so the rect fills its parent
        /// exactly.
        /// </summary>
        public static void SetStretchAnchors(this GameObject target)
        {
            RectTransform targetTransform = target.GetComponent<RectTransform>();

            if (targetTransform == null)
            {
                return;
            }
            targetTransform.anchorMin = Vector2.zero;
            targetTransform.anchorMax = Vector2.one;
            targetTransform.pivot     = new Vector2(0.5f, 0.5f);
            targetTransform.offsetMax = Vector2.zero;
            targetTransform.offsetMin = Vector2.zero;
        }

        public static void SetCenterAnchors(this GameObject target)
        {
            RectTransform targetTransform = target.GetComponent<RectTransform>();

            if (targetTransform == null)
            {
                return;
            }
            SetAnchors(targetTransform, new Vector2(0.5f, 0.5f));
        }

        public static void SetCenterAnchors(this RectTransform targetTransform)
        {
            SetAnchors(targetTransform, new Vector2(0.5f, 0.5f));
        }

        public static void SetLeftAnchors(this RectTransform targetTransform)
        {
            SetAnchors(targetTransform, new Vector2(0.0f, 0.5f));
        }

        public static void SetRightAnchors(this RectTransform targetTransform)
        {
            SetAnchors(targetTransform, new Vector2(1f, 0.5f));
        }

        /// <summary>
        /// The same point serves as both anchors and pivot. With equal anchors, sizeDelta becomes
        /// the rect's actual size, and anchoredPosition is left as it is.
        /// </summary>
        private static void SetAnchors(this RectTransform targetTransform, Vector2 anchor)
        {
            targetTransform.anchorMin = anchor;
            targetTransform.anchorMax = anchor;
            targetTransform.pivot     = anchor;
        }

        /// <summary>
        /// Touches no anchors; it resets local position to zero, rotation to identity and scale to
        /// one.
        /// </summary>
        public static void SetCommonAnchors(this GameObject target)
        {
            target.transform.localPosition = Vector3.zero;
            target.transform.localRotation = Quaternion.identity;
            target.transform.localScale    = Vector3.one;
        }

        /// <summary>
        /// Unity's overloaded == treats destroyed objects as null, so they are skipped too.
        /// SetActive is called only when the state actually differs.
        /// </summary>
        public static void SetActiveSafe(this GameObject uiObject, bool enable)
        {
            if (uiObject == null)
            {
                return;
            }

            if (enable && !uiObject.activeSelf)
            {
                uiObject.SetActive(true);
            }

            if (!enable && uiObject.activeSelf)
            {
                uiObject.SetActive(false);
            }
        }

        public static void SetGameObjectActiveSafe(this Component component, bool enable)
        {
            if (component == null || component.gameObject == null)
            {
                return;
            }

            if (enable && !component.gameObject.activeSelf)
            {
                component.gameObject.SetActive(true);
            }

            if (!enable && component.gameObject.activeSelf)
            {
                component.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Applies SetActiveSafe to each element, so null entries are skipped.
        /// </summary>
        public static void SetActiveSafe(this GameObject[] uiObjects, bool enable)
        {
            if (uiObjects == null || uiObjects.Length < 0)
            {
                return;
            }

            foreach (GameObject uiObject in uiObjects)
            {
                SetActiveSafe(uiObject, enable);
            }
        }

        public static void EnableSafe(this Behaviour behaviour, bool enable)
        {
            if (behaviour == null)
            {
                return;
            }

            if (enable && !behaviour.enabled)
            {
                behaviour.enabled = true;
            }

            if (!enable && behaviour.enabled)
            {
                behaviour.enabled = false;
            }
        }

        /// <summary>
        /// Assigns only when the text differs, which skips a redundant write to the Text.
        /// </summary>
        public static void SetTextSafe(this Text textComponent, string text)
        {
            if (textComponent == null)
            {
                return;
            }

            if (textComponent.text == text)
            {
                return;
            }

            textComponent.text = text;
        }

        public static void InteractableSafe(this Selectable selectable, bool enable)
        {
            if (selectable == null)
            {
                return;
            }

            if (enable && !selectable.interactable)
            {
                selectable.interactable = true;
            }

            if (!enable && selectable.interactable)
            {
                selectable.interactable = false;
            }
        }

        public static void ResetTriggers(this Animator animator, params string[] triggers)
        {
            foreach (string trigger in triggers)
            {
                animator.ResetTrigger(trigger);
            }
        }

        /// <summary>
        /// The names passed are bool parameters; each is set to the same value.
        /// </summary>
        public static void SetBoolParams(this Animator animator, bool value, params string[] triggers)
        {
            foreach (string trigger in triggers)
            {
                animator.SetBool(trigger, value);
            }
        }

        /// <summary>
        /// Turns on preserveAspect for every active Image in the object and its children except
        /// those named "glow". A direct child named "glow" is then moved to anchored position zero,
        /// since Transform.Find with a plain name searches direct children only.
        /// </summary>
        public static void SetImageOnCenter(this GameObject createdItem)
        {
            Image[] sprites = createdItem?.GetComponentsInChildren<Image>();
            if (sprites?.Length > 0)
            {
                foreach (Image sprite in sprites)
                {
                    if (sprite != null && sprite.name != "glow")
                    {
                        sprite.preserveAspect = true;
                    }
                }
            }

            RectTransform glow = createdItem?.transform?.Find("glow")
                                            ?.GetComponent<RectTransform>();
            if (glow != null)
            {
                glow.anchoredPosition = Vector2.zero;
            }
        }

        /// <summary>
        /// Searches the whole subtree for a child named characterId, or "Sprite" when no id is
        /// given. If none is found, the object itself is used when its own name matches. Returns
        /// that transform's Image, or null.
        /// </summary>
        public static Image GetSprite(this GameObject createdItem, string characterId = null)
        {
            string spriteName = "Sprite";

            if (characterId != null)
            {
                spriteName = characterId;
            }

            Transform spriteT = createdItem.transform.FindDeepChild(spriteName);

            if (spriteT == null && createdItem.name == spriteName)
            {
                spriteT = createdItem.transform;
            }

            return spriteT !=null ? spriteT.GetComponent<Image>() : null;
        }

        /// <summary>
        /// Depth-first search: each child's subtree is searched before the next sibling is checked.
        /// If child A has a grandchild X and a later child is also named X, A's grandchild is
        /// returned.
        /// </summary>
        public static Transform FindDeepChild(this Transform aParent, string aName)
        {
            foreach (Transform child in aParent)
            {
                if (child.name == aName)
                {
                    return child;
                }
                var result = child.FindDeepChild(aName);
                if (result != null)
                    return result;
            }
            return null;
        }

        /// <summary>
        /// Does the same glow centering as SetImageOnCenter without touching any images.
        /// </summary>
        public static void CenterGlow(this GameObject gameObject)
        {
            RectTransform glow = gameObject.transform?.Find("glow")?.GetComponent<RectTransform>();
            if (glow != null)
            {
                glow.anchoredPosition = Vector2.zero;
            }
        }

        public static void SortMatchTypeHandlers(this List<MatchTypeUIHandler> showedHandlers)
        {
            // Sorts by UnlockLevel, lowest first. List.Sort is unstable, so handlers with equal
            // levels can end up in any order.
            showedHandlers.Sort(delegate (MatchTypeUIHandler handler1, MatchTypeUIHandler handler2)
                                {
                                    return handler1.UnlockLevel.CompareTo(handler2.UnlockLevel);
                                });

            //by the way we need sort childs index of grid
            for (int i = 0; i < showedHandlers.Count; i++)
            {
                showedHandlers[i].transform.SetSiblingIndex(i);
            }
        }
        
        /// <summary>
        /// Puts the root's CharacterLobbyHandler children, including inactive ones, in the order
        /// unlocked characters first, then the rest, each group keeping its present sibling order.
        /// </summary>
        public static void SortCharacterUIHandlers(this GameObject root)
        {
            // Passing true includes inactive handlers, and also the root itself if it carries one.
            // With fewer than two handlers there is nothing to reorder.
            var children = root?.GetComponentsInChildren<CharacterLobbyHandler>(true);
            if (children == null || children.Length <= 1)
            {
                return;
            }
            var childList = new List<CharacterLobbyHandler>(children);
            childList.Sort((handler1, handler2) => handler1.Unlocked != handler2.Unlocked
                ? (handler1.Unlocked ? -1 : 1)
                : handler1.transform.GetSiblingIndex().CompareTo(handler2.transform.GetSiblingIndex()));

            // Indexes 0 to n-1 are assigned in list order, which puts the unlocked handlers ahead
            // of the rest among the siblings.
            for (int i = 0; i < childList.Count; i++)
            {
                childList[i].transform.SetSiblingIndex(i);
            }
        }

        /// <summary>
        /// Returns a new array holding the target elements followed by the added ones, and neither
        /// input changes. With lengths 3 and 2, the result has length 5 and the added elements go
        /// at indexes 3 and 4. When there is nothing to add, the same target array is returned.
        /// </summary>
        public static Graphic[] AddGraphics(this Graphic[] targetGraphics, Graphic[] addedGraphics)
        {
            if (addedGraphics == null || addedGraphics.Length == 0)
            {
                return targetGraphics;
            }

            var length = targetGraphics.Length + addedGraphics.Length;
            var newArray = new Graphic[length];
            
            Array.Copy(targetGraphics, newArray, targetGraphics.Length);
            Array.Copy(addedGraphics, 0, newArray, targetGraphics.Length, addedGraphics.Length);

            return newArray;
        }

        /// <summary>
        /// A null graphic returns the same array. Otherwise the copy is one element longer, and the
        /// new graphic goes at index targetGraphics.Length.
        /// </summary>
        public static Graphic[] AddGraphics(this Graphic[] targetGraphics, Graphic addedGraphic)
        {
            if (addedGraphic == null)
            {
                return targetGraphics;
            }

            var length = targetGraphics.Length + 1;
            var newArray = new Graphic[length];

            Array.Copy(targetGraphics, newArray, targetGraphics.Length);

            newArray[targetGraphics.Length] = addedGraphic;
            return newArray;
        }
    }
}
