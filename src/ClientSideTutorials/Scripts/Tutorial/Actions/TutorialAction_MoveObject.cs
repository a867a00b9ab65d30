/*
 * Teleports objects to set positions in a tutorial step. Each move takes its destination from a
 * Transform when one is assigned, or else from a fixed position, and its object from a direct
 * reference, or else from a search by name. Moves run in list order, and each one is wrapped so a
 * failure is logged and the remaining moves still run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public partial class TutorialAction_MoveObject : TutorialAction
    {
        /// <summary>
        /// Starts objectsForMove as an empty list, so StartAction can iterate it even when nothing
        /// was assigned.
        /// </summary>
        public TutorialAction_MoveObject()
        {
            objectsForMove = new List<MoveAction>();
        }

        public override void StartAction()
        {
            foreach (var move in objectsForMove)
            {
                try
                {
                    // The Transform's position is read when the step runs, so a moving target
                    // gives its current position, not its position when the step was set up.
                    var pos = move.moveTo != null ? move.moveTo.position : move.moveToPos;
                    var obj = move.obj != null ? move.obj : FindObject(move.objName);

                    // A null obj from a failed lookup makes this line throw; the catch below logs
                    // it and the loop continues.
                    obj.transform.position = pos;
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }

        /// <summary>
        /// GameObject.Find only sees active objects; a miss is logged here and null is returned to
        /// the caller.
        /// </summary>
        private GameObject FindObject(string objName)
        {
            var result = GameObject.Find(objName);

            if (result == null)
                Debug.LogError("can't find Object for move: " + objName);

            return result;
        }
    }
}
