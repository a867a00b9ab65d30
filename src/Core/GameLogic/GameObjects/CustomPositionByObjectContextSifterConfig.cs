using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
	/// <summary>
	/// сифтер, который достает из контекста объекта вектор3
	/// </summary>
	[SerializeConfigInfo("сифтер, который достает из контекста объекта вектор3")]
	public class CustomPositionByObjectContextSifterConfig : ContextSiftterVector3Config
	{
		/// <summary>
		/// Always returns Vector3.zero.
		/// </summary>
		public override Vector3 Evaluate(ProcessContext context)
		{
			return Vector3.zero;
		}
	}
}
