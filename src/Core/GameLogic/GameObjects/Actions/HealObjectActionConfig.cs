/*
 * Serializable action config holding a context id for a heal amount; its Use override leaves the
 * process context untouched.
 */
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects.Actions
{
    [SerializeConfigInfo("Конфиг экшена, хилящего объект")]
    public class HealObjectActionConfig : ActionConfig
    {
        [SerializeField] public string HealthCountContextId;

        public override void Use( ProcessContext processContext )
        {
            
        }
    }
}
