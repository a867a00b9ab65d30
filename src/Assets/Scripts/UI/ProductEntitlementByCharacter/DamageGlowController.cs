using Assets.Scripts.UI.Mutation;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;

namespace Assets.Scripts.UI.ProductEntitlementByCharacter
{
    /// <summary>
    /// Flashes the damage glow on the screen whenever the player unit of the user that owns the
    /// HUD loses health. It follows the unit through deaths and respawns.
    /// </summary>
    public class DamageGlowController
    {
        private IUnitRespawnControlAspect respawnAspect;
        private IHealthAspect healthAspect;
        private float lastHealth;

        /// <summary>
        /// The owner is the user object; one without a respawn aspect is not followed.
        /// </summary>
        public void Initialize(IGameObject owner)
        {
            Release();

            respawnAspect = owner.GetActiveAspect<IUnitRespawnControlAspect>();
            if (respawnAspect == null)
            {
                return;
            }

            respawnAspect.OnUnitCreated += OnUnitCreated;
            respawnAspect.OnUnitDestroyed += OnUnitDestroyed;
            OnUnitCreated();
        }

        public void Release()
        {
            OnUnitDestroyed();

            if (respawnAspect != null)
            {
                respawnAspect.OnUnitCreated -= OnUnitCreated;
                respawnAspect.OnUnitDestroyed -= OnUnitDestroyed;
                respawnAspect = null;
            }
        }

        private void OnUnitCreated()
        {
            OnUnitDestroyed();

            var unit = respawnAspect.GetDependentObject(UserUnitRespawnType.Player);
            healthAspect = unit?.GetActiveAspect<IHealthAspect>();
            if (healthAspect == null)
            {
                return;
            }

            lastHealth = healthAspect.CurrentHealth;
            healthAspect.OnHealthChange += OnHealthChange;
        }

        private void OnUnitDestroyed()
        {
            if (healthAspect != null)
            {
                healthAspect.OnHealthChange -= OnHealthChange;
                healthAspect = null;
            }
        }

        private void OnHealthChange(float newHealth)
        {
            // Only a loss flashes; healing just moves the reference value.
            if (newHealth < lastHealth)
            {
                DamageGlowUI.Show();
            }

            lastHealth = newHealth;
        }
    }
}
