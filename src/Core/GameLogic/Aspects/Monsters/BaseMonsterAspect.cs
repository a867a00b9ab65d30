using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using UnityEngine.Networking;

namespace Core.GameLogic.Aspects.Monsters
{
    /// <summary>
    /// Base of the monsters' aspects: on the server, OnDeathServer runs once when the owner dies,
    /// with the object that landed the last hit (null when nothing did).
    /// </summary>
    public abstract class BaseMonsterAspect : BaseNetworkAspect
    {
        private IDeathAspect deathAspect;

        public override void StartAspect()
        {
            base.StartAspect();

            if (deathAspect != null)
            {
                deathAspect.OnDeath -= OnOwnerDeath;
            }

            deathAspect = Owner.GetActiveAspect<IDeathAspect>();
            if (deathAspect != null)
            {
                deathAspect.OnDeath += OnOwnerDeath;
            }
        }

        public virtual void OnDeathServer(IGameObject lastHit)
        {
        }

        private void OnOwnerDeath(IGameObject whoDead, IGameObject killer, CorpseType corpseType)
        {
            deathAspect.OnDeath -= OnOwnerDeath;
            deathAspect = null;

            if (NetworkServer.active)
            {
                OnDeathServer(killer);
            }
        }
    }
}
