using System.Collections.Generic;
using Core.FogOfWar.Faders;
using Core.GameLogic.Behaviours;
using UnityEngine;

namespace Core.Visual
{
	/// <summary>
	/// A node of the visual hierarchy: it has a visual parent, visual children and a fader that the
	/// children's faders depend on (see VisualTransformHelper).
	/// </summary>
	public interface IVisualTransform : IHasTransform
	{
		IVisualTransform Parent { get; set; }

		HashSet<IVisualTransform> CildTransforms { get; }

		IFaderElement Fader { get; }

		/// <summary>
		/// Attaches the child under the node with that name (searched here and in the children),
		/// or to the root when there is none and canAddTooRoot is set.
		/// </summary>
		bool AddChild(IVisualTransform child, string nodeName = null, bool canAddTooRoot = true);

		bool AddChild(IVisualTransform child, Transform targetTransform);
	}
}
