/*
 * Connects a joystick to a stick tutorial assistant. It forwards press and release events and,
 * each frame, hands the assistant the current pressed state. Awake deactivates this GameObject
 * when the player's level exceeds maxLevel or a reference is missing, logging an error only for
 * missing references. Otherwise it subscribes to the joystick and initializes the assistant once.
 */
using Assets.Scripts.UI.PlayerControll;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using UnityEngine;

namespace InGameTutorialsAssistants.SticksAssistants
{
    
    public class InGameStickTutorialAssistant : MonoBehaviour
    {
        [SerializeField] private Joystick joystick;

        [SerializeField] private int maxLevel = 2;
        [SerializeField] private TutorialSticksAssistantShared sticksAssistantShared;

        private bool isJoystickDown;

        private void Awake()
        {
            if (PlayFabUserInfoCtrl.currentLevel > maxLevel)
            {
                DisableObject();
                return;
            }

            if (joystick == null)
            {
                DisableObject("Joystick not setted!", true);
                return;
            }

            if (sticksAssistantShared == null)
            {
                DisableObject("Stick assistant not setted!", true);
                return;
            }

            joystick.OnDown += OnJoystickDownAction;
            sticksAssistantShared.AwakeElement();
        }

        [UsedImplicitly]
        protected void OnDestroy()
        {
            joystick.OnDown -= OnJoystickDownAction;
        }

        private void OnJoystickDownAction(bool state)
        {
            var isDown = true;
            // Stored for Update; the assistant's per-frame logic does nothing while the stick is
            // held.
            isJoystickDown = state;
            
            if (state)
            {
                if (state == isDown)
                    OnJoystickDown();
            }
            else
            {
                OnJoystickUp();
            }
        }

        private void OnJoystickDown()
        {
            sticksAssistantShared.OnJoystickDown();
        }
        
        private void OnJoystickUp()
        {
            sticksAssistantShared.OnJoystickUp();
        }

        private void Update()
        {
            // Runs every frame; the base implementation returns at once while isJoystickDown is
            // true.
            sticksAssistantShared.UpdateLogic(isJoystickDown);
        }

        private void DisableObject(string text = "", bool showText = false)
        {
            if (showText)
                Debug.LogError(text);
            
            // Deactivating here also stops Update, so an early return from Awake leaves the
            // assistant unused.
            gameObject.SetActive(false);
        }
    }
}
