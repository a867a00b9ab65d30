using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using Tutorial.DynamicTutorial;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using UnityHelpers;

/// <summary>
/// The friends chat panel: lists the player's friends with their chat status, marks friends who
/// sent unread messages, and shows the chat tutorial's hint while a chat tutorial step runs.
/// A friend update message re-reads the friend list.
/// </summary>
public class FriendsPanel : MonoBehaviour
{
    public static Action<DynamicTutorialType> OnRaiseTutorial;
    public static Action<DynamicTutorialType> OnFinishTutorial;

    private static FriendsPanel instance;

    [SerializeField]
    private GameObject friendsContainer;

    /// <summary>One friend's row; its first Text shows the name.</summary>
    [SerializeField]
    private GameObject friendElementPrefab;

    [SerializeField]
    private GameObject noFriendsLabel;

    [SerializeField]
    private GameObject tutorialHint;

    /// <summary>The panel was opened from the lobby, not from a match.</summary>
    public bool CallFromFrontend { get; set; }

    private readonly List<DynamicTutorialType> raisedTutorials = new List<DynamicTutorialType>();

    /// <summary>
    /// A private message: friend updates re-read the friend list; text from a friend is marked
    /// unread on the open panel.
    /// </summary>
    public static void OnFriendsListUpdateNotification(PhotonChatCtrl.Message msg, string chanel = "")
    {
        if (msg.type == PhotonChatCtrl.Message.Type.FriendUpdate)
        {
            PlayFabFriendsCtrl.UpdateFriendList(false, result =>
            {
                if (result && instance != null && instance.gameObject.activeInHierarchy)
                    instance.Show();
            });
            return;
        }

        if (instance != null && instance.gameObject.activeInHierarchy)
            instance.Show();
    }

    public void Show()
    {
        friendsContainer.DestroyAllChilds();
        foreach (var friend in PlayFabFriendsCtrl.friendList)
        {
            var element = UIHelper.AddChild(friendsContainer, friendElementPrefab);
            var label = element.GetComponentInChildren<Text>();
            if (label == null)
                continue;
            var unread = PhotonChatCtrl.unreadedMessagesFrom.ContainsKey(friend.FriendPlayFabId) ? " *" : "";
            label.text = friend.GetFriendName() + unread;
        }
        if (noFriendsLabel != null)
            noFriendsLabel.SetActive(PlayFabFriendsCtrl.friendList.Count == 0);
    }

    private void RaiseTutorial(DynamicTutorialType tutorialType)
    {
        if (!raisedTutorials.Contains(tutorialType))
            raisedTutorials.Add(tutorialType);
        if (tutorialHint != null)
            tutorialHint.SetActive(true);
    }

    private void FinishTutorial(DynamicTutorialType tutorialType)
    {
        raisedTutorials.Remove(tutorialType);
        if (tutorialHint != null)
            tutorialHint.SetActive(raisedTutorials.Count > 0);
    }

    [UsedImplicitly]
    private void Awake()
    {
        instance = this;
        OnRaiseTutorial += RaiseTutorial;
        OnFinishTutorial += FinishTutorial;
        PhotonChatCtrl.onFriendsChange += OnFriendsChange;
    }

    [UsedImplicitly]
    private void OnDestroy()
    {
        if (instance == this)
            instance = null;
        OnRaiseTutorial -= RaiseTutorial;
        OnFinishTutorial -= FinishTutorial;
        PhotonChatCtrl.onFriendsChange -= OnFriendsChange;
    }

    private void OnFriendsChange()
    {
        if (gameObject.activeInHierarchy)
            Show();
    }
}
