/*
 * Holds the inspector-set wave-control settings for a tutorial action. Each nested type names a
 * wave behaviour by string and carries the option for its operation: spawn, suspend, kill,
 * deactivate or set health. The arrays list the entries of each kind.
 */
using UnityEngine;
using Core.GameLogic.Aspects;
using ClientSideTutorials.Scripts.Tutorial.Actions;


public class TutorialAction_WaveCtrl : TutorialAction
{
	[System.Serializable]
	public class SpawnWaveAction
	{
		public string waveBechaviourName;
	}
	
	[System.Serializable]
	public class SuspendEnemiesAction
	{
		public string waveBechaviourName;
		public bool suspend;
	}
	
	[System.Serializable]
	public class KillAllWaveAction
	{
		public string waveBechaviourName;
	}
	
	/// <summary>
	/// A struct, unlike the three class entries above, so reading an element of its array gives a
	/// copy.
	/// </summary>
	[System.Serializable]
	public struct DeactivateBehaviorAction
	{
		public string waveBechaviourName;
		public bool suspendExistingEnemies;
		public bool killExistingEnemies;
	}
	
	[System.Serializable]
	public struct SetEnemiesHealth
	{
		public string waveBechaviourName;
		public float health;
	}
	
	public bool deactivateAllBechaviours;
	public string[] activateBechaviuors;
	public SpawnWaveAction[] spawnWave;
	public SuspendEnemiesAction[] suspendWaves;
	public KillAllWaveAction[] killWaves;
	public SetEnemiesHealth[] setHealth;
	public DeactivateBehaviorAction[] deactivateBehaviors;
	
	public override void StartAction ()
	{
		Debug.LogError( "REMOVED" );
	}
}
