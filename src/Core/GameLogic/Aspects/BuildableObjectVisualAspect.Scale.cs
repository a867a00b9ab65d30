using UnityEngine;

namespace Core.GameLogic.Aspects
{
	public partial class BuildableObjectVisualAspect
	{
		/// <summary>
		/// The config's finish scale less its start scale, taken when the aspect starts.
		/// </summary>
		private Vector3 scaleDifference;
	}
}
