using System;
using UnityEngine;

namespace Core.GameLogic.Aspects.ControlAspects
{
	public partial class JoysticReference
	{
		/// <summary>
		/// Gets the joystick's direction turned into the ground plane of the screen.
		/// </summary>
		protected Action<Vector3> OnMoveCallBack;
	}
}
