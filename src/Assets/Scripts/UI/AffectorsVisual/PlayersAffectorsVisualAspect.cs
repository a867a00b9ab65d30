/*
 * Passes the affector events of the locally controlled unit on to the battle UI's visual block, so
 * that block shows that unit's active effects. It acts only while the owner's network identity has
 * authority: gaining authority subscribes, and losing it tears the subscriptions down. The respawn
 * aspect's created and destroyed events move the subscriptions to each new unit. Morph
 * subscriptions build up in a list across units and are removed only in Release.
 */
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Patterns;
using Core;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using System;
using System.Collections.Generic;
using Debug = Core.Debug;

namespace Assets.Scripts.UI.AffectorsVisual
{
    public class PlayersAffectorsVisualAspect : BaseAspect, IPlayersAffectorsVisualAspect
    {
        //subscribed morphing objects
        private List<IGameObject> subscribedUnitsToMorph = new List<IGameObject>();
        
        //unit respawn control aspects 
        private IUnitRespawnControlAspect unitRespawnAspect;

        //current user controlled unit
        private IGameObject unit;
        
        public override void AllAspectsStarted()
        {
            // This subscribes before the first setup, so a later gain of authority runs the setup
            // again. Release removes the handler.
            Owner.Cast<INetworkGameObject>().NetworkAuthorityChanged += OnChangeAuthority;
            InitializeElements();
        }
        
        private void OnChangeAuthority(bool value)
        {
            if (value)
                InitializeElements();
            else
                ReleaseCommonPart();
        }
        
        private void InitializeElements()
        {
            var networkIdentity = Owner.Cast<INetworkGameObject>().NetworkIdentity;
            // Without authority nothing is subscribed, so copies of other players show no effects.
            if (networkIdentity == null || !networkIdentity.hasAuthority)
                return;
            
            unitRespawnAspect = Owner.GetActiveAspect<IUnitRespawnControlAspect>();
            unitRespawnAspect.OnUnitCreated += OnUnitCreated;
            unitRespawnAspect.OnUnitDestroyed += OnUnitDie;
            
            // The current unit may already exist before any created event fires, so it is pulled
            // in at once.
            OnUnitCreated();
        }

        private void OnUnitDie()
        {
            UnsubscribeOnUnitEvents();
            
            // This detaches add and remove handlers from every unit that was ever subscribed for
            // morphing, which can include units other than the current one.
            foreach (var unit in subscribedUnitsToMorph)
            {
                var affectorsAspect = unit?.GetActiveAspect<IReceiveAffectorAspect>();
                if(affectorsAspect == null)
                    continue;
                
                affectorsAspect.OnAddAffector -= OnAddAffector;
                affectorsAspect.OnRemoveAffector -= OnRemoveAffector;
            }
        }

        private void OnUnitCreated()
        {
            // Detaching from the previous unit first stops handlers from being added twice, and it
            // also clears the stale icons.
            UnsubscribeOnUnitEvents();

            unit = Owner.GetUserControlledUnit();
            if (unit == null)
                return;

            // The list keeps a unit from being subscribed to OnMorphedTo twice when it is created
            // again or morphs back.
            if (!subscribedUnitsToMorph.Contains(unit))
            {
                ((IHasMorphing)unit).OnMorphedTo += OnUnitMorphedTo;
                subscribedUnitsToMorph.Add(unit);
            }

            var unitAffectorsAspect = unit.GetActiveAspect<IReceiveAffectorAspect>();
            if (unitAffectorsAspect == null)
                return;

            unitAffectorsAspect.OnAddAffector += OnAddAffector;
            // Updates go to the add handler because AddAffector refreshes an element that has a
            // matching hash instead of adding a second one.
            unitAffectorsAspect.OnUpdateAffector += OnAddAffector;
            unitAffectorsAspect.OnRemoveAffector += OnRemoveAffector;
            
            // Shows the affectors the unit already carries, since no add event will fire for them.
            foreach (var affectorsHashset in unitAffectorsAspect.AffectorsHashSet)
            {
                foreach (var affector in affectorsHashset)
                {
                    SingletonMonobehaviour<UIBattleManager>.Instance?.PlayersAffectorsVisualBlock.AddAffector(affector);                    
                }
            }
        }

        private void UnsubscribeOnUnitEvents()
        {
            if (unit == null)
                return;
            
            SingletonMonobehaviour<UIBattleManager>.Instance?.PlayersAffectorsVisualBlock.ClearAffectors();
            
            var unitAffectorsAspect = unit.GetActiveAspect<IReceiveAffectorAspect>();
            if (unitAffectorsAspect == null)
                return;

            unitAffectorsAspect.OnAddAffector -= OnAddAffector;
            unitAffectorsAspect.OnUpdateAffector -= OnAddAffector;
            unitAffectorsAspect.OnRemoveAffector -= OnRemoveAffector;
        }

        private void OnUnitMorphedTo(IGameObject newUnit, bool value, float morphTime)
        {
            // Morph events from units of other users are ignored.
            if (newUnit.UserId != Owner.UserId)
                return;

            // Re-run the setup so the UI follows the body the unit has morphed into.
            OnUnitCreated();
            
            // With no positive duration no morph element is shown, so it stays as the clear left
            // it.
            if(morphTime > 0f)
                SingletonMonobehaviour<UIBattleManager>.Instance?.PlayersAffectorsVisualBlock.ShowMorphElement(morphTime);
        }

        private void OnAddAffector(IAffector affector)
        {
            SingletonMonobehaviour<UIBattleManager>.Instance?.PlayersAffectorsVisualBlock.AddAffector(affector);
        }

        private void OnRemoveAffector(IAffector affector)
        {
            SingletonMonobehaviour<UIBattleManager>.Instance?.PlayersAffectorsVisualBlock.RemoveAffector(affector);
        }

        public override void Release()
        {
            Owner.Cast<INetworkGameObject>().NetworkAuthorityChanged -= OnChangeAuthority;
            
            ReleaseCommonPart();
            
            // Morph handlers are only removed here. Authority loss and unit death keep them.
            foreach (var unit in subscribedUnitsToMorph)
            {
                ((IHasMorphing)unit).OnMorphedTo -= OnUnitMorphedTo;
            }
            
            subscribedUnitsToMorph.Clear();
        }

        /// <summary>
        /// Shared by Release and by authority loss. Setting the respawn aspect to null makes a
        /// repeated call only clear the UI.
        /// </summary>
        private void ReleaseCommonPart()
        {
            UnsubscribeOnUnitEvents();
            
            if (unitRespawnAspect != null)
            {
                unitRespawnAspect.OnUnitCreated -= OnUnitCreated;
                unitRespawnAspect.OnUnitDestroyed -= OnUnitDie;
                unitRespawnAspect = null;
            }
        }
    }
}
