/*
 * Decides which in-game assistant hints are shown for the local player's unit. Assistant
 * components add themselves through static Register methods on the single live instance and remove
 * themselves through the matching Deregister methods. Update polls on two independent countdowns.
 * One pass covers defend consumables. The other covers attack abilities, attack consumables, the
 * ultimate and the sword reminder. The attack pass shows hints only when a visible target that is
 * neither allied nor a barrel is in range. It then highlights the registered attack ability with
 * the best configured priority, or falls back to ready attack consumables. A countdown parked at
 * float.MaxValue keeps its pass idle until a registration arms it.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Abilities;
using Core.AI;
using Core.GameLogic;
using Core.GameLogic.AI;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.CaptureAspects;
using Core.GameLogic.Aspects.FireAspects;
using Core.GameLogic.Configures;
using Core.GameLogic.Data;
using Core.GameLogic.GameModes;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Guns;
using Core.Groups;
using Core.Helpers;
using static Core.SharedSingletons;
using InGameTutorialsAssistants.AbilityAssistants;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using UnityEngine;

namespace InGameTutorialsAssistants
{
    
    public class InGameAssistantsController : MonoBehaviour
    {
        #region Lists

        /// <summary>
        /// Filled and emptied only through the static Register/Deregister methods. A List allows
        /// duplicates, and each Deregister call removes one occurrence.
        /// </summary>
        private List<DefendConsumablesAssistantLogic> defendConsumables = new List<DefendConsumablesAssistantLogic>();
        private List<AttackConsumablesAssistantLogic> attackConsumables = new List<AttackConsumablesAssistantLogic>();
        private List<AttackAbilitiesAssistantLogic> attackAbilities = new List<AttackAbilitiesAssistantLogic>();

        /// <summary>
        /// Single slot: a later registration replaces the earlier one.
        /// </summary>
        private UltimatesAssistantLogic ultimateAbility;
        /// <summary>
        /// Lazily filled cache of CalculateAttackSkillPriority results, where a smaller number
        /// wins. Entries are never removed, so the first value computed for a config is kept for
        /// the controller's lifetime.
        /// </summary>
        private Dictionary<SkillConfig, int> skillsWithPriorities = new Dictionary<SkillConfig, int>();
        
        private UseAbilitiesAssistant useAbilitiesAssistant;
        private SwordWeaponAssistant swordAssistant;
        /// <summary>
        /// Attack skill chosen on the previous attack pass. It is compared with the new choice to
        /// tell UseAbilitiesAssistant whether the choice repeated, and it is reset to null whenever
        /// attack hints are cleared.
        /// </summary>
        private SkillConfig lastResultSkill;

        #endregion

        #region Global variables

        /// <summary>
        /// Set true in Awake and read by SwordWeaponAssistant, which clears it after showing its
        /// cloud once. Later sword reminders then appear without the cloud.
        /// </summary>
        public static bool AllowShowCloud;
        /// <summary>
        /// While this is null, every static Register/Deregister call returns without effect, so
        /// components registering before Awake or after OnDestroy are not recorded.
        /// </summary>
        private static InGameAssistantsController Instance { get; set; }

        #endregion

        #region Update variables
        private const float AttackAbilitiesDelay = 1f;
        /// <summary>
        /// Countdown in seconds, decremented each frame. It starts parked at float.MaxValue so the
        /// attack pass stays idle until an attack element registers.
        /// </summary>
        private float nextUpdateAttackAbility = float.MaxValue;
        private const float DefendAbilitiesDelay = .6f;
        /// <summary>
        /// Same scheme for the defend pass, armed by the first defend registration.
        /// </summary>
        private float nextUpdateDefendAbility = float.MaxValue;
        #endregion

        #region ConfigVariables

        /// <summary>
        /// Ordered source of attack priorities walked by CalculateAttackSkillPriority.
        /// </summary>
        [SerializeField] private ConfigOfSkillsWithTypes configOfSkills;

        /// <summary>
        /// Maximum distance between the unit and a target for attack hints to appear; see
        /// IsTargetFinded.
        /// </summary>
        [SerializeField] private float distanceToCastAbilities = 15;
        #endregion

        #region UnityFunctions
        [UsedImplicitly]
        private void Awake()
        {
            Instance = this;
            AllowShowCloud = true;

        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            Instance = null;
        }

        private void Update()
        {

            // Both countdowns tick every frame, and the body runs only once either reaches zero.
            // For example, with both freshly armed at 0.6 s and 1 s, the first frame past 0.6 s
            // runs only the defend pass, and the attack pass follows about 0.4 s later.
            nextUpdateDefendAbility -= Time.deltaTime;
            nextUpdateAttackAbility -= Time.deltaTime;
            if (nextUpdateDefendAbility > 0 && nextUpdateAttackAbility > 0)
                return;

            // Null when there is no local user, user object or controlled unit. In that case each
            // expired pass just hides its hints and re-arms its countdown.
            var unit = Game.InGameUsers.LocalUser?.UserObject?.GetUserControlledUnit();

            if (unit == null)
            {
                if (nextUpdateDefendAbility <= 0)
                {
                    nextUpdateDefendAbility = DefendAbilitiesDelay;
                    foreach (var defendAbility in defendConsumables)
                    {
                        defendAbility.SetAssistantObjectState(false);
                    }
                }

                if (nextUpdateAttackAbility <= 0)
                {
                    nextUpdateAttackAbility = AttackAbilitiesDelay;
                    DisableAttackElements();
                    if (swordAssistant != null)
                        swordAssistant.UpdateWeaponButton(false);
                }

                return;
            }

            if (nextUpdateDefendAbility <= 0)
            {
                nextUpdateDefendAbility = DefendAbilitiesDelay;
                // Each defend consumable is hidden unless the unit has a ready skill with its
                // PlayFabId. A ready consumable receives the health aspect and decides its own
                // state in UpdateLogic.
                var health = unit.GetActiveAspect<IHealthAspect>();
                var castSkills = unit.GetActiveAspect<ICastSkillsAspect>();
                foreach (var actualDeffenceAbility in defendConsumables)
                {
                    // If the unit has no cast-skills aspect, skill is null and the hint is hidden.
                    var skill = castSkills?.GetSkill(actualDeffenceAbility.SkillConfig.PlayFabId);
                    if (skill == null || !skill.IsReady)
                    {
                        actualDeffenceAbility.SetAssistantObjectState(false);
                        continue;
                    }

                    actualDeffenceAbility.UpdateLogic(health);
                }

            }
            
            //Attacks Update
            
            if (nextUpdateAttackAbility <= 0)
            {
                nextUpdateAttackAbility = AttackAbilitiesDelay;
                var attackCastSkills = unit.GetActiveAspect<ICastSkillsAspect>();
                // With no visible enemy in range, all attack hints are cleared and the sword
                // reminder is fed true, so it can appear after its own delay. A missing
                // cast-skills aspect also clears the hints, but then the sword is not fed true.
                // The return ends Update for this frame.
                var canShowTutorialMessage = IsTargetFinded(unit);

                if (!canShowTutorialMessage || attackCastSkills == null)
                {
                    if (!canShowTutorialMessage && swordAssistant != null)
                        swordAssistant.UpdateWeaponButton(true);
                    
                    DisableAttackElements();
                    return;
                }
                
                // A target exists, so the sword reminder is hidden and its delay restarted.
                if (swordAssistant != null)
                    swordAssistant.UpdateWeaponButton(false);

                // Requested on every attack pass that has a target; UltimatesAssistantLogic
                // additionally requires its button's cast state.
                if (ultimateAbility != null)
                    ultimateAbility.SetAssistantObjectState(true);
                
                var skills = attackCastSkills.GetActiveSkills(true);
                
                var lowestPriority = int.MaxValue;
                // Configs of the registered attack abilities; only active skills whose config is
                // in this list are candidates.
                List<SkillConfig> configs = new List<SkillConfig>();
                SkillConfig resultConfig = null;
                
                foreach (var attackSkill in attackAbilities)
                {
                    configs.Add(attackSkill.SkillConfig);
                }
                
                // Keeps the candidate with the smallest priority, and on ties the first one met
                // because the comparison is strict. With priorities 3 and 1, the skill at 1 wins.
                // A config missing from configOfSkills gets int.MaxValue, which never beats the
                // initial lowestPriority, so if every candidate is unlisted, resultConfig stays
                // null.
                foreach (var skill in skills)
                {
                    if (!configs.Contains(skill.Config)) 
                        continue;
                    
                    if(!skillsWithPriorities.ContainsKey(skill.Config))
                        skillsWithPriorities.Add(skill.Config, CalculateAttackSkillPriority(skill.Config));
                    
                    if (lowestPriority > skillsWithPriorities[skill.Config])
                    {
                        lowestPriority = skillsWithPriorities[skill.Config];
                        resultConfig = skill.Config;
                    }
                }

                // A chosen attack ability takes precedence: every attack consumable hint is hidden
                // and only the chosen ability's hint is shown.
                if (resultConfig != null)
                {
                    foreach (var actualAttackAbility in attackConsumables) //Consumables with lower priority
                    {
                        actualAttackAbility.SetAssistantObjectState(false);
                    }
                    
                    foreach (var actualAttackAbility in attackAbilities)
                    {
                        actualAttackAbility.SetAssistantObjectState(resultConfig == actualAttackAbility.SkillConfig);
                    }
                    
                    // Passes true only when the same skill was chosen on two consecutive attack
                    // passes.
                    if(useAbilitiesAssistant != null)
                        useAbilitiesAssistant.UpdateUseAbilitiesAssistant(lastResultSkill == resultConfig);
                    
                    lastResultSkill = resultConfig;
                    return;
                }
                
                // No attack ability qualified. Each attack consumable is shown if its skill is
                // ready, every attack ability hint is hidden, and lastResultSkill is left
                // unchanged.
                foreach (var actualAttackAbility in attackConsumables)
                {
                    var skill = attackCastSkills.GetSkill(actualAttackAbility.SkillConfig.PlayFabId);
                    actualAttackAbility.SetAssistantObjectState(skill != null && skill.IsReady);
                }

                foreach (var actualAttackAbility in attackAbilities)
                {
                    actualAttackAbility.SetAssistantObjectState(false);
                }

                if (useAbilitiesAssistant != null)
                    useAbilitiesAssistant.UpdateUseAbilitiesAssistant(false);

            }
            #endregion
            
        }
        
        /// <summary>
        /// Returns the 1-based position of elementConfig in a walk of configOfSkills. Only entries
        /// whose StateLogic is Attack, and within them groups whose SkillType is Attack, are
        /// counted, in declaration order. If one counted group lists A and B and the next lists C,
        /// then A gives 1, B gives 2 and C gives 3. Entries in skipped groups do not advance the
        /// counter, and unlisted configs give int.MaxValue.
        /// </summary>
        private int CalculateAttackSkillPriority(SkillConfig elementConfig)
        {
            var currentPriority = 0;
            foreach (var configWithType in configOfSkills.SkillConfigWithTypes)
            {
                if (configWithType.StateLogic != StateLogic.Attack)
                    continue;
               
                foreach (var skillsWithType in configWithType.SkillsWithTypes)
                {
                    if(skillsWithType.SkillType != SkillType.Attack)
                        continue;
                    
                    foreach (var skillWithPriority in skillsWithType.SkillsWithPriorities)
                    {
                        currentPriority++;

                        if (skillWithPriority.SkillConfig == elementConfig)
                            return currentPriority;
                    }
                }
            }
            
            return int.MaxValue;
        }
        
        /// <summary>
        /// Hides every attack-related hint, including the ultimate, and reports a non-repeated
        /// choice to UseAbilitiesAssistant. It also forgets the last chosen skill, so the next
        /// choice counts as new.
        /// </summary>
        private void DisableAttackElements()
        {
            foreach (var actualAttackAbility in attackAbilities)
            {
                actualAttackAbility.SetAssistantObjectState(false);
            }

            foreach (var attackConsumable in attackConsumables)
            {
                attackConsumable.SetAssistantObjectState(false);
            }

            if (ultimateAbility != null)
                ultimateAbility.SetAssistantObjectState(false);

            if (useAbilitiesAssistant != null)
                useAbilitiesAssistant.UpdateUseAbilitiesAssistant(false);

            lastResultSkill = null;
        }

        /// <summary>
        /// True when some object with a health aspect lies within distanceToCastAbilities, is
        /// neither a barrel nor allied to the unit, and has a fog-of-war aspect reporting it
        /// visible. Objects without that aspect never count. Once a match is found, the flag makes
        /// the remaining callbacks return immediately.
        /// </summary>
        protected bool IsTargetFinded(IGameObject unit)
        {
            bool isTargetFinded = false;
            Game.ModeData.ObjectsContainer.ForEach<IHealthAspect>(aspect =>
            {
                if (isTargetFinded)
                    return;

                if (aspect.Owner.GetGroups.Contains(ObjectGroup.Barrel))
                    return;
                
                if (MathHelper.IsPointOutsideDistance(unit.Position, aspect.Owner.Position, distanceToCastAbilities))
                    return;


                if (TeamRelations.Allied.IsValidFor(unit, aspect.Owner))
                    return;

                var visibleAspect = aspect.Owner?.GetActiveAspect<IFogOfWarActorAspect>();
                if (visibleAspect != null)
                {
                    if (visibleAspect.IsVisible)
                        isTargetFinded = true;
                }
            });

            return isTargetFinded;

        }

        #region Registartion

       
        
        /// <summary>
        /// Replaces any previous sword assistant and does not touch the attack countdown.
        /// </summary>
        public static void RegisterSwordAssistant(SwordWeaponAssistant logic)
        {
            if (Instance == null)
                return;

            Instance.swordAssistant = logic;

        }
        
        /// <summary>
        /// Clears the slot only when the caller is the one registered, so an older assistant
        /// deregistering cannot drop a newer one.
        /// </summary>
        public static void DeregisterSwordAssistant(SwordWeaponAssistant logic)
        {
            if (Instance == null)
                return;

            if (Instance.swordAssistant == logic)
                Instance.swordAssistant = null;
        }
        
        
        public static void RegisterUseAbilitiesAssistant(UseAbilitiesAssistant logic)
        {
            if (Instance == null)
                return;

            Instance.useAbilitiesAssistant = logic;

        }
        
        /// <summary>
        /// Clears the slot whichever instance calls.
        /// </summary>
        public static void DeregisterUseAbilitiesAssistant(UseAbilitiesAssistant logic)
        {
            if (Instance == null)
                return;

            Instance.useAbilitiesAssistant = null;
        }
        
        /// <summary>
        /// Every registration restarts the attack countdown at 1 s, which also postpones a pass
        /// that was about to run.
        /// </summary>
        public static void RegisterAttackAbility(AttackAbilitiesAssistantLogic logic)
        {
            if (Instance == null)
                return;

            Instance.attackAbilities.Add(logic);
            Instance.nextUpdateAttackAbility = AttackAbilitiesDelay;
        }
        
        /// <summary>
        /// The attack countdown keeps running even when both attack lists become empty.
        /// </summary>
        public static void DeregisterAttackAbility(AttackAbilitiesAssistantLogic logic)
        {
            if (Instance == null)
                return;

            if (Instance.attackAbilities.Contains(logic))
                Instance.attackAbilities.Remove(logic);

        }
        
        /// <summary>
        /// Arms the attack countdown, so an ultimate alone is enough to run the attack pass.
        /// </summary>
        public static void RegisterUltimateAbility(UltimatesAssistantLogic logic)
        {
            if (Instance == null)
                return;

            Instance.ultimateAbility = logic;
            Instance.nextUpdateAttackAbility = AttackAbilitiesDelay;

        }
        
        /// <summary>
        /// Parks the attack countdown at float.MaxValue only when no attack abilities or
        /// consumables remain.
        /// </summary>
        public static void DeregisterUltimateAbility(UltimatesAssistantLogic logic)
        {
            if (Instance == null)
                return;

            Instance.ultimateAbility = null;
            if(Instance.attackAbilities.Count + Instance.attackConsumables.Count == 0)
                Instance.nextUpdateAttackAbility = float.MaxValue;
        }
        
        public static void RegisterAttackConsumable(AttackConsumablesAssistantLogic logic)
        {
            if (Instance == null)
                return;

            Instance.attackConsumables.Add(logic);

            // Arms the countdown only when this makes the first attack element overall, so later
            // consumables do not postpone a pending pass.
            if (Instance.attackAbilities.Count + Instance.attackConsumables.Count == 1)
            {
                Instance.nextUpdateAttackAbility = AttackAbilitiesDelay;
            }

            
            
        }
        
        public static void DeregisterAttackConsumable(AttackConsumablesAssistantLogic logic)
        {
            if (Instance == null)
                return;

            if (Instance.attackConsumables.Contains(logic))
                Instance.attackConsumables.Remove(logic);

        }
        
        
        public static void RegisterDefendAbility(DefendConsumablesAssistantLogic logic)
        {
            if (Instance == null)
                return;

            Instance.defendConsumables.Add(logic);

            // The first defend registration arms the defend countdown; later registrations leave
            // it running.
            if (Instance.defendConsumables.Count == 1)
            {
                Instance.nextUpdateDefendAbility = DefendAbilitiesDelay;
            }
        }
        
        public static void DeregisterDefendAbility(DefendConsumablesAssistantLogic logic)
        {
            if (Instance == null)
                return;

            if (Instance.defendConsumables.Contains(logic))
                Instance.defendConsumables.Remove(logic);

            // With no defend consumables left, the defend pass is parked until the next
            // registration.
            if (Instance.defendConsumables.Count == 0)
                Instance.nextUpdateDefendAbility = float.MaxValue;

        }



        #endregion

    }
}
