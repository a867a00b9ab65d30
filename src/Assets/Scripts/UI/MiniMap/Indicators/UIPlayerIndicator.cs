/*
 * A player marker that stops its base Update while the player is dead, or while invisible unless
 * _isTeammate is set. The death and invisibility handlers store the flag and show or hide the
 * content to match.
 */
using UnityEngine;

namespace Assets.Scripts.UI.MiniMap.Indicators
{
    public class UIPlayerIndicator : UIMinimapTeamIndicator
    {
        [SerializeField] private Color localPlayerColor = Color.green;
        
        private bool _isDead = false;
        private bool _isTeammate = false;
        private bool _isInvisible = false;

        protected override void InternalInitialize()
        {
            base.InternalInitialize();
            // Only invisibility is cleared on initialize; _isDead and _isTeammate keep their
            // values.
            _isInvisible = false;
        }

        protected override void Update()
        {
            var canUpdateIndicator = !_isInvisible || _isTeammate;
            if(!_isDead && canUpdateIndicator)
                base.Update();
        }

        private void OnDeathStateChanged(bool isDead)
        {
            _isDead = isDead;
            // Content is shown only while the player is alive.
            SetActiveContent(!isDead);
        }

        private void OnInvisibilityStateChanged(bool isInvisible)
        {
            _isInvisible = isInvisible;

            // Content is shown only when the player is alive and is either visible or a teammate,
            // the same condition that lets Update run.
            var canUpdateIndicator = (!_isInvisible || _isTeammate) && !_isDead;
            SetActiveContent(canUpdateIndicator);
        }
    }
}
