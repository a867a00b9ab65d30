/*
 * Window managed by id, show state, show moment, priority and a stack-size limit, with show and
 * hide calls and a settable close callback.
 */
using System;

namespace UI.UGUI
{
    public interface IManageableWindow
    {
        string WindowId { get; }

        WindowShowState ShowState { get; }

        WindowShowMoment ShowMoment { get; }

        int WindowPriority { get; }

        int MaxWindowsStackSizeToShow { get; }

        Action<IManageableWindow> OnWindowClose { get; set; }

        void ShowWindow();
        void HideWindow();
    }
}
