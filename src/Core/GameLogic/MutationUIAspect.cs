/*
 * Aspect that shows the mutation UI while its owner belongs to the user and hides it otherwise. It
 * subscribes once all aspects have started, applies the current state at once, and hides and
 * unsubscribes on Release. isShpwed makes it change the static MutationUI.Showed flag only on real
 * transitions.
 */
using Assets.Scripts.UI.Mutation;
using Core.GameLogic.Aspects;

namespace Core.GameLogic
{
	public class MutationUIAspect : BaseAspect, IMutationUIAspect
	{
		bool isShpwed;
		
		public override void AllAspectsStarted()
		{
			Owner.OnChangeBelongToUser += OnChangeBelongToUser;
			OnChangeBelongToUser(Owner.BelongsToUser);
		}

		public override void Release()
		{
			Owner.OnChangeBelongToUser -= OnChangeBelongToUser;
			Hide();
		}

		void OnChangeBelongToUser(bool newBelong)
		{
			if (newBelong)
			{
				Show();
			}
			else
			{
				Hide();
			}
		}

		private void Show()
		{
			if(isShpwed == false)
			{
				isShpwed = true;
				MutationUI.Showed = true;
			}
		}

		private void Hide()
		{
			if(isShpwed)
			{
				isShpwed = false;
				MutationUI.Showed = false;
			}
		}
	}
}
