/*
 * Tutorial step that holds a list of per-bridge settings. Each entry names a bridge capture point
 * and carries flags to open it, save its state or load it. A static dictionary, shared by every
 * instance, maps string keys to object arrays.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial.Actions
{
public class TutorialAction_Bridge : TutorialAction
{
    public List<BridgeAction> actions = new List<BridgeAction>();

    public override void StartAction()
    {
    }

    /// <summary>
    /// Static, so entries stay across all TutorialAction_Bridge instances for as long as the class
    /// is loaded.
    /// </summary>
    private static Dictionary<string, object[]> savedState = new Dictionary<string, object[]>();

    [System.Serializable]
    public class BridgeAction:System.Object
    {
        public string bridgeCapturePointName;
        public bool openBridge;

        public bool saveState;
        public bool loadState;
    }
}
}
