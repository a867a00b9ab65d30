/*
 * Holds the inspector-set water-point settings for a tutorial action. Paired flags and values set
 * or add points for the local player and for the enemy team, and a flag sets a remaining-ticks
 * count. It also keeps a list of save/load entries keyed by string id and a static store of saved
 * point pairs.
 */
using UnityEngine;

using System.Collections.Generic;
using Core.GameLogic.Aspects;
using ClientSideTutorials.Scripts.Tutorial.Actions;








public class TutorialAction_Waterloss : TutorialAction
{
	/// <summary>
	/// Static, so every instance of this action shares one store, and it outlives any single action
	/// object.
	/// </summary>
	private static Dictionary<string, WaterlossState> waterlossStates = new Dictionary<string, WaterlossState>();
	private class WaterlossState
	{
		public int localPlayerWaterPoints;
		public int enemyWaterPoints;
	}

    /// <summary>
    /// Save and load are separate flags, so one entry can set both.
    /// </summary>
    [System.Serializable]
    public struct WaterlossStateAction
    {
        public string waterlossStateId;
        public bool saveWaterlossState;
        public bool loadWaterlossState;
    }
	
	public bool enableWaterloss;	
	public bool forceSetPointsToPlayer;	
	public int playerPoints;
	public bool forceSetPointsToEnemy;
	public int enemyPoints;
	public bool forceAddPointsToPlayer;
	public int addPlayerPoints;
	public bool forceAddPointsToEnemy;
	public int addEnemyPoints;
	public bool finishGameInNextTicksCount;
	public int remainingTicksCount;	
	public int enemyTeamId = 1;
	
	public List<WaterlossStateAction> waterlossStateActions = new List<WaterlossStateAction>();
	
	public override void StartAction ()
	{
		Debug.LogError( "REMOVEDDD" );
	}
			
	
}
