/*
 * Merges the objects of a mesh prefab into an existing character hierarchy.
 * InjectObjectToHierarchy instantiates the prefab and moves its transforms under the target,
 * descending into children whose names already exist there. It then rebinds each active
 * SkinnedMeshRenderer to the target's same-named joints and destroys the leftover instance root.
 * The renderers are gathered before anything moves and are returned to the caller. The Find
 * methods search a transform's descendants, not the transform itself, by exact name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Core.Visual
{
    public static class SkinnedMeshBuildHelper
    {
        public static Renderer[] InjectObjectToHierarchy(GameObject meshPrefab, Transform target)
        {
            GameObject mygo = null;

            // With a parent, the copy is spawned beside the target with identity local rotation;
            // otherwise it is spawned at the target's world pose. ChangeParent later restores
            // local values after re-parenting.
            if (target.parent)
            {
                mygo = GameObject.Instantiate(meshPrefab, target.parent, false);
                mygo.transform.localRotation = Quaternion.identity;
            }
            else
            {
                mygo = GameObject.Instantiate(meshPrefab, target.position, target.rotation);
            }


            Renderer[] myrens = mygo.GetComponentsInChildren<Renderer>(true);


            // Only active skinned renderers are found here, unlike the renderer list above, which
            // includes inactive ones. They are rebound after the bulk move, so bone lookups see
            // the merged hierarchy.
            SkinnedMeshRenderer[] mySkins = mygo.GetComponentsInChildren<SkinnedMeshRenderer>();

            // move objects into the character

            InjectAllToHierarchy(mygo.transform, target);

            if (mySkins != null)
            {
                foreach (SkinnedMeshRenderer oneSkin in mySkins)
                {
                    InjectSkinToHierarchy(oneSkin, target);
                }
            }


            // Detaches and destroys the instance root; anything still under it, such as nodes
            // whose names matched existing ones, is destroyed with it.
            mygo.transform.SetParent(null);
            GameObject.Destroy(mygo);
            return myrens;
        }


        private static void InjectSkinToHierarchy(SkinnedMeshRenderer skin, Transform target)
        {
            // move the rendering component into the target

            ChangeParent(skin.transform, target);

            // Build the list of joints for the character
            Transform[] newJoints = new Transform[skin.bones.Length];

            // Bones with no same-named joint under the target keep their own transform and are
            // collected here so they can be grafted onto the target.
            HashSet<Transform> missedTransforms = new HashSet<Transform>();

            for (int i = 0; i < skin.bones.Length; i++)
            {
                Transform foundJoint = FindDescendentTransform(target, skin.bones[i].name);
                if (foundJoint != null)
                {
                    newJoints[i] = foundJoint;
                }
                else
                {
                    missedTransforms.Add(skin.bones[i]);
                    newJoints[i] = skin.bones[i];
                }
            }


            foreach (Transform t in missedTransforms)
            {
                // Only the topmost missing bone of a chain is moved, and its missing descendants
                // follow it. For example, if Tail1 and its child Tail2 are both missing, Tail1
                // goes under the target's node named like its old parent, or else under the target
                // itself, and Tail2 stays under Tail1. Assigning parent keeps the world pose,
                // unlike ChangeParent.
                if (missedTransforms.Contains(t.parent)) continue;

                Transform parentTransform = FindDescendentTransform(target, t.parent.name);

                if (parentTransform)
                {
                    t.parent = parentTransform;
                }
                else
                {
                    t.parent = target;
                }
            }

            // Null when no descendant of the target has the old root bone's name.
            Transform newRootBone = FindDescendentTransform(target, skin.rootBone.name);

            skin.bones = newJoints;
            skin.rootBone = newRootBone;
        }

        private static void InjectAllToHierarchy(Transform baseTransform, Transform target)
        {
            ChangeParent(baseTransform, target);

            // Snapshots the children first, because moving them changes the child list being
            // iterated.
            foreach (var t in baseTransform.Cast<Transform>().ToList())
            {
                CascadeInjectHierarchy((Transform) t, target);
            }
        }


        /// <summary>
        /// A node whose name matches an existing child of target has its own children merged into
        /// that child, one level down; a node with no match is moved whole under target.
        /// </summary>
        static void CascadeInjectHierarchy(Transform forCopy, Transform target)
        {
            if (forCopy.parent == null || target == null)
                return;

            foreach (Transform t in target)
            {
                if (t.name == forCopy.name)
                {
                    foreach (var t1 in forCopy.Cast<Transform>().ToList())
                    {
                        CascadeInjectHierarchy((Transform) t1, t);
                    }

                    return;
                }
            }

            ChangeParent(forCopy, target);
        }

        static void ChangeParent(Transform who, Transform newParent)
        {
            if (who == null || newParent == null)
                return;

            // Local position, scale and rotation are saved and restored, so the node keeps its
            // offsets relative to the new parent instead of its world pose.
            Vector3 myPos = who.localPosition;
            Vector3 myScale = who.localScale;
            Quaternion myRot = who.localRotation;

            who.parent = newParent;

            who.localPosition = myPos;
            who.localScale = myScale;
            who.localRotation = myRot;
        }

        /// <summary>
        /// Pre-order depth-first search: a non-matching child's subtree is searched before the next
        /// sibling, and the first match wins; returns null when there is none.
        /// </summary>
        public static Transform FindDescendentTransform(Transform searchTransform, string descendantName, bool useInactive = true)
        {
            Transform resultTransform = null;

            int count = searchTransform.childCount;

            for (int i = 0; i < count; i++)
            {
                Transform childTransform = searchTransform.GetChild(i);

                // When useInactive is false, a child whose own active flag is off is skipped
                // together with its subtree.
                if (!useInactive && !childTransform.gameObject.activeSelf)
                    continue;

                if (childTransform.name != descendantName && childTransform.childCount > 0)
                {
                    var result = FindDescendentTransform(childTransform, descendantName);
                    if (!result)
                        continue;

                    resultTransform = result;
                    break;
                }

                if (childTransform.name != descendantName && childTransform.childCount == 0)
                {
                    continue;
                }

                resultTransform = childTransform;
                break;
            }

            return resultTransform;
        }

        /// <summary>
        /// Collects every match at any depth, including matches nested inside other matches.
        /// </summary>
        public static HashSet<Transform> FindDescendentTransforms(Transform searchTransform, string descendantName, bool useInactive = true)
        {
            HashSet<Transform> result = new HashSet<Transform>();

            FindDescendentTransformsImpl(searchTransform, descendantName, useInactive, result);

            return result;
        }

        private static void FindDescendentTransformsImpl(Transform searchTransform, string descendantName, bool useInactive, HashSet<Transform> result)
        {
            int count = searchTransform.childCount;

            for (int i = 0; i < count; i++)
            {
                Transform childTransform = searchTransform.GetChild(i);

                if (!useInactive && !childTransform.gameObject.activeSelf)
                    continue;

                if (childTransform.name == descendantName)
                    result.Add(childTransform);

                if (childTransform.childCount > 0)
                    FindDescendentTransformsImpl(childTransform, descendantName, useInactive, result);
            }
        }
    }
}
