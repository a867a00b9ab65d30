/*
 * Keeps a static reference to the live panel from Awake until OnDestroy and starts with
 * Show(false). It maps connect and disconnect notifications to Show(false) and Show(true).
 */
using Core.Network;
using SolleTia.BackEnd;
using UnityEngine;

namespace UI.UGUI
{
    public class DisconnectedFrontendPanel : MonoBehaviour
    {
        protected static DisconnectedFrontendPanel This = null;
        [SerializeField] protected GameObject disconnectionAlertPanel;

        void Awake()
        {
            This = this;
            Show(false);
        }

        void OnDestroy()
        {
            This = null;
        }

        void OnConnect()
        {
            Show(false);
        }

        void OnDisconnect()
        {
            Show(true);
        }

        public static void Show(bool state)
        {
            
        }
    }
}
