/*
 * Base component for a check that decides whether a tutorial may enter.
 */
using UnityEngine;

namespace Tutorial.DynamicTutorial
{
    public abstract class DynamicTutorialAdditionalCondition : MonoBehaviour
    {
        public abstract bool IsAbleEnter();
    }
}
