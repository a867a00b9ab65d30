/*
 * Drives an object's visual root fader from game state. When all aspects have started it
 * subscribes to hide changes, team, ownership, affector and fog-of-war events, and applies the
 * current team color and visibility at once. Release removes those subscriptions. Affectors add
 * hue-shift effects to the fader and add visual parts, which subclasses must override to support.
 * Spawned prefabs are kept in CreatedObjects until SendToCacheCreatedObjects returns them to the
 * factory cache, with before and after events fired around each batch.
 */
using System;
using System.Collections.Generic;
using Core.CombineValue;
using Core.FogOfWar;
using Core.FogOfWar.Faders;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Aspects.Configs.Visual;
using Core.GameLogic.Configs;
using Core.GameLogic.GameModes;
using Core.GameLogic.GameObjects;
using Core.Visual;
using Core.Visual.Particles;
using UnityEngine;
using UnityHelpers;

namespace Core.GameLogic.Aspects
{
	public abstract class BaseVisualAspect: BaseAspect, IVisualAspect, IVisualPartReceiver
	{
		public Action OnChangeFxTransforms { get; set; }

		public Action OnBeforeChangeVisual { get; set; }

		public Action OnBeforeCreateSomeVisual { get; set; }

		public Action OnBeforeDestroySomeVisual { get; set; }

		public Action OnChangeVisual { get; set; }

		public Action OnCreateSomeVisual { get; set; }

		public Action OnDestroySomeVisual { get; set; }

		public Action<IAspect> OnSwitchAspectRealization { get; set; }

		/// <summary>
		/// Reference count of callers that asked for semi-transparency, changed only through
		/// IsSemiTransparent and reset by ResetTransparency.
		/// </summary>
		private int semiTransparentCounter;

		private IBaseVisualAspectConfig Config => AspectConfig as IBaseVisualAspectConfig;
		


		public bool IsSemiTransparent
		{
			get { return semiTransparentCounter > 0; }
			// Each true adds one and each false removes one, so the fader stays semi-transparent
			// until every request is withdrawn. For example, true, true, false leaves the count at
			// 1, and the object is still semi-transparent.
			set
			{
				semiTransparentCounter += value ? 1 : (-1);
				Owner.VisualRootTransform.Fader.SemiTransparent = IsSemiTransparent;
			}
		}

		public virtual IVisualTransform DetachVisual()
		{
			Debug.LogErrorVisuals("This VisualAspect not implemented DetachVisual!");
			return null;
		}

		public virtual UnitVisualAspectConfig GetUnitVisualIfExist()
		{
			Debug.LogErrorVisuals("This VisualAspect not implemented: GetUnitVisual!");
			return null;
		}

		public virtual void AddVisualPart(IVisualPartConfig partConfig)
		{
			Debug.LogErrorVisuals("This VisualAspect not implemented AddVisualPart!");
		}

		public virtual void RemoveVisualPart(IVisualPartConfig partConfig)
		{
			Debug.LogErrorVisuals("This VisualAspect not implemented RemoveVisualPart!");
		}

		protected virtual void RemoveDetachedVisualPart(IVisualPartConfig partConfig)
		{
			Debug.LogErrorVisuals("This VisualAspect not implemented RemoveVisualPart!");
		}

		/// <summary>
		/// Drops all outstanding semi-transparency requests at once, whatever the count was, and
		/// turns the fader's flag off.
		/// </summary>
		public void ResetTransparency()
		{
			semiTransparentCounter = 0;
			Owner.VisualRootTransform.Fader.SemiTransparent = false;
		}
		

		/// <summary>
		/// Copies the delegate references from the previous realization so that handlers registered
		/// on it also fire on this one. The cast assumes the old realization is an IVisualAspect.
		/// </summary>
		public virtual void CopyEvents(IAspect oldRealization)
		{
			var old = oldRealization.Cast<IVisualAspect>();

			OnChangeFxTransforms = old.OnChangeFxTransforms;

			OnBeforeChangeVisual = old.OnBeforeChangeVisual;
			OnBeforeCreateSomeVisual = old.OnBeforeCreateSomeVisual;
			OnBeforeDestroySomeVisual = old.OnBeforeDestroySomeVisual;

			OnChangeVisual = old.OnChangeVisual;
			OnCreateSomeVisual = old.OnCreateSomeVisual;
			OnDestroySomeVisual = old.OnDestroySomeVisual;
		}

