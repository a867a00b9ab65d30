/*
 * Status holder for the client game flow that groups raw status values into in-game, loading and
 * finished checks.
 */
using System;

namespace UnityHelpers {
	public class ClientStatusManager : StatusManager<ClientStatusType> {
		public ClientStatusManager(ClientStatusType initialStatus = ClientStatusType.StateUndefined)
			: base(initialStatus) {
		}
		
		/// <summary>
		/// Both the started and player-loaded statuses count as being in the game.
		/// </summary>
		public bool IsInGameState => Status.Equals(ClientStatusType.StateGameStarted) || Status.Equals(ClientStatusType.StatePlayerLoaded);

		public bool IsLoadingState => Status.Equals(ClientStatusType.StateGameStartLoading);

		public bool IsInFinishGameState => Status.Equals(ClientStatusType.StateGameFinished);
	}
}
