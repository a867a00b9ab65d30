/*
 * Serializable tutorial progress: not passed, passed, or skipped.
 */
using System;

namespace UI.UGUI
{
    [Serializable]
    public enum TutorialState
    {
        TutorialNotPassed,
        TutorialPassed,
        TutorialSkipped
    }
}
