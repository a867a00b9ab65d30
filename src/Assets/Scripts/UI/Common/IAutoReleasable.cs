/*
 * Generic contract for raising OnNeedRelease with a T value.
 */
using System;

namespace Assets.Scripts.UI.Common
{
    public interface IAutoReleasable<T>
    {
        event Action<T> OnNeedRelease;
    }
}
