/*
 * Asset-menu config for an affector that, per its editor text, watches kills. It lists affectors
 * to apply and actions to create on a kill, plus a context sifter choosing which target receives
 * those affectors. CreateAffector returns a new CheckKillAffector on each call and ignores owner.
 */
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [System.Serializable]
    [SerializeConfigInfo("аффектор, который следит за убийствами")]
    [CreateAssetMenu(fileName = "CheckKillAffector", menuName = "Configs/AffectorsConfigs/Other/CheckKillAffector")]
    public class CheckKillAffectorConfig : AffectorConfig
    {
        [SerializeField]
        [SerializeFieldName("UseAffectorsOnKill", "накладываем аффектора при убийстве ")]
        public AffectorConfig[] UseAffectorsOnKill;
        
        [SerializeField]
        [SerializeFieldName("UseActionOnKill", "создаем экшен при убийстве при убийстве ")]
        public ActionConfig[] UseActionOnKill;

        
        [SerializeFieldName("TargetToAffector", "таргет на который будут накладываться аффекторы")]
        [SerializeField]
        public ContextSiftterIGameObjectConfig TargetToAffector;
        
        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new CheckKillAffector(this);
        }
    }
}
