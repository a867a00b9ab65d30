using UnityEngine;

namespace Core.Visual
{
	/// <summary>
	/// A renderer's component that sets its own colour shift instead of the team one.
	/// </summary>
	public interface IManualColorShift
	{
		/// <summary>
		/// (hue angle, saturation, value), as ColorShift.ChangeMaterial takes them.
		/// </summary>
		Vector3 GetColorShift { get; }
	}
}