		public override void AllAspectsStarted()
		{
			// The combined flag starts as not hidden. Every later change goes to the fader through
			// OnChangeHideVisual.
			HideVisual.InitializeValue(new CombineBoolData {BaseValue = false}, Owner.UserId);
			HideVisual.OnChangeValue += OnChangeHideVisual;

			var teamAspect = Owner.GetActiveAspect<ITeamAspect>();
			if (teamAspect != null)
            {
           		teamAspect.OnTeamChanged += OnTeamChanged;
				// Called once by hand so the current team's color and visibility apply now, not
				// only on the next team change.
				OnTeamChanged(teamAspect.Team, Owner);
            }

			Owner.OnChangeBelongToUser += OnChangeBelongToUser;

			var affectorReceive = Owner.GetActiveAspect<IReceiveAffectorAspect>();
			if (affectorReceive != null)
			{
				affectorReceive.OnAddAffector += OnAddAffector;
				affectorReceive.OnRemoveAffector += OnRemoveAffector;
			}

			var fogOfWarAspect = Owner.GetActiveAspect<IFogOfWarActorAspect>();
			if (fogOfWarAspect != null)
			{
				fogOfWarAspect.OnVisibleChanged += OnFogVisibleChanged;
				fogOfWarAspect.OnInvisibleChanged += OnInVisibleChanged;
			}

			// Fog-of-war state is read here even when no fog aspect exists; in that case the
			// object counts as not faded.
			UpdateVisibility();
			Owner.VisualRootTransform.Fader.Update(true);
		}

		public override void Release()
		{
			HideVisual.Release();
			HideVisual.OnChangeValue -= OnChangeHideVisual;

			// This runs before the events below are cleared, so subscribers still receive the
			// before and after destroy notifications for these objects.
			SendToCacheCreatedObjects();

			var fogOfWarAspect = Owner.GetActiveAspect<IFogOfWarActorAspect>();
			if (fogOfWarAspect != null)
			{
				fogOfWarAspect.OnVisibleChanged -= OnFogVisibleChanged;
				fogOfWarAspect.OnInvisibleChanged -= OnInVisibleChanged;
			}

			var teamAspect = Owner.GetActiveAspect<ITeamAspect>();
			if (teamAspect != null)
				teamAspect.OnTeamChanged -= OnTeamChanged;

			Owner.OnChangeBelongToUser -= OnChangeBelongToUser;

			var affectorReceive = Owner.GetActiveAspect<IReceiveAffectorAspect>();
			if (affectorReceive != null)
			{
				affectorReceive.OnAddAffector -= OnAddAffector;
				affectorReceive.OnRemoveAffector -= OnRemoveAffector;
			}

			// Clears the public events so that handlers from this lifetime do not fire after the
			// aspect is reused.
			OnChangeFxTransforms = null;
			OnBeforeChangeVisual = null;
			OnBeforeCreateSomeVisual = null;
			OnBeforeDestroySomeVisual = null;
			OnChangeVisual = null;
			OnCreateSomeVisual = null;
			OnDestroySomeVisual = null;
		}


		private void OnChangeHideVisual(bool isHide)
		{
			Owner.VisualRootTransform.Fader.Hide = isHide;
		}


		private void OnAddAffector(IAffector affector)
		{
			var config = affector.Config;

			if (config.EffectOption != null)
			{
				// A negative remaining time means the effect has no end time. For example, at
				// Time.time 10 with 3 seconds remaining, the effect ends at 13.
				float? endTime = affector.RemainingLiveTime < 0 ? (float?) null : Time.time + affector.RemainingLiveTime;
				var hueShift = new EffectOptionConfig.ShaderEffectInstance(config.EffectOption, endTime);
				// Kept per affector so that OnRemoveAffector can remove exactly this instance from
				// the fader.
				activeEffects.Add(affector, hueShift);
				Owner.VisualRootTransform.Fader.AddColorShiftedEffect(hueShift);
			}

			if (config.VisualParts != null && config.VisualParts.Length > 0)
			{
				foreach (var visualPartConfig in config.VisualParts)
				{
					// Each part goes through the owner's override lookup first. The base
					// AddVisualPart only logs an error, so parts appear only in subclasses that
					// override it.
					AddVisualPart(Owner.GetOverrideForObject(visualPartConfig));
				}
			}
		}

		private void OnRemoveAffector(IAffector affector)
		{
			var config = affector.Config;

			if (config.EffectOption != null)
			{
				if (activeEffects.ContainsKey(affector))
				{
					Owner.VisualRootTransform.Fader.RemoveColorShiftedEffect(activeEffects[affector]);
					activeEffects.Remove(affector);
				}
				else
				{
					Debug.LogErrorVisuals("Some strange with affectors visual shift effects! he already removed?");
				}
			}

			if (config.VisualParts != null && config.VisualParts.Length > 0)
			{
				foreach (var visualPartConfig in config.VisualParts)
				{
					var overridenVisualPartConfig = Owner.GetOverrideForObject(visualPartConfig);
					// Both the attached and the detached removal are attempted, because the part
					// may be in either state. The same override lookup as in OnAddAffector is used
					// so that the configs match.
					RemoveVisualPart(overridenVisualPartConfig);
					RemoveDetachedVisualPart(overridenVisualPartConfig);
				}
			}
		}

