/*
 * MonoBehaviour holding an Inspector-assigned UIPlayerPreviewFramesCtrl reference; its private
 * helper writes a Unity error log when called.
 */
using Assets.Scripts.UI.ResultScreen;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.UI.LoadingScreen
{
    public class UITeamPlayersShower : MonoBehaviour
    {
        [SerializeField] UIPlayerPreviewFramesCtrl frameCtrl;

        void UpdateInGameUsers()
        {
            Debug.LogError("REMOVEDD");
        }

        void Start()
        {

        }
    }
}
