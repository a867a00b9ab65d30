/*
 * Keeps one pooled status bar in step with a game object's health. Initialize subscribes to the
 * owner's health, extra-health, rage, affector, team and ownership events and draws the bars once.
 * From then on the handlers redraw them, sharing preHealth and extraHealth so that damage taken
 * out of extra health leaves the main bar unchanged. Update hides the content whenever the bounds
 * test on the anchored position fails. OnRelease and OnObjectDestroy each detach part of those
 * handlers.
 */
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Extensions;
using Core;
using Core.GameLogic;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.HealthAspects;
using Core.GameLogic.GameModes;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Guns;
using JetBrains.Annotations;
using UnityEngine;
using Debug = Core.Debug;

namespace Assets.Scripts.UI.Healthbars
{
    using AffectorsIcon;

    public class UIPlayerStatusBarElement : UIAttachedElement, IPoolObject, IAutoReleasable<UIPlayerStatusBarElement>
    {
        [SerializeField]
        [UsedImplicitly]
        private GameObject content;

        [SerializeField]
        [UsedImplicitly]
        private Color allyColor = Color.green;

        [SerializeField]
        [UsedImplicitly]
        private Color yourColor = Color.green;

        [SerializeField]
        [UsedImplicitly]
        private Color enemyColor = Color.red;

        [SerializeField]
        [UsedImplicitly]
        private UIHealthBar healthBar;

        [SerializeField]
        [UsedImplicitly]
        private UIHealthBar manaBar;

        [SerializeField]
        [UsedImplicitly]
        private UIHealthBar extraHealthBar;

        [SerializeField]
        [UsedImplicitly]
        private UICastBar castBar;

        [SerializeField]
        [UsedImplicitly]
        private UIPlayerName playerName;

        [SerializeField]
        [UsedImplicitly]
        private UIReloadingBar reloadingBar;

        [SerializeField]
        [UsedImplicitly]
        private UIPlayerAffectorIcon playerAffectorIcon;

        [SerializeField]
        [UsedImplicitly]
        private UIPlayerWaterCollector playerWaterCollector;

        private Transform playerTransform;

        private HealthAspect healthAspect;
        private Canvas canvas;
        private bool inBounds = true;

        private HealthVisualAspectConfig healthVisualConfig;

        private IRageAspect rageAspect;
        private IReceiveAffectorAspect receiveAffectorAspect;
        private ContentAABBHelper contentAABBHelper;
        /// <summary>
        /// The visibility last asked for through SetActiveContent, kept so Update can apply it
        /// again when inBounds flips.
        /// </summary>
        private bool isVisible = true;
        /// <summary>
        /// Last health value seen while extra health is active; SetHealthBarValue compares each new
        /// value with it to decide whether a drop comes out of extra health.
        /// </summary>
        private float preHealth;
        /// <summary>
        /// The part of current health still counted as extra health, subtracted before the main bar
        /// is drawn.
        /// </summary>
        private float extraHealth;
        /// <summary>
        /// Looked up only while still null, so the first Initialize caches it and later reuses of
        /// this pooled element keep that value.
        /// </summary>
        private DeathMatchMode deathMatchMode;

        /// <summary>
        /// Raised by Release with this element; returning it to a pool is left to the subscribers.
        /// </summary>
        public event System.Action<UIPlayerStatusBarElement> OnNeedRelease;

