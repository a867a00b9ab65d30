/*
 * Internal tween target driven by a percentage, with a duration, a time-scale flag, a validity
 * check and a finish hook.
 */
namespace UnityEngine.UI.Extensions.Tweens
{
    internal interface ITweenValue
    {
        void TweenValue(float floatPercentage);
        bool ignoreTimeScale { get; }
        float duration { get; }
        bool ValidTarget();
        void Finished();
    }
}
