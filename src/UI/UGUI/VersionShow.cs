/*
 * Writes "v " and the build version from the connection settings into the Text on this object at
 * Start.
 */
using UnityEngine;
using UnityEngine.UI;
using static Core.Client;


namespace UI.UGUI
{
    public class VersionShow : MonoBehaviour
    {
        void Start () 
        {
            GetComponent<Text>().text = "v " + Settings.PlayFabConnectionData.BuildVersion;
        }
    }
}
