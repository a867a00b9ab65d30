/*
 * Base behaviour for minimap markers. Initialize activates the object; if it is active in the
 * hierarchy, it also hides the content and turns off updates until the end of the current frame.
 * Visibility goes through SetActiveContent, which sets the content object, the canvas group alpha
 * and interactivity together, and forces content on when fog of war is off.
 */
using JetBrains.Annotations;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.UI.MiniMap.Indicators
{
	public class UIMiniMapIndicator : MonoBehaviour
	{
		[SerializeField, UsedImplicitly] private bool useFogOfWar = true;
		[SerializeField, UsedImplicitly] protected GameObject content;
		[SerializeField, UsedImplicitly] protected CanvasGroup contentCanvas;
		[SerializeField, UsedImplicitly] private GameObject reminderPrefab;

		protected bool isDestroyed = false;

		public bool isMoveImmediately;


		public void Initialize()
		{
			InternalInitialize();

			if (gameObject.activeInHierarchy)
			{
				StartCoroutine(WaitEndOfFrame());
			}
		}

		protected void SetActiveContent(bool status)
		{
			if (!useFogOfWar)
			{
				status = true;
			}

			var prev = content.activeSelf;
			content.SetActive(status);

			// Restarts the Idle animation from its first frame only on a hidden-to-shown change,
			// so repeated show calls don't reset it.
			if (status && !prev)
			{
				var animator = content.GetComponent<Animator>();
				if (animator != null)
				{
					animator.Play("Idle", -1, 0f);
				}
			}

			contentCanvas.alpha = status ? 1 : 0;
			contentCanvas.interactable = status;
		}

		protected bool GetActiveContent()
		{
			// Visibility is read from the alpha, which SetActiveContent keeps at exactly 0 or 1.
			return contentCanvas.alpha > 0;
		}

		protected virtual void InternalInitialize()
		{
			if (isDestroyed)
			{
				return;
			}
			gameObject.SetActive(true);
		}

		protected void Start()
		{
			if (reminderPrefab != null && content != null)
			{
				Instantiate(reminderPrefab, content.transform, false);
			}
		}

		protected virtual void Update()
		{
		}

		protected bool IsVisibleInFogOfWar()
		{
			Debug.LogError("REMOVED");
			return !useFogOfWar;
		}

		private void OnDestroy()
		{
			this.isDestroyed = true;
		}

		private IEnumerator WaitEndOfFrame()
		{
			// Updates resume after this frame, but the content stays hidden until something shows
			// it again.
			enabled = false;
			SetActiveContent(false);
			yield return new WaitForEndOfFrame();
			enabled = true;
		}

		public void SetBattleTypeActiveState(bool state)
		{
			if(!useFogOfWar)
			{
				state = true;
			}
			
			// With fog of war off the state is forced true, so the marker always updates, moves
			// immediately and shows.
			enabled = state;
			isMoveImmediately = state;
			SetActiveContent(state);
		}

		public virtual void SetTeamColorType(IndicatorTeamColorType teamColorType) { }
	}
}