        /// <summary>
        /// The fields must be set before the first OnTeamChanged call, which returns early while
        /// healthAspect is null. rageAspect must also be fetched before that call so it can
        /// subscribe the rage bar.
        /// </summary>
        [UsedImplicitly]
        public void Initialize(HealthAspect healthAspect, Canvas canvas, HealthVisualAspectConfig newHealthVisualConfig)
        {
            this.canvas = canvas;
            this.healthAspect = healthAspect;
            healthVisualConfig = newHealthVisualConfig;

            // Both handlers run on each health change: one redraws the main bar, the other the
            // extra-health bar.
            healthAspect.OnHealthChange += SetHealthBarValue;
            healthAspect.OnHealthChange += SetExtraHealthBarValue;
            healthAspect.ExtraHealth.OnChangeValue += OnChangeExtraHealth;

            // Draws the current values once with force set, because the handlers only run on later
            // changes.
            SetHealthBarValue(healthAspect.CurrentHealth, true);
            SetExtraHealthBarValue(healthAspect.CurrentHealth, true);

            healthAspect.Owner.OnDestroyGameObject += OnObjectDestroy;
            healthAspect.Owner.OnChangeBelongToUser += OnChangeBelongToUser;
            rageAspect = healthAspect.Owner.GetActiveAspect<IRageAspect>();

            receiveAffectorAspect = healthAspect.Owner.GetActiveAspect<IReceiveAffectorAspect>();
            if (receiveAffectorAspect != null)
            {
                receiveAffectorAspect.OnAddAffector += OnAddAffector;
                receiveAffectorAspect.OnRemoveAffector += OnRemoveAffector;
            }

            var teamAspect = healthAspect.Owner.GetActiveAspect<ITeamAspect>();
            if (teamAspect != null)
            {
                teamAspect.OnTeamChanged += OnTeamChanged;
            }

            // Without a team aspect the bar takes the local user's team, or Team0 when there is no
            // local user.
            var team = teamAspect != null ? teamAspect.Team : SharedSingletons.Game.InGameUsers.LocalUser?.Team ?? Team.Team0;
            OnTeamChanged(team, healthAspect.Owner);

            if (deathMatchMode == null)
            {
                deathMatchMode = SharedSingletons.Game.ModeData as DeathMatchMode;
            }

            // The water collector is hidden and prepared only in death match mode.
            if (deathMatchMode != null)
            {
                playerWaterCollector.Initialize();
            }

            contentAABBHelper = new ContentAABBHelper(canvas.transform as RectTransform, transform as RectTransform, false);
            InternalInitialize(healthAspect);

            // Skipped when the reloadingBar field is null.
            reloadingBar?.Initialize(healthAspect.Owner);
        }

        public void ShowCastBar(float time)
        {
            castBar.Show(true, time);
        }

        public void HideCastBar()
        {
            castBar.Show(false, 0);
        }

        /// <summary>
        /// The content shows only when both flags hold; for example, status true with inBounds
        /// false keeps it hidden.
        /// </summary>
        public void SetActiveContent(bool status)
        {
            isVisible = status;
            content.SetActive(isVisible && inBounds);
        }

        public void OnTake() { }
        /// <summary>
        /// Detaches the health, extra-health, ownership, rage and affector handlers and releases
        /// the affector icons and the reloading bar before the element is reused.
        /// </summary>
        public void OnRelease()
        {
            if (healthAspect != null)
            {
                healthAspect.OnHealthChange -= SetHealthBarValue;
                healthAspect.OnHealthChange -= SetExtraHealthBarValue;
                healthAspect.ExtraHealth.OnChangeValue -= OnChangeExtraHealth;
                healthAspect.Owner.OnChangeBelongToUser -= OnChangeBelongToUser;
            }

            if (rageAspect != null)
            {
                rageAspect.OnRageChanged -= SetRageBarValue;
            }

            if (receiveAffectorAspect != null)
            {
                receiveAffectorAspect.OnAddAffector -= OnAddAffector;
                receiveAffectorAspect.OnRemoveAffector -= OnRemoveAffector;
            }

            if (playerAffectorIcon != null)
            {
                playerAffectorIcon.Release();
            }

            reloadingBar?.Release();
        }

        /// <summary>
        /// Passes the release request to OnNeedRelease subscribers instead of releasing the element
        /// here.
        /// </summary>
        protected override void Release()
        {
            OnNeedRelease.SafeInvoke(this);
        }

        [UsedImplicitly]
        protected override void Update()
        {
            base.Update();

            var newInBounds = contentAABBHelper.TestAABB(AnchoredPosition);
            // The content is toggled only when the bounds result changes, not on every frame.
            if (inBounds != newInBounds)
            {
                inBounds = newInBounds;
                SetActiveContent(isVisible);
            }
        }

