/*
 * Pairs a tutorial type with its state and an in-progress flag that starts false.
 */
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class TutorialPartInfo
    {
        public TutorialType type;
        public TutorialState state;
        public bool inProgress;

        public TutorialPartInfo(TutorialType tutorType, TutorialState tutorState)
        {
            type = tutorType;
            state = tutorState;
            inProgress = false;
        }
    }
}
