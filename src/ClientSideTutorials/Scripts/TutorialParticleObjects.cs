/*
 * Plays the attached particle system each time the object is enabled and deactivates the object
 * timeToSleep seconds later. Re-enabling the object replays the effect with a fresh timer.
 */
using UnityEngine;

namespace ClientSideTutorials.Scripts
{
    public class TutorialParticleObjects : MonoBehaviour
    {
        [SerializeField]
        private float timeToSleep = 2f;

        private float nextSleepTimeToSleep;


        private void OnEnable()
        {
            nextSleepTimeToSleep = Time.time + timeToSleep;

            GetComponent<ParticleSystem>().Play();
        }

        private void Update()
        {
            if (nextSleepTimeToSleep > Time.time)
            {
                return;
            }

            gameObject.SetActive(false);
        }
    }
}
