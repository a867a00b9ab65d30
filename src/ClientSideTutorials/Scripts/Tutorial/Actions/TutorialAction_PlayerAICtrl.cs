/*
 * Tutorial step that holds the configuration for AI-controlled players. Nested structs describe
 * creating an AI with a token, name, team and spawn point, giving it guns, setting options such as
 * firing, casting, immortality, damage modifier, net movement, health and rage bars and abilities,
 * and issuing movement and effect commands. Every struct except GunRotation refers to an AI by
 * token. A static Hashtable and id counter are shared by every instance, and the action lists
 * default to empty.
 */
using System.Collections;
using System.Collections.Generic;
using Core;
using Models;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
    public class TutorialAction_PlayerAICtrl : TutorialAction
    {
        [System.Serializable]
        public struct GunRotation
        {
            public int gunId;
            public Vector3 rotation;
        }

        [System.Serializable]
        public struct AddGunAction
        {
            /// <summary>
            /// Token of the AI that receives the gun; select marks the gun to be selected.
            /// </summary>
            public string aiToken;
            public InGameGunModel gun;
            public bool select;
        }

        [System.Serializable]
        public struct ControllAction
        {
            public string aiToken;
            public bool enableFiring;
            public bool moveToPos;
            /// <summary>
            /// teleportToPos and moveToPos both use the pos Transform below as their target.
            /// </summary>
            public bool teleportToPos;
            public Transform pos;
            public bool holdCurrentPosition;
            public bool clearAllFx;
            public bool addFx;
            public GameObject fxPrefab;
        }

        [System.Serializable]
        public struct CreateAIAction
        {
            public string token;
            public string name;
            public int team;
            public Transform position;
            public bool manualMode;
        }

        [System.Serializable]
        public struct SetOptionAction
        {
            public string aiToken;
            public bool autofiring;
            public bool canCast;
            public bool canBuildTowers;
            public bool immortal;
            /// <summary>
            /// Paired with damageModifer, which only applies when this flag is set.
            /// </summary>
            public bool setDamageModifer;
            public float damageModifer;
            public bool moveOnNet;
            public string netName;
            public bool resetMovingOnNet;
            /// <summary>
            /// Paired with manualMode; the value only applies when this flag is set.
            /// </summary>
            public bool setManualMode;
            public bool manualMode;
            public bool lookToPlayer;
            public bool enableRageBar;
            public bool disableRageBar;
            public bool enableHealthBar;
            public bool disableHealthBar;


            /// <summary>
            /// abilities is only meant to apply when setAbilities is set.
            /// </summary>
            public bool setAbilities;
            public string[] abilities;
        }

        public override void StartAction()
        {
            Core.Debug.LogError("REMOVED");
        }

        /// <summary>
        /// Static and protected, so the table is shared by all instances and subclasses across
        /// tutorial steps.
        /// </summary>
        protected static Hashtable units = new Hashtable();
        /// <summary>
        /// Starts at 900 and is shared the same way as units.
        /// </summary>
        protected static int idCounter = 900;

        public List<string> destroyAITokens = new List<string>();

        public List<string> disableAITokens = new List<string>();

        /// <summary>
        /// Each entry carries the token that the other action lists use to refer to the created AI.
        /// </summary>
        public List<CreateAIAction> crateActions = new List<CreateAIAction>();

        public List<AddGunAction> addGuns = new List<AddGunAction>();

        public List<SetOptionAction> options = new List<SetOptionAction>();

        public List<ControllAction> controlls = new List<ControllAction>();
    }
}
