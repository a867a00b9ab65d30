/*
 * Configures an affector that hides an object's visual and, separately, its health bar, both on by
 * default. Unlike most configs here, CreateAffector passes the owner as well as this config to the
 * new HideVisualAffector.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Data;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "HideVisualAffector", menuName = "Configs/AffectorsConfigs/Other/HideVisualAffector")]
    [SerializeConfigInfo("Аффектор который будет скрывать визуал")]
    public class HideVisualAffectorConfig : AffectorConfig
    {
        [SerializeFieldName("IsHideVisual", "скрываем визуал, то есть персонажа партиклы на нем - для всех")]
        [SerializeField]
        public bool IsHideVisual = true;
        
        [SerializeFieldName("IsHideHealthBar", "скрываем хелс бар")]
        [SerializeField]
        public bool IsHideHealthBar = true;

        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new HideVisualAffector(this, owner);
        }
    }
}
