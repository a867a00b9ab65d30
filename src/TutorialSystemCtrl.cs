/*
 * Drives the active tutorial step. Each Update polls the current step's transitions and, on a
 * match, stops it, switches to the target and starts that. Polling pauses while no step is set,
 * outside menu states, when the tutorial is inactive, or with no network reachability.
 */
using UnityEngine;
using UI.UGUI;
using Core;
using System.Collections.Generic;
using ClientSideTutorials.Scripts.Tutorial.Actions;






public class TutorialSystemCtrl : MonoBehaviour
{
    public static TutorialSystemCtrl Instance { get; private set; }
	
	public TutorialStep currentStep;
	
	
	public static bool playerUnlimitRage = false;
	

	
	public int resetBottomCPPointsCount;
	public int resetMiddleCPPointsCount;
	public int resetTopCPPointsCount;
		
	public TutorialStep resetBottomCapturePointStep;
	public TutorialStep resetMiddleCapturePointStep;
	public TutorialStep resetTopCapturePointStep;
	
	public TutorialStep abilitiesAndWeaponsTutorialStartStep;
	public TutorialStep towersAndReinforcementsTutorialStartStep;
	public TutorialStep characterUpgradeTutorialStartStep;
	
	private TutorialStep _savedInitStep;
	
	private void Awake()
	{
		TutorialAction_UIElements.uiElements = new List<GameObject>();
		TutorialAction_GameObjects.savedObjects = new List<GameObject>();
		
		// The inspector's starting step is kept for Reset and then cleared, so Start starts
		// nothing and Update stays idle until Reset or a Configure method sets a step.
		_savedInitStep = currentStep;
		currentStep = null;
		
		Instance = this;
	}

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

	public void Reset()
	{
		// Assigns the step without calling StartStep, as the next two methods also do, so that
		// step's start actions do not run when it becomes current.
		currentStep = _savedInitStep;
	}	
	
	
	public void ConfigureForTowersAndReinforcementsTutorial()
	{
		currentStep = towersAndReinforcementsTutorialStartStep;	
	}
	
	
	public void ConfigureForCharacterUpgradeTutorial()
	{
		currentStep = characterUpgradeTutorialStartStep;
	}
	
	public void ConfigureForAbilitiesAndWeaponsTutorial()
	{
		currentStep = abilitiesAndWeaponsTutorialStartStep;
		currentStep.StartStep();
	}
	
	private void Start()
	{		
		if (currentStep != null)
		currentStep.StartStep();
	}
	
	private void Update()
	{
		if (currentStep == null)
			return;

		if (!GameState.AnyMenuState() || !TutorialManager.TutorialIsActive)
			return;

		if(ReachabilityManager.GetNetworkReachability() == NetworkReachability.NotReachable)
			return;
		
		TutorialStep newStep = currentStep.UpdateTransitions();
		
		if (newStep != null)
		{
			currentStep.StopStep();
			currentStep = newStep;
			currentStep.StartStep();
		}
	}
	
	
}
