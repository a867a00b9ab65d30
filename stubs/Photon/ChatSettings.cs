// Stand-in for Photon Chat's settings asset (ChatSettings): the chat application id, from the asset the start or a test registers in Resources under "ChatSettings", else empty.
using UnityEngine;

public class ChatSettings : ScriptableObject
{
    private static ChatSettings instance;

    public string AppId = "";

    public static ChatSettings Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load<ChatSettings>("ChatSettings") ?? CreateInstance<ChatSettings>();
            }

            return instance;
        }
    }
}