		/// <summary>
		/// Recolors only when a team aspect is active, because the color depends on the team.
		/// </summary>
		private void OnChangeBelongToUser(bool isBelongToUser)
		{
			if (Owner?.GetActiveAspect<ITeamAspect>() != null)
				ChangeColorByTeam(Owner.GetActiveAspect<ITeamAspect>().Team, Owner);
		}

		protected virtual void OnTeamChanged(Team team, IGameObject unit)
		{
			UpdateVisibility();
			ChangeColorByTeam(team, unit);
			Owner.VisualRootTransform.Fader.Update(true);
		}

		private void ChangeColorByTeam(Team team, IGameObject element)
		{
			// With no local user, the object is colored as if it belonged to the local user.
			var isLocalUser = true;
			var user = SharedSingletons.Game.InGameUsers.LocalUser;
			if (user != null)
			{
				isLocalUser = Owner.UserId.Equals(user.UniqueId);			
			}
			else
			{
				Debug.Log("Либо мы играем тутор, либо это реализовывал мудак. Разберитесь!");
			}
			// The hue depends on both the team and whether the owner is the local user.
			var colorShift = ColorShift.GetColorShift(team, isLocalUser);
			Owner.VisualRootTransform.Fader.HueShift = colorShift;
		}

		protected void OnFogVisibleChanged(bool visible)
		{
			UpdateVisibility();
		}

		protected void OnInVisibleChanged(bool visible)
		{
			UpdateVisibility();
		}


		/// <summary>
		/// Without a fog-of-war aspect the object is treated as not faded.
		/// </summary>
		protected virtual void UpdateVisibility()
		{
			var fogObject = Owner.GetActiveAspect<IFogOfWarActorAspect>();
			Owner.VisualRootTransform.Fader.UpdateFadeState(Owner.IsAllyForLocalUser(), fogObject != null && fogObject.IsFaded());
		}

		/// <summary>
		/// An empty array returns before any event fires. A non-empty array fires all four events
		/// even when every entry is null. Null prefabs are logged and skipped. The others spawn at
		/// this transform's pose, become children of the visual root, and are tracked for later
		/// caching.
		/// </summary>
		protected void CreateVisualObjects(GameObject[] objectsForInstantiate)
		{
			if (objectsForInstantiate.Length == 0)
				return;

			OnBeforeChangeVisual?.Invoke();
			OnBeforeCreateSomeVisual?.Invoke();

			foreach (var objPrefab in objectsForInstantiate)
			{
				if (objPrefab == null)
				{
					Debug.LogErrorVisuals("You has missed visual prefab!!!");
					continue;
				}

				var obj = SharedSingletons.Game.Factories.GameObjectFactory.CreateObject(transform.position, transform.rotation, objPrefab);
				Owner.VisualRootTransform.AddChild(obj);
				CreatedObjects.Add(obj);
			}

			OnChangeVisual?.Invoke();
			OnCreateSomeVisual?.Invoke();
		}

		/// <summary>
		/// Each object is detached from its parent before it goes back to the factory cache, and
		/// the list is cleared so that a second call does nothing.
		/// </summary>
		protected void SendToCacheCreatedObjects()
		{
			if (CreatedObjects.Count <= 0)
				return;

			OnBeforeChangeVisual?.Invoke();
			OnBeforeDestroySomeVisual?.Invoke();

			foreach (var createdObject in CreatedObjects)
			{
				createdObject.Parent = null;
				SharedSingletons.Game.Factories.GameObjectFactory.SendToCache(createdObject);
			}
			CreatedObjects.Clear();

			OnChangeVisual?.Invoke();
			OnDestroySomeVisual?.Invoke();
		}

		/// <summary>
		/// Objects spawned by CreateVisualObjects and owned by this aspect until
		/// SendToCacheCreatedObjects returns them.
		/// </summary>
		protected readonly List<IVisualObject> CreatedObjects = new List<IVisualObject>();

		public CombineBoolValue HideVisual { get; set; } = new CombineBoolValue(false);

		/// <summary>
		/// Maps each affector to the hue-shift instance it added to the fader.
		/// </summary>
		private readonly Dictionary<IAffector, EffectOptionConfig.ShaderEffectInstance> activeEffects = new Dictionary<IAffector, EffectOptionConfig.ShaderEffectInstance>();
	}
}
