/*
 * A ScriptableObject asset, created from the Configs/AI editor menu, that holds a hand-edited
 * array of SkillConfigWithType entries for the Inspector.
 */
using Core.GameLogic.AI;
using UnityEngine;
using UnityAI = UnityEngine.AI;

namespace Core.AI
{
    [CreateAssetMenu(fileName = "ConfigOfSkillsWithTypes", menuName = "Configs/AI/ConfigOfSkillsWithTypes")]
    [System.Serializable]
    public class ConfigOfSkillsWithTypes : ScriptableObject
    {
        [Tooltip("Скиллы с указанными типами настраиваемые руками")]
        public SkillConfigWithType[] SkillConfigWithTypes;
    }
}
