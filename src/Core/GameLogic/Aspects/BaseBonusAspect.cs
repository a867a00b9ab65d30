using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using Core.GameLogic.GameObjects.Heroes;
using Core.GameLogic.Weapons;
using Game.Level.ObjectAfterSpawn;
using Game.Level.ObjectAfterSpawnVisual;
using Game.Models;
using ServerCommands;
using ServerCommands.Battle;
using Core.GameLogic.Morphing;
using Tayx.Graphy;

namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Release has nothing to free, because this aspect holds no state of its own.
    /// </summary>
    public class BaseBonusAspect : BaseAspect, IBonusAspect
    {
        public override void Release()
        {
        }
    }
}
