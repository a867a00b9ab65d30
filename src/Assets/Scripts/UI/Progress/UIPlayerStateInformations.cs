/*
 * Keeps one state panel per user, keyed by the user id of a respawn aspect's owner. Creating
 * instantiates a panel under the holder only the first time, but re-initialises it with both team
 * colours every time. Releasing removes the entry and destroys its panel.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Patterns;
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Assets.Scripts.UI.Progress
{
    /// <summary>
    /// Holds one state panel per respawning player, keyed by user id, in team colours.
    /// </summary>
    public class UIPlayerStateInformations : SingletonMonobehaviour<UIPlayerStateInformations>
    {
        [SerializeField] private UIPlayerStateInformation informationPrefab;
        [SerializeField] private Transform informationsHolder;
        [SerializeField] private Color team0Color = Color.blue;
        [SerializeField] private Color team1Color = Color.red;

        private readonly Dictionary<short, UIPlayerStateInformation> informations = new Dictionary<short, UIPlayerStateInformation>();

        /// <summary>
        /// A user that already has a panel gets it initialised again instead of a second one.
        /// </summary>
        public void CreatePlayerStateInformation(IUnitRespawnControlAspect respawnAspect)
        {
            // A null aspect, or one without an owner, is ignored, since the key comes from the
            // owner.
            if (respawnAspect?.Owner == null)
            {
                return;
            }

            var userId = respawnAspect.Owner.UserId;
            UIPlayerStateInformation information;
            // A stored panel that Unity has already destroyed compares equal to null, so a new
            // instance replaces it under the same key.
            if (!informations.TryGetValue(userId, out information) || information == null)
            {
                information = Instantiate(informationPrefab, informationsHolder, false);
                informations[userId] = information;
            }

            information.Initialize(respawnAspect, team0Color, team1Color);
        }

        public void ReleasePlayerInformation(short userId)
        {
            UIPlayerStateInformation information;
            if (!informations.TryGetValue(userId, out information))
            {
                return;
            }

            // The entry goes even when its panel is already destroyed, so a released id leaves
            // nothing behind.
            informations.Remove(userId);
            if (information != null)
            {
                Destroy(information.gameObject);
            }
        }
    }
}
