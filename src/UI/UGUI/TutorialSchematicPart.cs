/*
 * Forwards this part's UI callbacks to the nearest TutorialSchematicCtrl among its parents.
 */
using UnityEngine;

namespace UI.UGUI
{
	public class TutorialSchematicPart : MonoBehaviour 
	{

		public void OnPlayed()
		{
			GetComponentInParent<TutorialSchematicCtrl>().OnPlayed(gameObject);
		}

		public void EnableExitButton()
		{
			GetComponentInParent<TutorialSchematicCtrl>().ShowFinishButton();
		}	
	}


}//End of namespace
