using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core;
using Core.GameLogic.GameObjects;
using Core.Matchmaking;
using PlayFab;
using SolleTia.BackEnd;
using UnityEngine.Networking;

namespace Game.Tests.Battle
{
    /// <summary>The start as a player starts it, from the lobby's match button (the match search) into a match of the match server's stand-in.</summary>
    public static class Battle
    {
        public const string MatchButton = "Canvas/MatchGamePanel/matchButtonController/matchButton/button";

        /// <summary>
        /// Opens the lobby, chooses the match type given on the mode carousel, presses the match button and runs frames until the
        /// player's user object is in the battle.
        /// </summary>
        public static void Join(MatchType? type = null)
        {
            Lobby.Lobby.Open();
            if (type != null)
            {
                Lobby.Lobby.ChooseMatchType(type.Value);
            }

            Player.InputScript.Click(MatchButton);

            Lobby.Lobby.RunUntil(() => ClientScene.ready && SharedSingletons.Game.InGameUsers.LocalUser?.UserObject != null);
        }

        /// <summary>Leaves the match as the player does: the settings, the leave button, and the exit question's confirm.</summary>
        public static void Leave()
        {
            Player.InputScript.Click("UIBattleManager/settingsButton");
            Player.InputScript.Click("UIBattleManager/panelsController/settingsPanel/leaveButton");
            Player.InputScript.Click("UIBattleManager/panelsController/settingsPanel/gameExitPanel/confirmButton");
        }

        /// <summary>
        /// Opens the lobby, where the hero's saved loadout (its gun, its abilities and the common one) also holds a
        /// tower and a medkit that the player owns, which the lobby loads as it loads a saved loadout, then joins a
        /// match, until the player's unit is in the battle.
        /// </summary>
        public static void JoinWithLoadout()
        {
            Lobby.Lobby.Open();
            PlayFabBackEnd.Player me = PlayFabBackEnd.LoggedIn;
            PlayFabBackEnd.Grant(me, "chests", PlayFabBackEnd.FindCatalogItem("chests", "Consum-Medkit"));
            string sword = me.Inventory.First(i => i.ItemId == "Gun-Sword").ItemInstanceId;
            me.Data["Character-Armorer-equip"] = "{\"characterId\":\"Character-Armorer\",\"guns\":[\"" + sword + "\"],\"towers\":[\"Tower-Laser\"],\"consumableItems\":[\"Consum-Medkit\"]," +
                "\"abilities\":[\"Character-Armorer-Ability1\",\"Character-Armorer-Ability2\",\"Character-Armorer-Ability3\",\"Ability-Dash\"]}";
            bool loaded = false;
            PlayFabClientAPI.GetUserData(new PlayFab.ClientModels.GetUserDataRequest(), result => { EquipmentManager.UpdateEquip(result.Data); loaded = true; }, null);
            Lobby.Lobby.RunUntil(() => loaded);
            Player.InputScript.Click(MatchButton);
            Lobby.Lobby.RunUntil(() => ClientScene.ready && SharedSingletons.Game.InGameUsers.LocalUser?.UserObject?.GetUserControlledUnit() != null);
        }
    }
}
