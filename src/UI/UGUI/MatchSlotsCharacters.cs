/*
 * Lays out the current match group's players across a list of slots. Group, controller and panel
 * events only set needUpdate, and LateUpdate then runs UpdateSlots. UpdateSlots gathers players
 * and expected players, deduplicated by id, and gives each one a slot index. It then strips
 * observers from the slots past the filled ones and passes the per-team counts to the Animator and
 * the texture scales. If everyone shares one team the slots fill in order; otherwise team 0 takes
 * even indices and team 1 odd ones.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI.Common;
using JetBrains.Annotations;
using MatchGameGroup;
using SolleTia.BackEnd;
using UnityEngine;
using Core;
using UnityEngine.Serialization;

namespace UI.UGUI
{
    public class MatchSlotsCharacters : MonoBehaviour
    {
        /// <summary>
        /// One player to place, collected in list order: players first, then expected players.
        /// </summary>
        private struct ShowedPlayerInfo
        {
            public string playFabId;
            public Team team;
        }

        /// <summary>
        /// Hashes of the Animator integer parameters that receive the two team counts.
        /// </summary>
        internal static int ANIMATOR_ALLIES_COUNT = Animator.StringToHash("allies");
        internal static int ANIMATOR_ENEMIES_COUNT = Animator.StringToHash("enemies");

        public enum CharacterSlotTeamRelation
        {
            Ally,
            Enemy,
            Player
        }

        /// <summary>
        /// One layout position: the scene transform, the handler prefab spawned under it, and its
        /// relation, which selects the texture scale. It holds at most one spawned handler at a
        /// time.
        /// </summary>
        [System.Serializable]
        public class SlotInfo
        {
            [SerializeField] private Transform slot = default;
            [SerializeField] private MatchSlotsCharacterUIHandler handlerPrefab = default;
            [SerializeField] private CharacterSlotTeamRelation teamRelation;
            
            public bool IsFree => string.IsNullOrEmpty(playFabId);
            
            public string PlayFabId => playFabId;
            public bool AllySlot => teamRelation == CharacterSlotTeamRelation.Ally;
            public bool EnemySlot => teamRelation == CharacterSlotTeamRelation.Enemy;
            public bool PlayerSlot => teamRelation == CharacterSlotTeamRelation.Player;

            private string playFabId;

            private MatchSlotsCharacterUIHandler handler;

            public void CreatePlayerObserver(string newPlayFabId, string name)
            {
                // The same id keeps the existing handler, so repeated UpdateSlots calls don't
                // recreate it. A different id destroys the old handler first.
                if (PlayFabId == newPlayFabId)
                    return;

                RemovePlayerObserver();
                var obj = slot.gameObject.AddChild(handlerPrefab.gameObject);
                handler = obj.GetComponent<MatchSlotsCharacterUIHandler>();
                handler.ObservePlayer(newPlayFabId, name);

                playFabId = newPlayFabId;
            }

            public void SetTextureScale(Vector3 scale)
            {
                if (handler != null && handler.TextureObject != null)
                    handler.TextureObject.transform.localScale = scale;
            }

            public void RemovePlayerObserver()
            {
                if (handler == null)
                    return;

                Destroy(handler.gameObject);
                handler = null;
                // An empty string counts as free for IsFree, just as null does.
                playFabId = "";
            }

            public void UpdatePlayerName(string newName)
            {
                // An empty name is ignored, so the label keeps the last name.
                if (string.IsNullOrEmpty(newName))
                    return;

                handler.UpdatePlayerName(newName);
            }

            public void UpdateWeaponVisual(string weaponId)
            {
                // The handler acts only if this slot shows the local player.
                handler?.TryUpdatePlayerLobbyModel();
            }
        }

        /// <summary>
        /// Order matters: in mixed-team layouts, even indices belong to team 0 and odd indices to
        /// team 1.
        /// </summary>
        [UsedImplicitly] [SerializeField] private List<SlotInfo> slots;
        private List<ShowedPlayerInfo> showedPlayersInfo = new List<ShowedPlayerInfo>();

        private Animator animator;

        /// <summary>
        /// Set by Start and the events, and consumed by LateUpdate, so several events in one frame
        /// cause a single UpdateSlots.
        /// </summary>
        public bool needUpdate;

        public void UpdateLobbyPlayerVisualWithWeapon(string weaponId)
        {
            // Only the first slot marked Player is updated.
            SlotInfo lobbyPlayerSlotInfo = slots.FirstOrDefault(slot => slot.PlayerSlot);
            lobbyPlayerSlotInfo?.UpdateWeaponVisual(weaponId);
        }

        private void AddShowedPlayerInfo(string playFabId, Team team)
        {
            // The first entry wins, so a player listed in both Players and ExpectedPlayers keeps
            // the team from Players.
            foreach (var info in showedPlayersInfo)
            {
                if (info.playFabId == playFabId)
                    return;
            }

            ShowedPlayerInfo newInfo = new ShowedPlayerInfo()
            {
                playFabId = playFabId,
                team = team
            };
            showedPlayersInfo.Add(newInfo);
        }

        /// <summary>
        /// True for zero or one entry, or when every entry has the first entry's team.
        /// </summary>
        private bool ShowedPlayerInfoHasOneTeam()
        {
            if (showedPlayersInfo.Count > 1)
            {
                Team prevTeam = showedPlayersInfo[0].team;
                for (int i = 1; i < showedPlayersInfo.Count; i++)
                {
                    if (prevTeam != showedPlayersInfo[i].team)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Example with mixed teams, A and B on Team0 and C on Team1, in that order: A gets 0, C
        /// gets 1 and B gets 2, ending with t0Counter 2 and t1Counter 1. With one team, players
        /// take 0, 1, 2 and so on, and t1Counter stays 0.
        /// </summary>
        private void UpdateSlots()
        {
            needUpdate = false;
            showedPlayersInfo.Clear();
            AddPlayersIntoSlots();
            bool monoTeam = ShowedPlayerInfoHasOneTeam();
            int index = 0;
            int t0Counter = 0;
            int t1Counter = 0;

            foreach (ShowedPlayerInfo info in showedPlayersInfo)
            {
                if (monoTeam)
                {
                    index = t0Counter;
                    t0Counter++;
                }
                else
                {
                    if (info.team == Team.Team0)
                    {
                        index = t0Counter * 2;
                        t0Counter++;
                    }
                    else
                    {
                        index = t1Counter * 2 + 1;
                        t1Counter++;
                    }
                }

                // Players beyond the slot list are still counted but not shown.
                if (index < slots.Count)
                    slots[index].CreatePlayerObserver(info.playFabId, GetName(info.playFabId));
            }

            // index holds the last assigned index; only the mono-team branch uses it.
            RemoveEmptySlots(monoTeam, index, t0Counter, t1Counter);
            UpdateAnimatorParameters(t0Counter, t1Counter);
        }

        /// <summary>
        /// Example: mixed teams with t0Counter 2 and t1Counter 1 clear even slots from 4 and odd
        /// slots from 3. One team whose last index is 2 clears slots 3 and up.
        /// </summary>
        private void RemoveEmptySlots(bool monoTeam, int index, int t0Counter, int t1Counter)
        {
            for (int i = 0; i < slots.Count; i++)
            {
                if (monoTeam)
                {
                    if (i > index)
                        slots[i].RemovePlayerObserver();
                }
                else
                {
                    if (i % 2 == 0)
                    {
                        if (i >= t0Counter * 2)
                            slots[i].RemovePlayerObserver();
                    }
                    else
                    {
                        if (i >= t1Counter * 2 + 1)
                            slots[i].RemovePlayerObserver();
                    }
                }
            }
        }

        /// <summary>
        /// In one-team layouts, alliesCount is the total and enemiesCount is 0.
        /// </summary>
        private void UpdateAnimatorParameters(int alliesCount, int enemiesCount)
        {
            animator.SetInteger(ANIMATOR_ALLIES_COUNT, alliesCount);
            animator.SetInteger(ANIMATOR_ENEMIES_COUNT, enemiesCount);

            UpdateSlotScales(alliesCount, enemiesCount);
        }

        private void AddPlayersIntoSlots()
        {
            // When there is no group yet, the local player is pushed into Team0 before Group is
            // read.
            if (Client.MatchGroupController.Group == null)
                Client.MatchGroupController.PushSelfToGroup(Team.Team0);
            
            var players = Client.MatchGroupController.Group.Players;
            foreach (var player in players)
                AddShowedPlayerInfo(player.PlayFabId, player.TeamId);
            var expectedPlayers = Client.MatchGroupController.Group.ExpectedPlayers;
            foreach (var player in expectedPlayers)
                AddShowedPlayerInfo(player.PlayFabId, player.TeamId);
        }

        private string GetName(string playFabId)
        {
            var player = Client.MatchGroupController.GetPlayer(playFabId);
            if (player != null)
            {
                return player.Name;
            }

            // Label used when the controller has no player for the id.
            return "*****";
        }

        private Vector3 defaultScale = Vector3.one;
        private Vector3 fourEnemiesTextureScale = new Vector3(0.7f, 0.7f, 1f);
        private Vector3 threeEnemiesTextureScale = new Vector3(0.9f, 0.9f, 1f);
        private Vector3 fourAlliesTextureScale = new Vector3(0.9f, 0.9f, 1f);


        /// <summary>
        /// Allies scale to 0.9 only at exactly 4. Enemies scale to 0.7 at 4 and 0.9 at 3. Every
        /// other count uses full scale.
        /// </summary>
        private void UpdateSlotScales(int alliesCount, int enemiesCount)
        {
            slots.Where(slot => slot.AllySlot).ToList().ForEach(slot => slot.SetTextureScale(alliesCount == 4 ? fourAlliesTextureScale : defaultScale));

            var enemiesScale = enemiesCount == 4 ? fourEnemiesTextureScale : enemiesCount == 3 ? threeEnemiesTextureScale : defaultScale;
            slots.Where(slot => slot.EnemySlot).ToList().ForEach(slot => slot.SetTextureScale(enemiesScale));
        }

        private void Awake()
        {
            // Each subscription here is removed in OnDestroy.
            MatchGroup.OnPlayersListChanged += OnPlayersInRoomChanged;
            MatchGroup.OnExpectedPlayersListChanged += OnPlayersInRoomChanged;
            Client.MatchGroupController.OnGroupStateChanged += OnGroupChanged;
            PlayFabUserNameCtrl.onChangeName += OnChangeNameHandler;
            MatchGamePanel.OnMatchGamePanelLoaded += OnMatchGamePanelLoaded;

            animator = GetComponent<Animator>();
        }

        private void OnPlayersInRoomChanged()
        {
            needUpdate = true;
        }

        private void OnMatchGamePanelLoaded()
        {
            needUpdate = true;
        }

        private void LateUpdate()
        {
            // Without a group nothing is laid out, and needUpdate stays set until one exists.
            if (Client.MatchGroupController.Group == null)
                return;

            if (needUpdate)
                UpdateSlots();
        }

        private void Start()
        {
            needUpdate = true;
        }

        private void OnDestroy()
        {
            MatchGroup.OnPlayersListChanged -= OnPlayersInRoomChanged;
            MatchGroup.OnExpectedPlayersListChanged -= OnPlayersInRoomChanged;
            Client.MatchGroupController.OnGroupStateChanged -= OnGroupChanged;
            PlayFabUserNameCtrl.onChangeName -= OnChangeNameHandler;
            MatchGamePanel.OnMatchGamePanelLoaded -= OnMatchGamePanelLoaded;
        }

        private void OnGroupChanged()
        {
            needUpdate = true;
        }

        private void OnChangeNameHandler(string playerName)
        {
            // Only the first slot showing the local player's id is renamed.
            foreach (var slot in slots)
            {
                if (slot.PlayFabId == PlayFabCtrl.PlayFabId)
                {
                    slot.UpdatePlayerName(playerName);
                    break;
                }
            }
        }

        private void OnEnable()
        {
            // Lays out immediately on enable, without the Group check that LateUpdate makes;
            // AddPlayersIntoSlots pushes the local player in when no group exists.
            UpdateSlots();
        }
    }
}
