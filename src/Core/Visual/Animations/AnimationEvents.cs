using System;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.Visual.Animations
{
    /// <summary>
    /// Поведение, которое ловит эвенты из анимации
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class AnimationEvents : MonoBehaviour
    {
        /// <summary>
        /// Что бы эвенты вызывались в Анимациях надо прописать.
        /// -для шагов:
        /// <b>FootStep</b> - без параметров
        /// -для звуковых эвентов:
        /// <b>SoundEvent</b> - параметром будет строка
        /// -для любых других эвентов:
        /// <b>Event</b> - параметром будет строка
        /// </summary>

        public const string INFO =
            "Что бы эвенты вызывались в Анимациях надо прописать.\n-для шагов:\n<b>FootStep</b> - без параметров\n-для звуковых эвентов:\n<b>SoundEvent</b> - параметром будет строка\n-для любых других эвентов:\n<b>Event</b> - параметром будет строка";


        /// <summary>
        /// Raised by the FootStep animation event, which takes no parameter.
        /// </summary>
        public event Action OnFootStep;

        public event Action<string> OnSoundEvent;

        public event Action<string> OnEvent;

        [UsedImplicitly]
        private void FootStep()
        {
            OnFootStep?.Invoke();
        }

        /// <summary>
        /// Events with a null or empty string are dropped and never reach subscribers.
        /// </summary>
        [UsedImplicitly]
        private void SoundEvent(string eventParam)
        {
            if (string.IsNullOrEmpty(eventParam)) return;
            OnSoundEvent?.Invoke(eventParam);
        }

        [UsedImplicitly]
        private void Event(string eventParam)
        {
            if (string.IsNullOrEmpty(eventParam)) return;
            OnEvent?.Invoke(eventParam);
        }
    }
}
