/*
 * A plain MonoBehaviour implementation of IVisualTransform that hands all parenting and child
 * attachment to VisualTransformHelper. On Awake it registers its renderers with its own fog-of-war
 * fader. It then indexes its plain descendant nodes by name so that AddChild can attach children
 * to a named node.
 */
using System.Collections.Generic;
using Core.FogOfWar.Faders;
using Core.GameLogic.Behaviours;
using UnityEngine;

namespace Core.Visual
{
	public class SimpleVisualTransform : MonoBehaviour, IVisualTransform
	{
		#region Fader
		public IFaderElement Fader { get;  } = new FogOfWarFader();
		#endregion

		public IVisualTransform Parent
		{
			get { return parent; }
			set
			{
				VisualTransformHelper.SetParent(this, value, ref parent);
			}
		}

		private IVisualTransform parent;
		/// <summary>
		/// Maps node name to Transform and is filled in Awake; when names repeat, the last node
		/// visited wins.
		/// </summary>
		private Dictionary<string, Transform> nodesDictionary = new Dictionary<string, Transform>();
		
		public HashSet<IVisualTransform> CildTransforms { get;  } = new HashSet<IVisualTransform>();

		
		public bool AddChild(IVisualTransform child, string nodeName = null, bool canAddTooRoot = true)
		{
			return VisualTransformHelper.AddChild(this, child, nodeName, canAddTooRoot, ref nodesDictionary);
		}
		
		public bool AddChild(IVisualTransform child, Transform targetTransform)
		{
			return VisualTransformHelper.AddChild(this, child, targetTransform, ref nodesDictionary);
		}
		
		protected void Awake()
		{
			Fader.AddRenderers(transform);
			VisualTransformHelper.BuildDictionary(this, ref nodesDictionary);
		}
	}
}
