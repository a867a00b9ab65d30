/*
 * Collects statistics for each life of the unit that a user object controls, and sends them as one
 * hero-spawn metric event. The constructor hooks the owner's respawn events. The first unit
 * created after a death or a report runs StartNewHero, which resets the counters, subscribes to
 * the unit's gun, skill, death and destroy events, and seeds zero counters keyed by each equipped
 * item's PlayFabId. While the unit lives, the handlers count skill casts, coin gains and guns
 * used. ReportMetric joins this data into slash-separated strings, reports it and resets it, while
 * Release and ReleaseAspect remove the subscriptions.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.Configures;
using Core.GameLogic.Guns;
using Core.Metrica;
using SolleTia;
using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades;

namespace Core.GameLogic.GameObjects
{
	public class HeroSpawn
	{
		public string LobbyId;
		public string Hero;
		/// <summary>
		/// Cast counts keyed by skill PlayFabId. OnSkillStateChange only increments ids that
		/// StartNewHero seeded here.
		/// </summary>
		public Dictionary<string, int> Abilities;
		public List<string> UseWeapons;
		public int FirstAidKit;
		public Dictionary<string, int> Consumables;
		/// <summary>
		/// Set by OnRespawnByMoney and cleared only after ReportMetric sends it, so it marks the
		/// next report only.
		/// </summary>
		public bool HardRespawn;
		public string HeroStats;
		public string UsedWeaponsLevel;
		/// <summary>
		/// Incremented by each StartNewHero and not cleared by RemoveData. Only ReleaseAspect sets
		/// it back to zero, so it counts lives across reports.
		/// </summary>
		public int SpawnCount;
		/// <summary>
		/// Sum of coin gains only, because OnChangeCoins never subtracts a drop in the money count.
		/// </summary>
		public int Coins;
		/// <summary> Кол-во денег у героя, (Для Coins) </summary>
		private int currentCoins;
		public Dictionary<string, int> Support;
		public string SupportCount;
		public int Damage;
		public int IncomingDamage;
		private readonly IGameObject userObject;
		/// <summary>
		/// Starts true so that the first OnUnitCreated runs StartNewHero. OnDeath and RemoveData
		/// set it again.
		/// </summary>
		private bool isDeath = true;

		/// <summary>
		/// Only the respawn hooks last as long as this object. Subscriptions to the unit are made
		/// in Subscriptions and removed in Release.
		/// </summary>
		public HeroSpawn( IGameObject owner)
		{
			userObject = owner;
			userObject.GetActiveAspect<IUnitRespawnControlAspect>().OnUnitCreated += OnUnitRespawn;
			userObject.GetActiveAspect<IUnitRespawnControlAspect>().OnRespawnByMoney += OnRespawnByMoney;
		}

		protected void StartNewHero()
		{
			// Clearing comes first, so a missing owner or equipment aspect leaves zeroed, empty
			// data rather than the previous life's values.
			RemoveData();
			if (userObject == null)
			{
				return;
			}

			IGameObject gameObject = userObject.GetUserControlledUnit();

			Subscriptions();

			if (gameObject?.GetActiveAspect<IEquipmentAspect>() != null)
			{
				IEquipmentAspect equipmentAspect = gameObject.GetActiveAspect<IEquipmentAspect>();
				GameObjectConfig[] refinforcement = equipmentAspect.GetReinforcements();
				GameObjectConfig[] tower = equipmentAspect.GetTowers();
				Support = new Dictionary<string, int>();
				// Ids must be unique across reinforcements and towers together, because
				// Dictionary.Add throws on a repeated key. Configs without an id are logged and
				// skipped.
				foreach (var config in refinforcement)
				{
					if (string.IsNullOrEmpty(config.PlayFabId))
					{
						Debug.LogErrorAnalytics("Blat gde reinforcement! " + gameObject.GameObjectConfig?.name);
						continue;
					}

					Support.Add(config.PlayFabId, 0);
				}

				foreach (var config in tower)
				{
					if (string.IsNullOrEmpty(config.PlayFabId))
					{
						Debug.LogErrorAnalytics("Blat gde tower! " + gameObject.GameObjectConfig?.name);
						continue;
					}

					Support.Add(config.PlayFabId, 0);
				}
			}


			LobbyId = SharedSingletons.NetworkController.ServerController.LobbyId;
			Hero = userObject.GetUserControlledUnit().GameObjectConfig.PlayFabId;
			// Baseline for OnChangeCoins, so money already held at spawn is not counted as gained.
			currentCoins = userObject.GetActiveAspect<IUserDataAspect>().MoneyCount;
			SpawnCount++;


			if (gameObject?.GetActiveAspect<IEquipmentAspect>() != null)
			{
				IEquipmentAspect equipmentAspect = gameObject.GetActiveAspect<IEquipmentAspect>();
				SkillConfig[] skillConfigs = equipmentAspect.GetCurrentSkill();
				SkillConfig[] consumables = equipmentAspect.GetConsumables();
				SkillConfig ultimate = equipmentAspect.GetUltimate();
				// Any null link in this chain yields null, which is logged below and leaves
				// UseWeapons empty until OnChangeGun adds a gun.
				string weapons = gameObject
					.GetActiveAspect<IFireControlAspect>()
					?.ActiveGun?.GunConfig?.Prototype;


				Abilities = new Dictionary<string, int>();

				foreach (var config in skillConfigs)
				{
					if (string.IsNullOrEmpty(config.PlayFabId))
					{
						Debug.LogErrorAnalytics("Blat gde abilities! " + gameObject.GameObjectConfig?.name);
						continue;
					}

					Abilities.Add(config.PlayFabId, 0);
				}

				// The ultimate is counted in Abilities only when it exists and has an id.
				if (ultimate != null && !string.IsNullOrEmpty(ultimate.PlayFabId))
				{
					Abilities.Add(ultimate.PlayFabId, 0);
				}

				Consumables = new Dictionary<string, int>();

				foreach (var config in consumables)
				{
					if (string.IsNullOrEmpty(config.PlayFabId))
					{
						Debug.LogErrorAnalytics("Blat gde consumable! " + gameObject.GameObjectConfig?.name);
						continue;
					}

					Consumables.Add(config.PlayFabId, 0);
				}

				UseWeapons = new List<string>();
				
				if (string.IsNullOrEmpty(weapons))
				{
					Debug.LogErrorAnalytics("Blat gde weapon! " + gameObject.GameObjectConfig?.name);
				}
				else
				{
					UseWeapons.Add(weapons);
				}

				// HeroStats holds five upgrade levels, each plus one, joined by "/". For example,
				// levels 0,2,1,0,3 give "1/3/2/1/4". With no upgrade entry for Hero it stays at
				// the empty value set by RemoveData.
				if (PlayFabUpgradeCharacteristicsCtrl.Instance != null &&
				    PlayFabUpgradeCharacteristicsCtrl.Instance.CharactersUpgrades.ContainsKey(Hero))
				{
					CharacterUpgradeCharacteristics heroConfig =
						PlayFabUpgradeCharacteristicsCtrl.Instance.CharactersUpgrades[Hero];

					HeroStats = "" + (heroConfig.characteristics["Life"].GetCurrentLevel() + 1) + "/" +
					            (heroConfig.characteristics["Speed"].GetCurrentLevel() + 1) + "/" +
					            (heroConfig.characteristics["Damage"].GetCurrentLevel() + 1) + "/" +
					            (heroConfig.characteristics["Rage"].GetCurrentLevel() + 1) + "/" +
					            (heroConfig.characteristics["Ultimate"].GetCurrentLevel() + 1);
				}
			}
		}

		protected void Subscriptions()
		{
			if (userObject?.GetUserControlledUnit() != null)
			{
				userObject.GetUserControlledUnit().OnDestroyGameObject += OnDestroy;
				userObject.GetUserControlledUnit()
					.GetActiveAspect<IDeathAspect>()
					.OnDeath += OnDeath;
			}

			// The coin handler sits on the user object, not the unit, so it is attached even when
			// no unit is controlled.
			userObject.GetActiveAspect<IUserDataAspect>().OnMoneysCountChanged += OnChangeCoins;
			if (userObject?.GetUserControlledUnit() != null)
			{
				if (userObject.GetUserControlledUnit().GetActiveAspect<IFireControlAspect>() != null)
				{
					userObject.GetUserControlledUnit()
						.GetActiveAspect<IFireControlAspect>()
						.OnChangeActiveGun += OnChangeGun;
				}

				// Handlers are added to both the unit's and the user object's ICastSkillsAspect,
				// so a cast raised through either one reaches OnSkillStateChange.
				if (userObject.GetUserControlledUnit().GetActiveAspect<ICastSkillsAspect>() != null)
				{
					userObject.GetUserControlledUnit()
						.GetActiveAspect<ICastSkillsAspect>()
						.OnSkillStateChange += OnSkillStateChange;
				}

				if (userObject.GetActiveAspect<ICastSkillsAspect>() != null)
				{
					userObject.GetActiveAspect<ICastSkillsAspect>().OnSkillStateChange += OnSkillStateChange;
				}
			}
		}

		protected void OnDestroy(IGameObject objDestroy)
		{
			// The destroyed object is unsubscribed here because Release does not touch
			// OnDestroyGameObject.
			objDestroy.OnDestroyGameObject -= OnDestroy;
			Release(objDestroy);
		}

		protected void OnUnitRespawn()
		{
			// A unit created with no death or report in between only gets new subscriptions. The
			// counters carry on and SpawnCount does not grow.
			if (isDeath)
			{
				StartNewHero();
				isDeath = false;
				return;
			}

			Subscriptions();
		}

		protected void OnDeath(IGameObject owner, IGameObject killer, CorpseType corpseType)
		{
			// Setting the flag makes the next OnUnitCreated start a fresh life with reset
			// counters.
			isDeath = true;
			Release((owner));
		}


		public void OnRespawnByMoney(GameObjectConfig charConfig)
		{
			HardRespawn = true;
		}

		protected void OnChangeCoins(int coins)
		{
			// With currentCoins at 100, a change to 150 adds 50. A drop to 120 adds nothing but
			// moves the baseline, so a later 130 adds 10.
			if (coins > currentCoins)
			{
				Coins += coins - currentCoins;
			}

			currentCoins = coins;
		}

		protected void OnSkillStateChange(ISkill skill, SkillState state)
		{
			// Only the Casting state counts, so each cast increments its counters once.
			if (state != SkillState.Casting)
			{
				return;
			}

			// Ids not seeded in StartNewHero are ignored, and an id seeded in both dictionaries is
			// counted in both.
			if (Consumables != null && Consumables.ContainsKey(skill.Config.playFabId))
			{
				Consumables[skill.Config.playFabId] += 1;
			}

			if (Abilities != null && Abilities.ContainsKey(skill.Config.playFabId))
			{
				Abilities[skill.Config.playFabId] += 1;
			}

			// FirstAidKit counts casts of the skill with id "HealSkill", whether or not that id
			// was seeded.
			if (skill.Config.playFabId.Equals("HealSkill"))
			{
				FirstAidKit++;
			}
		}

		protected void OnChangeGun(IGun gun)
		{
			if (UseWeapons == null)
			{
				UseWeapons = new List<string>();
			}

			// Keeps each prototype once, in order of first use. StartNewHero has already added the
			// gun held at spawn.
			if (!UseWeapons.Contains(gun.GunConfig.Prototype))
			{
				UseWeapons.Add(gun.GunConfig.Prototype);
			}
		}

		/// <summary>
		/// Takes damage totals and a support count from the caller, stores them, sends everything
		/// as one event, then resets the data for this life.
		/// </summary>
		public void ReportMetric(int damage, int incomingDamage, string supportCount)
		{
			Damage = damage;
			IncomingDamage = incomingDamage;
			SupportCount = supportCount;
			string abilities = "";

			if (Abilities != null)
			{
				// Keys and Values of one Dictionary enumerate in the same order, so position i in
				// abilities matches position i in abilitiesLevel. For example, {A:2, B:0} gives
				// "A/B" and "2/0".
				foreach (var key in Abilities.Keys)
				{
					if (string.IsNullOrEmpty(abilities))
					{
						abilities += key;
					}
					else
					{
						abilities += "/" + key;
					}
				}
			}

			string abilitiesLevel = "";
			if (Abilities != null)
			{
				foreach (var val in Abilities.Values)
				{
					if (string.IsNullOrEmpty(abilitiesLevel))
					{
						abilitiesLevel += "" + val;
					}
					else
					{
						abilitiesLevel += "/" + val;
					}
				}
			}
			
			UsedWeaponsLevel = "";
			
			string weapons = "";
			if (UseWeapons != null)
			{
				foreach (var value in UseWeapons)
				{
					if (string.IsNullOrEmpty(weapons))
					{
						weapons += value;
						// Weapon levels are the upgrade level plus two, while HeroStats uses plus
						// one. A gun at upgrade level 1 reports 3.
						UsedWeaponsLevel += "" + (PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(value).GetCurrentLevel() + 2);
					}
					else
					{
						weapons += "/" + value;
						UsedWeaponsLevel += "/" + (PlayFabUpgradeCharacteristicsCtrl.GetUpgradeItem(value).GetCurrentLevel() + 2);
					}
				}
			}

			string consumables = "";
			if (Consumables != null)
			{
				foreach (var key in Consumables.Keys)
				{
					if (string.IsNullOrEmpty(consumables))
					{
						consumables += key;
					}
					else
					{
						consumables += "/" + key;
					}
				}
			}

			string consumablesLevel = "";
			if (Consumables != null)
			{
				foreach (var val in Consumables.Values)
				{
					if (string.IsNullOrEmpty(consumablesLevel))
					{
						consumablesLevel += "" + val;
					}
					else
					{
						consumablesLevel += "/" + val;
					}
				}
			}

			// Only the support ids are sent, since their zero counters are never incremented here.
			// The separate SupportCount string comes from the caller.
			string support = "";
			if (Support != null)
			{
				foreach (var key in Support.Keys)
				{
					if (string.IsNullOrEmpty(support))
					{
						support += key;
					}
					else
					{
						support += "/" + key;
					}
				}
			}

			Metrica.Metrica.ReportEventHeroSpawn(Hero, abilities, abilitiesLevel,
				weapons, FirstAidKit, consumables, consumablesLevel, LobbyId,
				Damage, IncomingDamage, HardRespawn.ToString(), support,
				SupportCount, HeroStats, UsedWeaponsLevel, Coins, SpawnCount);

			// Cleared here so that the paid-respawn flag covers exactly one report.
			HardRespawn = false;

			// RemoveData also sets isDeath, so the next unit creation starts a new life even
			// without OnDeath.
			RemoveData();
		}

		protected void RemoveData()
		{
			Damage = 0;
			IncomingDamage = 0;
			isDeath = true;

			// Collections are cleared rather than replaced, and StartNewHero replaces them only
			// when the unit has an equipment aspect.
			Support?.Clear();
			SupportCount = "";

			Coins = 0;

			HeroStats = "";

			LobbyId = "";
			Hero = "";
			Abilities?.Clear();
			UseWeapons?.Clear();
			FirstAidKit = 0;
			Consumables?.Clear();
		}

		public void Release(IGameObject owner)
		{
			// The coin handler is always removed, so coin gains go uncounted until the next
			// StartNewHero or Subscriptions call adds it back.
			userObject.GetActiveAspect<IUserDataAspect>().OnMoneysCountChanged -= OnChangeCoins;
			if (owner != null)
			{
				if (owner.GetActiveAspect<IFireControlAspect>() != null)
				{
					owner.GetActiveAspect<IFireControlAspect>().OnChangeActiveGun -= OnChangeGun;
				}

				if (owner.GetActiveAspect<ICastSkillsAspect>() != null)
				{
					owner.GetActiveAspect<ICastSkillsAspect>().OnSkillStateChange -= OnSkillStateChange;
				}
				owner.GetActiveAspect<IDeathAspect>().OnDeath -= OnDeath;
			}

			if (userObject.GetActiveAspect<ICastSkillsAspect>() != null)
			{
				userObject.GetActiveAspect<ICastSkillsAspect>().OnSkillStateChange -= OnSkillStateChange;
			}
		}

		/// <summary>
		/// Final teardown. Releases the current unit if there is one, unhooks the respawn events
		/// attached in the constructor, and zeroes SpawnCount.
		/// </summary>
		public void ReleaseAspect()
		{
			if (userObject.GetUserControlledUnit() != null)
			{
				Release(userObject.GetUserControlledUnit());
			}

			userObject.GetActiveAspect<IUnitRespawnControlAspect>().OnUnitCreated -= OnUnitRespawn;
			userObject.GetActiveAspect<IUnitRespawnControlAspect>().OnRespawnByMoney -= OnRespawnByMoney;

			SpawnCount = 0;
		}
	}
}
