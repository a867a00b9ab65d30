/*
 * Declares an aspect that returns its water loss modificator config.
 */
using Core.GameLogic.Aspects.Configs;

namespace Core.GameLogic.Aspects
{
    public interface IWaterLossModificator : IAspect, IReleasable
    {
        AddWaterLossModificatorAspectConfig GetWaterLossConfig();
    }
}