        /// <summary>
        /// Resets the tracking so the main bar shows current health minus extra health. For
        /// example, current 120 with extra 20 draws 100 against max health. When extra health falls
        /// to 0, both tracked values are reset to 0.
        /// </summary>
        private void OnChangeExtraHealth(float extraHealth)
        {
            preHealth = healthAspect.CurrentHealth;
            this.extraHealth = extraHealth;
            healthBar.SetValue(healthAspect.CurrentHealth - extraHealth, healthAspect.MaxHealth.CurrentValue, true);
            if (extraHealth == 0)
            {
                preHealth = 0;
                this.extraHealth = 0;
            }
        }

        /// <summary>
        /// Recomputes ally status, the name label, the rage bar and the colours for the owner's
        /// team; an exception is logged instead of leaving the event handler.
        /// </summary>
        private void OnTeamChanged(Team team, IGameObject gameObject)
        {
            try
            {
                if (healthAspect == null)
                {
                    return;
                }

                var localUser = SharedSingletons.Game.InGameUsers.LocalUser;

                bool isAlly;
                // Stays true when there is no local user, and otherwise is true only when the
                // owner is the local user. It is passed as UIPlayerName's isLocalPlayer, which
                // hides the label.
                var isInTutorialMode = true;
                string userName = "";
                if (localUser == null)
                {
                    Debug.Log("User are null! Is this tutorial?");
                    isAlly = team == Team.Team0;
                }
                else
                {
                    isAlly = team.IsAlly(localUser.Team);

                    var inGameUser = SharedSingletons.Game.InGameUsers.Get(healthAspect.Owner.UserId);
                    // Empty when names are hidden or the owner has no in-game user entry.
                    userName = healthVisualConfig.ShowName ? inGameUser != null ? inGameUser.InGameUserModel.UserName : "" : "";

                    isInTutorialMode = localUser.UniqueId == healthAspect.Owner.UserId;
                }

                playerName.Initialize(userName, isAlly, isInTutorialMode, healthVisualConfig.ShowName);

                var isNeedShowRageBar = healthVisualConfig.ShowRage && rageAspect != null;
                manaBar.gameObject.SetActive(isNeedShowRageBar);
                if (isNeedShowRageBar)
                {
                    // This can run again on each team change, so any earlier subscription is
                    // removed before adding one.
                    rageAspect.OnRageChanged -= SetRageBarValue;
                    rageAspect.OnRageChanged += SetRageBarValue;
                    SetRageBarValue(rageAspect.CurrentRage);
                }

                // The extra-health bar follows the same switch as the rage bar.
                extraHealthBar.gameObject.SetActive(isNeedShowRageBar);
                SetColorHealthBar(isAlly, gameObject.BelongsToUser);
                playerWaterCollector.SetColor(isAlly ? allyColor : enemyColor);
            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex);
            }
        }

        /// <summary>
        /// Recolours the health bar when ownership changes; it does nothing when the owner has no
        /// team aspect.
        /// </summary>
        private void OnChangeBelongToUser(bool isBelongToUser)
        {
            if (healthAspect != null && healthAspect.Owner.GetActiveAspect<ITeamAspect>() != null)
            {
                // With no local user, Team0 counts as allied, as in OnTeamChanged.
                var team = healthAspect.Owner.GetActiveAspect<ITeamAspect>().Team;
                var localUser = SharedSingletons.Game.InGameUsers.LocalUser;
                var isAlly = localUser == null ? team == Team.Team0 : team.IsAlly(localUser.Team);
                SetColorHealthBar(isAlly, isBelongToUser);
            }
        }

        /// <summary>
        /// Allies get yourColor when the object belongs to the user and allyColor otherwise;
        /// enemies always get enemyColor.
        /// </summary>
        private void SetColorHealthBar(bool isAlly, bool isBelongToUser)
        {
            if (isAlly)
            {
                healthBar.SetColor(isBelongToUser ? yourColor : allyColor);
                return;
            }

            healthBar.SetColor(enemyColor);
        }

