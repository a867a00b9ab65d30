/*
 * Lays out child UI elements in one horizontal row and animates each addition and removal in turn.
 * AddGridElement creates a child from a prefab and lets the caller configure it. A coroutine then
 * slides the child in from the right, appends it to gridElements, and shifts the whole row left
 * with an overshoot and settle, which keeps the row centred on the grid's origin. While either
 * coroutine handle is non-null, both add and remove calls log an error and return. All timing uses
 * unscaled time.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#endregion

namespace UI.ResultScreen
{
    public class ProgressBonusGrid : MonoBehaviour
    {
        #region Public Variables

        /// <summary>
        /// Raised once the new element sits at its off-screen start point, before it moves.
        /// elementAddDidEnd is raised after the settle phase, once the grid is unlocked.
        /// </summary>
        public Action<GameObject> elementAddDidStart;
        public Action<GameObject> elementAddDidEnd;

        #endregion
        #region Serialized Variables

        /// <summary>
        /// Gap in grid local units between neighbouring edges. It is used both for the new
        /// element's end point and for the recentring shift.
        /// </summary>
        [Header("UI settings")]
        [SerializeField]
        protected float gridElementsSpacing = 10;

        /// <summary>
        /// Durations are in unscaled seconds, and each loop's rate is the reciprocal: 0.5 gives a
        /// rate of 2, so about half a second of frames.
        /// </summary>
        [Header("Animation settings")]
        [SerializeField]
        protected float addElementTransitionDuration = 0.5f;
        
        [SerializeField]
        protected float removeElementTransitionDuration = 0.5f;

        [SerializeField]
        protected float repositionDuration = 0.1f;

        [SerializeField]
        protected float bounceDuration = 0.1f;

        /// <summary>
        /// Added to every final x to get the overshoot target. With -40 and a final x of 45, an
        /// element reaches 5 in the reposition phase and returns to 45 in the bounce phase.
        /// </summary>
        [SerializeField] 
        protected float elementAddingBounceDistance = -40f;
        #endregion

        #region Protected Variables

        /// <summary>
        /// Left-to-right order. An element joins only after its slide finishes, so during the slide
        /// the last entry is its left neighbour.
        /// </summary>
        protected List<GameObject> gridElements = new List<GameObject>();

        /// <summary>
        /// Non-null while its animation runs. Either one being set blocks both public operations.
        /// </summary>
        protected Coroutine addElementCoroutine;
        protected Coroutine removeElementCoroutine;

        #endregion

        #region Public Methods

        /// <summary>
        /// The callback runs on the fresh instance before the coroutine measures the element's
        /// width, so the callback may change that width.
        /// </summary>
        public void AddGridElement(GameObject elementPrefab, Action<GameObject> configurationCallback = null)
        {
            if (addElementCoroutine != null || removeElementCoroutine != null)
            {
                Debug.LogError("ProgressBonusGrid - Can't add new element because another action is in progress.");
                return;
            }

            GameObject newElement = Assets.Scripts.UI.Common.UITools.AddChild(gameObject, elementPrefab);
            
            if (configurationCallback != null)
            {
                configurationCallback(newElement);
            }
            
            addElementCoroutine = StartCoroutine(AnimateAddingElementCoroutine(newElement));
        }

        public void RemoveGridElementWithIndex(int index)
        {
            if (addElementCoroutine != null || removeElementCoroutine != null)
            {
                Debug.LogError("ProgressBonusGrid - Can't remove element because another action is in progress.");
                return;
            }
            
            if (index < 0 || index >= gridElements.Count)
            {
                Debug.LogError("ProgressBonusGrid - wrong item index to remove.");
                return;
            }

            GameObject item = gridElements[index];
            removeElementCoroutine = StartCoroutine(AnimateRemovingElementCoroutine(item));
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Three phases, each advancing progress by unscaled delta time times the reciprocal of its
        /// duration and yielding once per frame. The phases are: slide in, move the row to the
        /// shifted target plus the bounce offset, then settle on the shifted target. Progress can
        /// pass 1 on the last frame, but Vector3.Lerp clamps its factor, so each phase ends exactly
        /// on its end points.
        /// </summary>
        private IEnumerator AnimateAddingElementCoroutine(GameObject element)
        {
            // The start x lies past Screen.width by the element's width, and y comes from the
            // element's world position. The point is converted into grid local space so the slide
            // runs horizontally.
            float screenY = element.transform.TransformPoint(Vector3.zero).y;
            RectTransform elementRectTransform = element.GetComponent<RectTransform>();
            Vector3 elementStartingPosition = new Vector3(Screen.width + elementRectTransform.rect.width, screenY, 0.0f);
            element.transform.localPosition = transform.InverseTransformPoint(elementStartingPosition);

            elementAddDidStart?.Invoke(element);
            
            float slideProgress = 0.0f;
            float slideRate = 1 / addElementTransitionDuration;

            Vector3 newElementStartingPoint = element.transform.localPosition;
            // Measured before the element joins gridElements, so it lines up after the current
            // last element.
            Vector3 newElementEndPoint = GetNewElementEndingPosition(element);
            while (slideProgress < 1f)
            {
                slideProgress += Time.unscaledDeltaTime * slideRate;
                
                element.transform.localPosition = Vector3.Lerp(newElementStartingPoint, newElementEndPoint, slideProgress);
                
                yield return null;
            }
            
            gridElements.Add(element);
            
            // Both snapshots are taken once and indexed in step with gridElements, so the row must
            // not change until the loops finish.
            List<Vector3> initialPositionsForRepositionOperation = GetInitialPositionsForReposition();
            List<Vector3> finalPositionsForRepositionOperation = GetFinalPositionsForReposition();

            List<Vector3> addingBouncePositions =
                ShiftXComponent(finalPositionsForRepositionOperation, elementAddingBounceDistance);

            float repositionProgress = 0.0f;
            float repositionRate = 1 / repositionDuration;
            
            while (repositionProgress < 1f)
            {
                repositionProgress += Time.unscaledDeltaTime * repositionRate;

                for (int i = 0; i < gridElements.Count; i++)
                {
                    gridElements[i].transform.localPosition = Vector3.Lerp(initialPositionsForRepositionOperation[i], addingBouncePositions[i], repositionProgress);
                }
                
                yield return null;
            }

            float bounceProgress = 0.0f;
            float bounceRate = 1 / bounceDuration;
            
            while (bounceProgress < 1f)
            {
                bounceProgress += Time.unscaledDeltaTime * bounceRate;

                for (int i = 0; i < gridElements.Count; i++)
                {
                    gridElements[i].transform.localPosition = Vector3.Lerp(addingBouncePositions[i], finalPositionsForRepositionOperation[i], bounceProgress);
                }
                
                yield return null;
            }
            
            // Clearing the handle is what lets AddGridElement and RemoveGridElementWithIndex run
            // again.
            if (addElementCoroutine != null)
            {
                StopCoroutine(addElementCoroutine);
                addElementCoroutine = null;
            }
            
            elementAddDidEnd?.Invoke(element);
        }
        
        
        /// <summary>
        /// Waits removeElementTransitionDuration in unscaled time, then drops the element from the
        /// list and clears the handle. The GameObject and the other elements' positions are not
        /// touched here.
        /// </summary>
        private IEnumerator AnimateRemovingElementCoroutine(GameObject element)
        {
            
            float animationProgres = 0.0f;
            float animationRate = 1 / removeElementTransitionDuration;
            
            while (animationProgres < 1f)
            {
                // Uses unscaled time, like the add animation, so a zero timeScale does not stall
                // removal or keep the grid locked.
                animationProgres += Time.unscaledDeltaTime * animationRate;
                
                yield return null;
            }

            gridElements.Remove(element);
            
            if (removeElementCoroutine != null)
            {
                StopCoroutine(removeElementCoroutine);
                removeElementCoroutine = null;
            }
        }

        
        /// <summary>
        /// x is last.x + last.width/2 + spacing + new.width/2, or 0 for an empty row; y and z are
        /// kept. Example: last at 55 with width 100, spacing 10 and new width 100 gives 55 + 50 +
        /// 10 + 50 = 165.
        /// </summary>
        private Vector3 GetNewElementEndingPosition(GameObject element)
        {
            RectTransform newElementRectTransform = element.GetComponent<RectTransform>();
            float newElementEndingX = 0;
            
            GameObject endingGridElement = gridElements.Count > 0 ? gridElements[gridElements.Count - 1] : null;
            if (endingGridElement != null)
            {
                RectTransform endingGridElementRectTransform = endingGridElement.GetComponent<RectTransform>();
                float newElementGrowth = endingGridElementRectTransform.rect.width / 2 + gridElementsSpacing +
                                         newElementRectTransform.rect.width / 2;
                newElementEndingX = endingGridElementRectTransform.localPosition.x + newElementGrowth;
            }
            
            Vector3 newPointInGridLocalSpace = new Vector3(newElementEndingX , newElementRectTransform.localPosition.y, newElementRectTransform.localPosition.z);
            return newPointInGridLocalSpace;
        }
        
        private List<Vector3> GetInitialPositionsForReposition()
        {
            List<Vector3> dataForRepositionOperation = new List<Vector3>();
            foreach (GameObject gridElement in gridElements)
            {
                dataForRepositionOperation.Add(gridElement.transform.localPosition);
            }
            return dataForRepositionOperation;
        }
        
        /// <summary>
        /// Every current position moves left by the same amount, which works out to (last width +
        /// spacing) / 2. Example: widths 100, spacing 10 and x values -55, 55, 165 give a total of
        /// 320, a first fragment of 210, and a shift of 160 - 105 = 55. The result is -110, 0, 110.
        /// </summary>
        private List<Vector3> GetFinalPositionsForReposition()
        {
            float fullGridElementsWidth = 0;
            foreach (GameObject gridElement in gridElements)
            {
                RectTransform gridElementRectTransform = gridElement.GetComponent<RectTransform>();
                fullGridElementsWidth += gridElementRectTransform.rect.width + gridElementsSpacing;
            }            

            // Drops the spacing counted after the last element.
            if (gridElements.Count > 0)
            {
                fullGridElementsWidth -= gridElementsSpacing;
            }

            float halfOfLastItemWidth = 0;
            
            // A lone element already sits at x 0, so its shift stays 0.
            if (gridElements.Count > 1)
            {
                RectTransform lastItemTransform = gridElements[gridElements.Count - 1].GetComponent<RectTransform>();
                float firstFragment = fullGridElementsWidth - (lastItemTransform.rect.width + gridElementsSpacing);
                halfOfLastItemWidth = fullGridElementsWidth / 2.0f - firstFragment / 2.0f;
            }
            else
            {
                halfOfLastItemWidth = 0;
            }

            List<Vector3> finalPositionsAfterReposition = new List<Vector3>();
            for(int i = 0; i < gridElements.Count; i++)
            {
                GameObject gridElement = gridElements[i];
                RectTransform elementRectTransform = gridElement.GetComponent<RectTransform>();
                Vector3 newPoint = gridElement.transform.localPosition;
                newPoint.x -= halfOfLastItemWidth;

                finalPositionsAfterReposition.Add(newPoint);
            }
            
            return finalPositionsAfterReposition;
        }

        private List<Vector3> ShiftXComponent(List<Vector3> initialVectorList, float shift)
        {
            List<Vector3> result = new List<Vector3>();
            foreach (Vector3 initialVector in initialVectorList)
            {
                result.Add(new Vector3(initialVector.x + shift, initialVector.y, initialVector.z));
            }
            
            return result;
        }

        #endregion
    }
}
