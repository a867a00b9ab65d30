/*
 * Asset-menu config that splits actions by a health-percentage threshold defaulting to 0. Per the
 * editor texts, one list is used when health is below the threshold and the other when it is
 * above. CreateAffector returns a new UseActionOnThePercentHealthAffector without passing the
 * owner.
 */
using System;
using Core.GameLogic.Aspects;
using UnityEngine;
using String = System.String;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "UseActionOnThePercentHealthAffector", menuName = "Configs/AffectorsConfigs/Other/UseActionOnThePercentHealthAffector")]
    public class UseActionOnThePercentHealthAffectorConfig : AffectorConfig
    {
        [SerializeField]
        [SerializeFieldName("PercentHealthOfTriggering", "процент хелсов, при котором будет срабатывать экшен")]
        public float PercentHealthOfTriggering = 0;
        
        [SerializeField]
        [SerializeFieldName("UseActionOnPercentHealth", "Юзаем экшен, если процент хелсов меньше необходимого условия")]
        public ActionConfig[] UseActionOnPercentHealthLess;

        [SerializeFieldName("UseActionOnPercentHealthMore", "Юзаем экшен, если процент хелсов больше необходимого условия")]
        [SerializeField]
        public ActionConfig[] UseActionOnPercentHealthMore;
        
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new UseActionOnThePercentHealthAffector(this);
        }
    }
}