        /// <summary>
        /// Fetches the rage and affector aspects from the owner again, stores them back into the
        /// fields and detaches from them. It also detaches the destroy and team handlers, which
        /// OnRelease leaves attached.
        /// </summary>
        private void OnObjectDestroy(IGameObject gameObject)
        {
            healthAspect.Owner.OnDestroyGameObject -= OnObjectDestroy;
            rageAspect = healthAspect.Owner.GetActiveAspect<IRageAspect>();
            if (rageAspect != null)
            {
                rageAspect.OnRageChanged -= SetRageBarValue;
            }

            var teamAspect = healthAspect.Owner.GetActiveAspect<ITeamAspect>();
            if (teamAspect != null)
            {
                teamAspect.OnTeamChanged -= OnTeamChanged;
            }

            receiveAffectorAspect = healthAspect.Owner.GetActiveAspect<IReceiveAffectorAspect>();
            if (receiveAffectorAspect != null)
            {
                receiveAffectorAspect.OnAddAffector -= OnAddAffector;
                receiveAffectorAspect.OnRemoveAffector -= OnRemoveAffector;
            }
        }

        private void SetHealthBarValue(float value)
        {
            SetHealthBarValue(value, false);
        }

        private void SetExtraHealthBarValue(float value)
        {
            SetExtraHealthBarValue(value, false);
        }

        /// <summary>
        /// With extra health active, a rise above preHealth redraws the main bar minus extraHealth,
        /// while a drop or an equal value is taken out of extraHealth and the main bar is not
        /// touched. Example: preHealth 120, extraHealth 20 and a new value of 110 give extraHealth
        /// 10 and preHealth 110, and the bar stays at 100.
        /// </summary>
        private void SetHealthBarValue(float value, bool force)
        {
            if (healthAspect == null)
            {
                return;
            }

            if (healthAspect.ExtraHealth.CurrentValue > 0)
            {
                if (preHealth < value)
                {
                    preHealth = value;
                    healthBar.SetValue(value - extraHealth, healthAspect.MaxHealth.CurrentValue, force);
                }
                else
                {
                    extraHealth -= (preHealth - value);
                    preHealth = value;
                }
            }
            else
            {
                healthBar.SetValue(value, healthAspect.MaxHealth.CurrentValue, force);
            }
        }

        /// <summary>
        /// Draws the whole current health value on the extra-health bar against max health.
        /// </summary>
        private void SetExtraHealthBarValue(float value, bool force)
        {
            if (healthAspect == null)
            {
                return;
            }

            extraHealthBar.SetValue(value, healthAspect.MaxHealth.CurrentValue, force);
        }

        /// <summary>
        /// Rage is drawn on the mana bar against the rage aspect's own maximum.
        /// </summary>
        private void SetRageBarValue(float value)
        {
            if (rageAspect == null)
            {
                return;
            }

            manaBar.SetValue(value, rageAspect.MaxRage.CurrentValue, false);
        }

        /// <summary>
        /// Returns early on null. Otherwise it shows the content and passes the canvas and the
        /// owner's transform to the inherited Initialize overload.
        /// </summary>
        private void InternalInitialize(HealthAspect healthAspect)
        {
            if (healthAspect == null)
            {
                return;
            }

            SetActiveContent(true);
            playerTransform = healthAspect.transform;

            Initialize(canvas, playerTransform, 0);
        }

        /// <summary>
        /// Affectors whose config has no icon are ignored here and in OnRemoveAffector.
        /// </summary>
        protected void OnAddAffector(IAffector affector)
        {
            if (affector.Config.IconAffector == null)
            {
                return;
            }

            playerAffectorIcon.Show(affector);
        }

        protected void OnRemoveAffector(IAffector affector)
        {
            if (affector.Config.IconAffector == null)
            {
                return;
            }

            playerAffectorIcon.Hide(affector);
        }

        private void OnWaterBottlesCountChanged(short uniqueId, int currentCount)
        {
            if (healthAspect.Owner.UserId == uniqueId)
            {
                playerWaterCollector.ShowCurrentWaterBottles(currentCount);
            }
        }
    }
}
