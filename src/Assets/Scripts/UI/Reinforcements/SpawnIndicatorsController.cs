/*
 * Drives a fixed row of indicator images that show how many reinforcements of one kind are
 * spawned. Show and Hide toggle every indicator. EnableSpawnedIndicators colors the first N
 * indicators with the spawned color and the rest with the default color.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Reinforcements
{
    public class SpawnIndicatorsController : MonoBehaviour
    {
        [SerializeField] private Image[] spawnIndicators;

        [SerializeField] private Color spawnedIndicatorColor = Color.green;
        [SerializeField] private Color defaultStateIndicatorColor = Color.white;
        
        public void Show()
        {
            for (int i = 0; i < spawnIndicators.Length; i++)
            {
                spawnIndicators[i].gameObject.SetActive(true);
            }
        }

        public void Hide()
        {
            for (int i = 0; i < spawnIndicators.Length; i++)
            {
                spawnIndicators[i].gameObject.SetActive(false);
            }
        }

        public void EnableSpawnedIndicators(int count)
        {
            // Clamp so that larger counts fill every indicator. For example, 5 with 3 indicators
            // colors all 3 green, while 1 colors one green and two white.
            count = Mathf.Min(count, spawnIndicators.Length);
            for (int i = 0; i < count; i++)
            {
                spawnIndicators[i].color = spawnedIndicatorColor;
            }
            for (int i = count; i < spawnIndicators.Length; i++)
            {
                spawnIndicators[i].color = defaultStateIndicatorColor;
            }
        }
    }
}
