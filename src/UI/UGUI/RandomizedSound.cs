using Assets.Scripts.UI;
using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// A sound of a UI object (a chest's knock, say) that plays one of its clips, picked at random
    /// each time, over whatever else the interface plays.
    /// </summary>
    public class RandomizedSound : MonoBehaviour
    {
        [SerializeField] private AudioClip[] clips = new AudioClip[0];

        public void PlayRandomizedSound()
        {
            if (clips.Length == 0)
            {
                return;
            }

            GuiSoundsController.PlayClip(clips[Random.Range(0, clips.Length)], GuiSoundsController.Chanel.Main, false, false);
        }
    }
}
