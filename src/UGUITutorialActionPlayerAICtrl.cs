/*
 * Declares inspector data for a tutorial action that manages AI-controlled players, with tokens
 * identifying AI units. The lists describe units to create, destroy or disable, guns to add,
 * option changes, and movement or effect commands, each entry naming its target by token.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ClientSideTutorials.Scripts.Tutorial.Actions;
using Models;






public class UGUITutorialActionPlayerAICtrl : TutorialAction
{
    [System.Serializable]
    public struct CreateAIAction
    {
        public string token;
        public string name;
        public int team;
        /// <summary>
        /// A Transform reference, so the location comes from a scene object rather than stored
        /// coordinates.
        /// </summary>
        public Transform position;
        public bool manualMode;
        public string[] clothes;		
    }
	
	[System.Serializable]
	public struct AddGunAction
	{
		public string aiToken;
		public GunItemData gun;
		public bool select;
	}

    [System.Serializable]
    public struct SetOptionAction
    {
        public string aiToken;
        public bool autofiring;
        public bool canCast;
        public bool canBuildTowers;
        public bool immortal;
        public bool setDamageModifer;
        public float damageModifer;
        public bool moveOnNet;
        public string netName;
        public bool resetMovingOnNet;
		public bool setManualMode;
		public bool manualMode;
		public bool lookToPlayer;
		public bool enableRageBar;
		public bool disableRageBar;
		public bool enableHealthBar;
		public bool disableHealthBar;
		
		public bool setAbilities;
		public string[] abilities;
    }
	
	[System.Serializable]
    public struct ControllAction
    {
        public string aiToken;
		
		public bool enableFiring;
		
		public bool moveToPos;
		public bool teleportToPos;
        public Transform pos;
		
		public bool holdCurrentPosition;
		public bool clearAllFx;
		public bool addFx;
		public GameObject fxPrefab;
    }
	
	/// <summary>
	/// Static, so all instances of this action, across steps, share one table.
	/// </summary>
	protected static Hashtable units = new Hashtable();
	
	public List<string> destroyAITokens = new List<string>();
    public List<string> disableAITokens = new List<string>();	
	public List<CreateAIAction> crateActions = new List<CreateAIAction>();
	public List<AddGunAction> addGuns = new List<AddGunAction>();
    /// <summary>
    /// A list of structs: indexing returns a copy, so changing a field of options[i] means
    /// assigning the element back.
    /// </summary>
    public List<SetOptionAction> options = new List<SetOptionAction>();
	public List<ControllAction> controlls = new List<ControllAction>();
	
	/// <summary>
	/// Shared by all instances; starts at 900.
	/// </summary>
	protected static int idCounter = 900;
	
	public override void StartAction ()
	{
		Debug.LogError( "REMOVED" );
	}	
		
	public UGUITutorialActionPlayerAICtrl()
	{
		
	}
}
