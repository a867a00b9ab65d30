/*
 * Declares an object's visual aspect. Callbacks fire before and after the visual changes, is
 * created or destroyed, and when effect transforms change. It also offers a combinable hide flag,
 * semi-transparency with a reset, detaching the visual, and reading the unit visual config if one
 * exists.
 */
using System;
using Core.CombineValue;
using Core.GameLogic.Aspects.Configs;
using Core.Visual;

namespace Core.GameLogic.Aspects
{
    public interface IVisualAspect : IAspect, IReleasable, ISwitchAspectRealization, IVisualPartReceiver
    {
        Action OnChangeFxTransforms { get; set; }
        Action OnBeforeChangeVisual { get; set; }
        Action OnBeforeCreateSomeVisual { get; set; }
        Action OnBeforeDestroySomeVisual { get; set; }
        Action OnChangeVisual { get; set; }
        Action OnCreateSomeVisual { get; set; }
        Action OnDestroySomeVisual { get; set; }
        CombineBoolValue HideVisual { get; set; }
        bool IsSemiTransparent { get; set; }
        IVisualTransform DetachVisual();
        UnitVisualAspectConfig GetUnitVisualIfExist();
        void ResetTransparency();
    }
}
