// The start's copy of the "menu" scene: the match panel's mode carousel and the list of friends that the party invites.
using UI.UGUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI.Extensions;

namespace Player
{
    public static partial class MenuScene
    {
        /// <summary>
        /// The match panel's mode carousel: a scroll snap whose pages are the match types' tiles, with the event trigger
        /// that the carousel adds its drag to; its pagination's container and prefab are filled with the scene.
        /// </summary>
        private static MapSelectorBannerHolder ModeCarousel(GameObject matchPanel)
        {
            GameObject holder = NewObject(nameof(MapSelectorBannerHolder), matchPanel.transform, true, typeof(RectTransform), typeof(MapSelectorBannerHolder));
            GameObject snap = NewObject("scrollSnap", holder.transform, true, typeof(RectTransform), typeof(HorizontalScrollSnap), typeof(EventTrigger));
            var carousel = holder.GetComponent<MapSelectorBannerHolder>();
            BootScenes.Set(carousel, "scrollSnap", snap.GetComponent<HorizontalScrollSnap>());
            BootScenes.Set(carousel, "handlersContainer", snap);
            return carousel;
        }

        /// <summary>The friends' list of the window that picks a friend to invite: an entry a friend, a button with the friend's name.</summary>
        private static void FriendsToInvite(GameObject chooseFriend)
        {
            BootScenes.Set(chooseFriend.GetComponent<ChooseFriendPanel>(), "friendElementPrefab", Prefab("FriendEntry", typeof(UnityEngine.UI.Button), typeof(FriendUnit)));
        }
    }
}
