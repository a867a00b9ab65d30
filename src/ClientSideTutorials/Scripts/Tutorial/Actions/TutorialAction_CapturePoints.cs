/*
 * Tutorial step that lists per-capture-point settings in the points array. Each CPAction entry is
 * picked by CPUniqueName and has lock and unlock flags. Each of its set* flags is paired with the
 * value it applies: capture percent with the team index, player speed, max speed and the
 * enable-all-behaviors switch. A flag for killing spawned units completes each entry.
 */
using System;
using UnityEngine;
using Object = System.Object;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialAction_CapturePoints : TutorialAction
    {
        [Serializable]
        public class CPAction : Object
        {
            public string CPUniqueName;
            public bool unlock;
            public bool lockIt;
            public bool setPercent = false;
            /// <summary>
            /// Only meaningful when setPercent is true; whoCaptureThisPercent says which side owns
            /// that percent.
            /// </summary>
            public float percent = 0;
            public int whoCaptureThisPercent = 0;
            public bool setPlayerCapturingSpeed = false;
            public float playerCapturingSpeed = 0;
            public bool setMaxCapturingSpeed = false;
            public float maxCapturingSpeed = 0;
            public bool setEnableAllBehaviors = false;
            public bool enableAllBehaviors = false;
            public bool killAllSpawnedUnits = false;
        }

        public CPAction[] points;

        public override void StartAction()
        {
        }
    }
}
