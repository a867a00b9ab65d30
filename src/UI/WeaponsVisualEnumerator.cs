using SolleTia.BackEnd;
using SolleTia.BackEnd.Inventory;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UI.UGUI;

namespace UI
{
    /// <summary>
    /// Перебор оружий для отображения.
    /// </summary>
    public class WeaponsVisualEnumerator : MonoBehaviour
    {
        #region static

        /// <summary>
        /// The most recently started instance; UpdateElementVisual refreshes only this one.
        /// </summary>
        private static WeaponsVisualEnumerator instance;

        #endregion

        #region open variables

        /// <summary>
        /// Интервал перебора оружия в секундах.
        /// </summary>
        [SerializeField] private float weaponsChangeDelay = 5;

        #endregion

        #region closed variables

        /// <summary>
        /// Оружие перебираемого персонажа.
        /// </summary>
        private List<PlayFabGunData> gunsInSlots;

        /// <summary>
        /// Текущее отображаемое оружие.
        /// </summary>
        private PlayFabGunData currentGun;

        /// <summary>
        /// Счётчик интервала времени перебора оружия.
        /// </summary>
        private float currentTimer;

        #endregion

        #region mono behaviour logic

        /// <summary>
        /// Подписка на необходимые события.
        /// </summary>
        private void Start()
        {
            // Subscribes in Start rather than Awake, so events raised before the first frame do
            // not reach this component.
            instance = this;

            PlayFabEquipmentCtrl.OnUpdateCharacter += OnUpdateCharacter;
            PlayFabEquipmentCtrl.onUpdateEquipment += OnUpdateCharacter;

            SetCharacter();
        }

        /// <summary>
        /// Отписка от нужных событий.
        /// </summary>
        private void OnDestroy()
        {
            PlayFabEquipmentCtrl.OnUpdateCharacter -= OnUpdateCharacter;
            PlayFabEquipmentCtrl.onUpdateEquipment -= OnUpdateCharacter;

            if (instance == this)
            {
                instance = null;
            }
        }

        /// <summary>
        /// Обновлякт текущее оружие.
        /// </summary>
        private void Update()
        {
            // With zero or one gun there is nothing to cycle.
            if (gunsInSlots == null || gunsInSlots.Count <= 1)
            {
                return;
            }

            // The timer is held at zero outside the lobby, so a full delay passes after returning
            // before the next switch.
            if (UIPanelsHandler.InLobby == false)
            {
                currentTimer = 0;
                return;
            }

            currentTimer += Time.deltaTime;

            if (currentTimer > weaponsChangeDelay)
            {
                currentTimer = 0;
                ChangeCurrentGun();
            }
        }

        #endregion

        #region private

        /// <summary>
        /// Коллбэк на изменение чего-либо связанное с персонажем.
        /// </summary>
        private void OnUpdateCharacter()
        {
            SetCharacter();
        }

        /// <summary>
        /// Обновляет информацию о персонаже.
        /// </summary>
        public static void UpdateElementVisual()
        {
            if (instance != null)
            {
                instance.SetCharacter();
            }
        }

        /// <summary>
        /// Устанавливает параметры персонажа для отображения на слоте 
        /// </summary>
        private void SetCharacter()
        {
            try
            {
                currentTimer = 0;
                // Any exception while reading slots is logged so that an equipment event does not
                // break the handler chain.
                gunsInSlots = EquipmentManager.GetAllGunsInSlots();
                SetFirstGun();
            }
            catch (System.Exception exception)
            {
                Debug.LogError("Error while set weapons! " + exception.Message + " " + exception.StackTrace);
            }
        }

        /// <summary>
        /// Устанавливает первое оружие для отображения.
        /// </summary>
        private void SetFirstGun()
        {
            if (gunsInSlots == null || gunsInSlots.Count <= 0)
            {
                return;
            }

            currentGun = gunsInSlots[0];
            ApplyCurrentGunVisual(currentGun);
        }

        /// <summary>
        /// Переключает текущее отображаемое оружие.
        /// </summary>
        private void ChangeCurrentGun()
        {
            // If currentGun is no longer in the list, IndexOf gives -1 and cycling restarts at
            // index 0.
            int index = gunsInSlots.IndexOf(currentGun);
            index = (index + 1) % gunsInSlots.Count;

            currentGun = gunsInSlots[index];
            ApplyCurrentGunVisual(currentGun);
        }

        /// <summary>
        /// Обновляет визуал в соответствии с переключённым оружием.
        /// </summary>
        private void ApplyCurrentGunVisual(PlayFabGunData gun)
        {
            // Guns with no item id are skipped without changing what is shown.
            if (string.IsNullOrEmpty(gun.ItemId))
            {
                return;
            }

            EquipmentManager.CurrentVisualGun = gun.ItemId;
            EquipmentSlotsController.SetActiveSelectedWeaponIndicator(gun.ItemId);
            WindowManager.GetWindow<MatchSlotsHolder>()?.MatchSlots?.UpdateLobbyPlayerVisualWithWeapon(gun.ItemId);
        }

        #endregion
    }
}
