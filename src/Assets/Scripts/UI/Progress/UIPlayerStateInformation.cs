/*
 * Shows one player's name, colored by team, and a death icon with a respawn countdown. Initialize
 * stores the respawn aspect and team colors, and Update then polls the aspect every frame.
 */
using Core;
using Core.GameLogic;
using Core.GameLogic.Aspects;
using UnityEngine;
using UnityEngine.UI;
using Debug = Core.Debug;

namespace Assets.Scripts.UI.Progress {
  public class UIPlayerStateInformation : MonoBehaviour {
    [SerializeField]
    private Text playerName;
    [SerializeField]
    private Text deathCooldown;
    [SerializeField]
    private GameObject deathIcon;

    public short userId { get; private set; }

    private IUnitRespawnControlAspect respawnControl;
    private Color team0;
    private Color team1;
    /// <summary>
    /// Returns early when the aspect or its owner is null, which leaves respawnControl unset so the
    /// icon stays hidden; any exception is logged instead of thrown.
    /// </summary>
    public void Initialize(IUnitRespawnControlAspect newRespawnControl, Color team0, Color team1) {
      try {
        if (newRespawnControl?.Owner == null) {
          return;
        }

        userId = newRespawnControl.Owner.UserId;
        playerName.text = SharedSingletons.Game.InGameUsers.Get(newRespawnControl.Owner.UserId)?.InGameUserModel?.UserName;

        this.team1 = team1;
        this.team0 = team0;
        
        respawnControl = newRespawnControl;
        UpdateInformation();
        UpdatePlayerColor(team0, team1);
      }
      catch (System.Exception e) {
        Debug.LogError("Error while update player state information " + e);
      }
    }

    private void Update() {
      UpdateInformation();
    }

    private void UpdateInformation() {
        UpdateDeathCooldown();
    }

    private void UpdateDeathCooldown() {
      if (respawnControl == null) {
        // activeSelf is checked first so SetActive runs only on a change.
        if (deathIcon.activeSelf) {
          deathIcon.SetActive(false);
        }

        return;
      }

      if (respawnControl.IsRespawning) {
        if (!deathIcon.activeSelf) {
          deathIcon.SetActive(true);
        }

        // The cast truncates toward zero, e.g. 4.8 shows as "4".
        deathCooldown.text = ((int)respawnControl.NextRespawnTime).ToString();
        return;
      }

      if (deathIcon.activeSelf) {
        deathIcon.SetActive(false);
      }
    }

    private void UpdatePlayerColor(Color team0, Color team1) {
      // Team0 owners get team0; every other team gets team1.
      playerName.color = respawnControl.Owner.GetActiveAspect<ITeamAspect>().Team.Equals(Team.Team0) ? team0 : team1;
    }
  }
}
