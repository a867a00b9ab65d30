/*
 * Keeps a process-wide table of named boolean tutorial flags that triggers, steps and objectives
 * read and write by string. Awake replaces the table with one false entry per enum member.
 * SetEvent adds a missing name on its first write, so other names can join the enum-based ones.
 * Update recomputes the equipment flags each frame while a menu state and the tutorial are active.
 */
using UnityEngine;
using System.Collections.Generic;
using UI.UGUI;


public class TutorialEventsCtrl : MonoBehaviour
{
	/// <summary>
	/// Members are stored under their ToString() name, so renaming a member changes the key that
	/// transitions and objectives match; the numeric values are not used as keys.
	/// </summary>
	public enum TutorialGlobalEvents
	{
		GlobalEvent_NaN = 0,
		GlobalEvent_PlayerMoveInput = 100,
		GlobalEvent_PlayerFireInput = 200,
		GlobalEvent_PlayerIsDead = 300,
		GlobalEvent_Ability1_isCoolDown = 400,
		GlobalEvent_CPMiddleIsCaptured_T0 = 499,
		GlobalEvent_CPMiddleIsCaptured = 500,
		GlobalEvent_CPBottomIsCaptured = 501,
		GlobalEvent_CPTopIsCaptured = 502,
		GlobalEvent_CPMiddleIsLocked = 600,
		GlobalEvent_CPBottomIsLocked = 601,
		GlobalEvent_CPTopIsLocked = 602,
		GlobalEvent_BridgeCP_T0_M_Opened = 700,
		GlobalEvent_BridgeCP_T0_R_Opened = 701,
		GlobalEvent_BridgeCP_M_R_Opened = 702,
		GlobalEvent_MatchGamePanelActive = 800,
		GlobalEvent_Armory_NewGunCrafted = 900,
		GlobalEvent_Armory_SourceSelected = 901,
		GlobalEvent_EquipmentAllAbilitySelected = 1000,
		GlobalEvent_EquipmentAllTalentsSelected = 1100,
		GlobalEvent_EquipmentAllCommonSelected = 1200,
		GlobalEvent_EquipmentOneTowerSelected = 1201,
		GlobalEvent_EquipmentOneGeneralWeaponSelected = 1202,
		GlobalEvent_EquipmentTwoReinforcementSelected = 1203,
		GlobalEvent_Player2ndReloading = 1300,
		GlobalEvent_PlayerPickedSword = 1400,
		GlobalEvent_PlayerUsedAbility = 1500,
		GlobalEvent_FirstWaterloss = 1600,
		GlobalEvent_TutorialFinished = 1700,
		GlobalEvent_PlayerHasRageForAbility = 1800,
	}
	
	protected class EventStatus
	{
		public string eventName;
		public bool active;
		
		public EventStatus(string eventName, bool active)
		{
			this.eventName = eventName;
			this.active = active;
		}
	}
	
	/// <summary>
	/// Static list searched linearly; names stay unique because SetEvent adds an entry only when
	/// the lookup finds none.
	/// </summary>
	protected static List<EventStatus> events = new List<EventStatus>();
	
	public static void SetEvent(string eventName, bool active)
	{
		if (string.IsNullOrEmpty(eventName))
		{
			Debug.LogError(">Bad event name: " + eventName);
			return;
		}
		
		EventStatus status = GetEventStatus(eventName);
		
		if (status == null)
		{
			status = new EventStatus(eventName, active);
			events.Add(status);
			return;
		}
		
		status.active = active;
	}
	
	/// <summary>
	/// Returns false for a name never set, so CheckEventStatus("X", false) is false even though X
	/// was never true; a transition waiting for false needs the entry to exist.
	/// </summary>
	public static bool CheckEventStatus(string eventName, bool expectedStatus)
	{
		EventStatus status = GetEventStatus(eventName);
		
		if (status == null)
			return false;
		
		return status.active == expectedStatus;
	}
	
	protected static EventStatus GetEventStatus(string eventName)
	{
		foreach(EventStatus status in events)
		{
			if (status.eventName == eventName)
			{
				return status;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Discards any flags set before this runs, including ones written by other objects earlier in
	/// the same frame.
	/// </summary>
	private void Awake()
	{
		events = new List<EventStatus>();
		
		foreach(TutorialGlobalEvents e in System.Enum.GetValues(typeof(TutorialGlobalEvents)))
		{
			events.Add(new EventStatus(e.ToString(), false));
		}
	}
	
	public static void ResetAllToFalse()
	{
		foreach(EventStatus status in events)
		{
			status.active = false;
		}
	}
	
	private void Update()
	{
		UpdateGlobalEvents();
	}
	
	/// <summary>
	/// Skips unless a menu state is active, the tutorial is running and the slots controller
	/// exists; while skipped, the flags keep their last values.
	/// </summary>
	private void UpdateGlobalEvents()
	{
		if (!GameState.AnyMenuState() || !TutorialManager.TutorialIsActive || EquipmentSlotsController.instance == null)
			return;
		
		EquipmentSlotsController slots = EquipmentSlotsController.instance;
		
		SetEvent(TutorialGlobalEvents.GlobalEvent_EquipmentAllAbilitySelected.ToString(), slots.GetSelectedAbilities().Length >= slots.abilitySlots.Count);
		// True whenever this update runs, whatever the slots hold.
		SetEvent(TutorialGlobalEvents.GlobalEvent_EquipmentAllTalentsSelected.ToString(), true);
		// Counts reinforcements, towers and weapons together against the common slot count. For
		// example, 1+1+2 against 4 slots sets the flag true.
		SetEvent(TutorialGlobalEvents.GlobalEvent_EquipmentAllCommonSelected.ToString(), slots.GetSelectedReinforcement().Length + slots.GetSelectedTowers().Length + slots.GetSelectedWeapons().Length >= slots.commonSlots.Count);
		SetEvent(TutorialGlobalEvents.GlobalEvent_EquipmentOneTowerSelected.ToString(), slots.GetSelectedTowers().Length >= 1);
		SetEvent(TutorialGlobalEvents.GlobalEvent_EquipmentOneGeneralWeaponSelected.ToString(), slots.GeneralWeaponsCount() >= 1);
		SetEvent(TutorialGlobalEvents.GlobalEvent_EquipmentTwoReinforcementSelected.ToString(), slots.GetSelectedReinforcement().Length >= 1);
	}
}
