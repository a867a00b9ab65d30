/*
 * Shared implementation for IVisualTransform nodes, which form a tree in which each node has a
 * fader and a set of child nodes. Each node keeps a name-to-Transform index of its plain
 * descendants; the index stops at nested IVisualTransform components, which are registered as
 * children instead. AddChild attaches a child either to a named node, looking in this node's index
 * and then in its child nodes, or to an explicit Transform. SetParent keeps the Unity parent, the
 * child sets and the fader links in step. FX attach types map to node names, with fallbacks to
 * broader nodes.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Core.Visual.Particles;
using UnityEngine;

namespace Core.Visual
{
	public static class VisualTransformHelper
	{
		/// <summary>
		/// Clears and refills the index; a null reference is replaced with a new dictionary.
		/// </summary>
		public static void BuildDictionary(this IVisualTransform visualTransform, ref Dictionary<string, Transform> nodesDictionary)
		{
			if (nodesDictionary == null)
			{
				nodesDictionary = new Dictionary<string, Transform>();
			}
			
			nodesDictionary.Clear();
			visualTransform.ExpandDictionary(ref nodesDictionary);
		}
		
		public static void ExpandDictionary(this IVisualTransform visualTransform, ref Dictionary<string, Transform> nodesDictionary)
		{
			if (nodesDictionary == null)
			{
				nodesDictionary = new Dictionary<string, Transform>();
			}

			// The node's own transform is indexed under its name; later duplicates overwrite
			// earlier ones.
			nodesDictionary[visualTransform.transform.name] = visualTransform.transform;

			foreach (Transform tr in visualTransform.transform)
			{
				var subPart = tr.GetComponent<IVisualTransform>();
				if (subPart != null)
				{
					// A nested visual node not yet registered is attached at its current Unity
					// parent. Its local pose is saved and restored, because attaching zeroes
					// position and rotation and sets scale to one.
					bool maked = visualTransform.CildTransforms.Contains(subPart);
					
					if (!maked)
					{
						var currentLocalPosition = subPart.transform.localPosition;
						var currentLocalRotation = subPart.transform.localRotation;
						var currentLocalScale = subPart.transform.localScale;

						visualTransform.AddChild(subPart, subPart.transform.parent);
						
						subPart.transform.localPosition = currentLocalPosition;
						subPart.transform.localRotation = currentLocalRotation;
						subPart.transform.localScale = currentLocalScale;
					}
				}
				else
				{
					nodesDictionary[tr.name] = tr;
					BuildDictionaryImpl(tr, ref nodesDictionary);
				}
			}
		}

		private static void BuildDictionaryImpl(Transform transform, ref Dictionary<string, Transform> nodesDictionary)
		{
			foreach (Transform tr in transform)
			{
				// Nested visual nodes and their subtrees belong to their own index.
				if(tr.GetComponent<IVisualTransform>() != null)
					continue;
				
				nodesDictionary[tr.name] = tr;
				BuildDictionaryImpl(tr, ref nodesDictionary);
			}
		}
		
		/// <summary>
		/// Lookup order: empty name means root, if allowed; then this node's index; then each child
		/// node, with root fallback disabled so only a real name match counts; then this node's
		/// root. For example, if node A lacks "Hand" but its child node B has it, the child ends up
		/// under B's Hand transform.
		/// </summary>
		public static bool AddChild(this IVisualTransform startNode, IVisualTransform child, string nodeName, bool canAddTooRoot, ref Dictionary<string, Transform> nodesDictionary)
		{
			if (string.IsNullOrEmpty(nodeName))
			{
				if (canAddTooRoot)
				{
					child.Parent = startNode;
					return true;
				}
				
				return false;
			}
			
			if (nodesDictionary.ContainsKey(nodeName))
			{
				child.Parent = startNode;
				child.transform.SetParent(nodesDictionary[nodeName]);
				
				child.transform.localPosition = Vector3.zero;
				child.transform.localRotation = Quaternion.identity;
				child.transform.localScale = Vector3.one;
				
				return true;
			}

			foreach (IVisualTransform subNode in startNode.CildTransforms)
			{
				if (subNode.AddChild(child, nodeName, false))
				{
					return true;
				}
			}

			if (canAddTooRoot)
			{
				child.Parent = startNode;
				return true;
			}

			return false;
		}

		/// <summary>
		/// A null target fails without changing anything.
		/// </summary>
		public static bool AddChild(this IVisualTransform startNode, IVisualTransform child, Transform targetTransform, ref Dictionary<string, Transform> nodesDictionary)
		{
			if (targetTransform == null)
			{
				return false;
			}

			child.Parent = startNode;
			child.transform.SetParent(targetTransform);
				
			child.transform.localPosition = Vector3.zero;
			child.transform.localRotation = Quaternion.identity;
			child.transform.localScale = Vector3.one;
			return true;
		}

		/// <summary>
		/// Setting the same parent does nothing. Detaching unparents in Unity, keeping the world
		/// pose, and unlinks the child set and fader. Attaching zeroes the local pose and links
		/// both.
		/// </summary>
		public static void SetParent(this IVisualTransform child, IVisualTransform parentNode, ref IVisualTransform currentParent)
		{
			if (parentNode == currentParent)
				return;
				
			if (currentParent != null)
			{
				child.transform.SetParent(null);
				currentParent.CildTransforms.Remove(child);
				currentParent.Fader.RemoveFaderElement(child.Fader);
				currentParent = null;
			}

			if (parentNode != null)
			{
				child.transform.SetParent(parentNode.transform);
				
				child.transform.localPosition = Vector3.zero;
				child.transform.localRotation = Quaternion.identity;
				child.transform.localScale = Vector3.one;

				parentNode.CildTransforms.Add(child);
                currentParent = parentNode;
                parentNode.Fader.AddFaderElement(child.Fader);
			}
		}
		
		public static bool AddChild(this IVisualTransform startNode, IVisualTransform child, ParticleConfig particleConfig)
		{
			return AddChild(startNode, child, particleConfig.GetParticleOptions().TransformType);
		}

		public static bool AddChild(this IVisualTransform startNode, IVisualTransform child,
			FxTransformType nodeType)
		{
			if (nodeType == FxTransformType.None)
			{
				return startNode.AddChild(child, null, true);
			}
			
			// Tries each mapped node name in order, with no root fallback yet.
			foreach (var name in FxTransformExtensions.GetNodeName(nodeType))
			{
				if (startNode.AddChild(child, name, false))
				{
					return true;
				}
			}
			
			// Fallbacks: BodyBone retries as Body, and HeadBone and OverHead retry as Head. The
			// broader types, and unknown ones after logging, end at the root.
			switch (nodeType)
			{
				case FxTransformType.BodyBone:
					return AddChild(startNode, child, FxTransformType.Body);

				case FxTransformType.HeadBone:
					return AddChild(startNode, child, FxTransformType.Head);

				case FxTransformType.OverHead:
					return AddChild(startNode, child, FxTransformType.Head);
                    
				case FxTransformType.Body:
				case FxTransformType.Gun:
				case FxTransformType.Head:
				case FxTransformType.LeftHandBone:
				case FxTransformType.RightHandBone:
					break;
					
				default:
					Debug.LogError("Unnown FxTransformType type! " + nodeType);
					break;
			}

			return startNode.AddChild(child, null, true);
		}

		public static void AutoBuildVisualTransformsHierarchy(this IVisualTransform startNode, bool safely = true)
		{
			// Inactive objects are included, and the start node's own component is skipped below.
			var childs = startNode.transform.GetComponentsInChildren<IVisualTransform>(true);
			
			if(childs == null || childs.Length == 0)
				return;
			
			foreach (var child in childs)
			{
				if(child == startNode)
					continue;
				
				if (safely)
				{
					// Safe mode leaves already-parented nodes alone.
					if (child.Parent != null)
						continue;
				}

				// The nearest visual node at or above the Unity parent becomes the parent, and the
				// child is attached at its current Transform with its local pose zeroed.
				var parent = child.transform.parent.GetComponentInParent<IVisualTransform>();
				if (parent != null)
				{
					parent.AddChild(child, child.transform.parent);
				}
				else
				{
					startNode.AddChild(child, child.transform.parent);
				}
			}
		}
	}
}
