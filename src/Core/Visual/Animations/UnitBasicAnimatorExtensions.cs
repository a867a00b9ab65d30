using UnityEngine;

namespace Core.Visual.Animations
{
    /// <summary>
    /// Расширение для юнит аниматора
    /// </summary>
    public static class UnitBasicAnimatorExtensions
    {
        // basic animator
        private const string ANIM_EMTY_IDLE = "Idle";
        private const string ANIM_EMTY_WALK_FORWARD = "Walk-Forward";
        private const string ANIM_EMTY_WALK_BACK = "Walk-Back";
        private const string ANIM_EMTY_WALK_RIGHT = "Walk-Right";
        private const string ANIM_EMTY_WALK_LEFT = "Walk-Left";

        private const string ANIM_EMPTY_ATACK_POSE = "AttackPose";
        private const string ANIM_EMPTY_ATACK_POSE_UP = "AttackPoseUp";
        private const string ANIM_EMPTY_ATACK_POSE_DOWN = "AttackPoseDown";
        private const string ANIM_EMPTY_ATACK_START = "Attack-Start";
        private const string ANIM_EMPTY_ATACK_START_IN_MOVE = "Attack-Start-InMove";
        private const string ANIM_EMPTY_ATACK_LOOP = "Attack-Loop";
        private const string ANIM_EMPTY_ATACK_LOOP_IN_MOVE = "Attack-Loop-InMove";
        private const string ANIM_EMPTY_ATACK_END = "Attack-End";
        private const string ANIM_EMPTY_ATACK_END_IN_MOVE = "Attack-End-InMove";

        private const string ANIM_EMPTY_SPECIAL_START = "Special-Start";
        private const string ANIM_EMPTY_SPECIAL_LOOP = "Special-Loop";
        private const string ANIM_EMPTY_SPECIAL_END = "Special-End";


        /// <summary>
        /// Подменяет готовые анимации ходьбы из AnimationMove2DAspectConfig
        /// </summary>
        /// <param name="animator"></param>
        /// <param name="gunsAnimations2DSet"></param>
        /// <param name="overrideBasic">Кеширует существующий по умолчанию клип и переопределяет в состояниях</param>
        /// override basic clips
        public static void ReplaceMove2D(this UnitBasicAnimator animator, GameLogic.Aspects.Configs.AnimationMove2DAspectConfig.Move2DAnimationsSet gunsAnimations2DSet, bool overrideBasic = false, bool safely = true)
        {
            // A null animator is ignored, so callers may pass a unit that has no animator.
            if (animator == null)
                return;

            // Movement clips have no fallback; when safely is true a missing clip leaves the
            // state's current clip in place.
            ReplaceClip(ANIM_EMTY_IDLE, animator, gunsAnimations2DSet.IdleClip, null, overrideBasic, safely);
            ReplaceClip(ANIM_EMTY_WALK_FORWARD, animator, gunsAnimations2DSet.ForwardClip, null, overrideBasic, safely);
            ReplaceClip(ANIM_EMTY_WALK_BACK, animator, gunsAnimations2DSet.BackClip, null, overrideBasic, safely);
            ReplaceClip(ANIM_EMTY_WALK_RIGHT, animator, gunsAnimations2DSet.RightClip, null, overrideBasic, safely);
            ReplaceClip(ANIM_EMTY_WALK_LEFT, animator, gunsAnimations2DSet.LeftClip, null, overrideBasic, safely);
        }

        /// <summary>
        /// Подменяет анимации атаки
        /// </summary>
        /// <param name="animator"></param>
        /// <param name="gunsAnimations2DSet"></param>
        /// <param name="overrideBasic"> кеширует существующий по умолчанию клип и переопределяет в состояниях</param>
        /// <param name="safely"> если false то заранее не проверяет есть ли может клип - менять на null чтобы дальше корректно перетирать состояния </param>
        /// override basic clips
        public static void ReplaceAttack(this UnitBasicAnimator animator, AttackAnimationsSet attackAnimationsSet, bool overrideBasic = false, bool safely = false)
        {
            // Here safely defaults to false, so a missing clip with no fallback is written as null
            // and clears the state.
            if (animator == null)
                return;

            var set = attackAnimationsSet.AttackSet;
            var inMoveSet = attackAnimationsSet.InMoveAttackSet;

            // Each plain state prefers the full attack clip and falls back to the in-move one; the
            // in-move states below do the reverse.
            ReplaceClip(ANIM_EMPTY_ATACK_START, animator, set.GetStart(null), inMoveSet.GetStart(null), overrideBasic, safely);          // если в движении есть урезанная версия то используем её (если её нет то используем полную) если полной нет пусто
            ReplaceClip(ANIM_EMPTY_ATACK_LOOP, animator, set.GetLoop(), inMoveSet.GetLoop(), overrideBasic, safely);                      // если в движении есть урезанная версия то используем её (если её нет то используем полную) если полной нет пусто
            ReplaceClip(ANIM_EMPTY_ATACK_END, animator, set.GetEnd(), inMoveSet.GetEnd(), overrideBasic, safely);                         // если в движении есть урезанная версия то используем её (если её нет то используем полную) если полной нет пусто

            ReplaceClip(ANIM_EMPTY_ATACK_START_IN_MOVE, animator, inMoveSet.GetStart(null), set.GetStart(null), overrideBasic, safely);  // если в движении есть урезанная версия то используем её (если её нет то используем полную) если полной нет пусто
            ReplaceClip(ANIM_EMPTY_ATACK_LOOP_IN_MOVE, animator, inMoveSet.GetLoop(), set.GetLoop(), overrideBasic, safely);               // если в движении есть урезанная версия то используем её (если её нет то используем полную) если полной нет пусто
            ReplaceClip(ANIM_EMPTY_ATACK_END_IN_MOVE, animator, inMoveSet.GetEnd(), set.GetEnd(), overrideBasic, safely);                  // если в движении есть урезанная версия то используем её (если её нет то используем полную) если полной нет пусто

            // The base pose has no fallback, while the up and down poses fall back to it.
            ReplaceClip(ANIM_EMPTY_ATACK_POSE, animator, attackAnimationsSet.PoseClip, null, overrideBasic, safely);
            ReplaceClip(ANIM_EMPTY_ATACK_POSE_UP, animator, attackAnimationsSet.PoseUpClip, attackAnimationsSet.PoseClip, overrideBasic, safely);
            ReplaceClip(ANIM_EMPTY_ATACK_POSE_DOWN, animator, attackAnimationsSet.PoseDownClip, attackAnimationsSet.PoseClip, overrideBasic, safely);
        }

        /// <summary>
        /// Special clips have no fallback, so with the default safely=false a missing clip clears
        /// its state.
        /// </summary>
        public static void ReplaceSpecial(this UnitBasicAnimator animator, SimpleAnimationsSet simpleAnimationsSet, bool overrideBasic = false, bool safely = false)
        {
            if (animator == null)
                return;

            ReplaceClip(ANIM_EMPTY_SPECIAL_START, animator, simpleAnimationsSet.GetStart(null), null, overrideBasic, safely);
            ReplaceClip(ANIM_EMPTY_SPECIAL_LOOP, animator, simpleAnimationsSet.GetLoop(), null, overrideBasic, safely);
            ReplaceClip(ANIM_EMPTY_SPECIAL_END, animator, simpleAnimationsSet.GetEnd(), null, overrideBasic, safely);
        }

        /// <summary>
        /// Проверкой будет ли в инмувном анимацегоре анимация старт подени атаки или ее проигнорит приняв иную туже абстрактную из аспекта аттаки
        /// </summary>
        /// <param name="animator"></param>
        /// <param name="state"></param>
        public static void SetNextAttack(this UnitBasicAnimator animator, AttackAnimationsSet.AttackAnimationsSetState state)
        {
            // A null state means no attack is queued, and nothing is changed.
            if (animator == null || state == null)
                return;

            AnimationClip startClip, startInMoveClip;

            var set = state.Set;
            // The per-set state is passed here so the start clip chosen matches the attack that
            // will actually play next.
            startClip = set.AttackSet.GetStart(state.AttackSetState);
            startInMoveClip = set.InMoveAttackSet.GetStart(state.InMoveAttackSetState);

            // его корректность контноллируется инструментами применения для сетов с одной парой но для непарных инмув сетов нужно проверить их а иначе при задвоении аттак будут микрофризы (если в коротком инмувном  состоянии две паузы присутствует то будет замержено будет две паузы подряд при вхождении в состояния)
            ReplaceClip(ANIM_EMPTY_ATACK_START, animator, startClip, startInMoveClip, false, true);
            ReplaceClip(ANIM_EMPTY_ATACK_START_IN_MOVE, animator, startInMoveClip, startClip, false, true);
        }

        /// <summary>
        /// Переинициализирует если нужно переопределяет клип если в новом клипе есть хоть что то
        /// </summary>
        /// <param name="originalClipName"></param>
        /// <param name="overrideClip"></param>
        private static void ReplaceClip(string originalClipName, UnitBasicAnimator animator, AnimationClip overrideClip, AnimationClip alternativeClip, bool overrideBasic, bool safely)
        {
            // Override wins over alternative; null is returned only when both are null.
            AnimationClip clip = overrideClip != null ? overrideClip : alternativeClip; // пробуем override если не выходит то alternative

            // With safely=false a null clip is still passed on, so the state loses its previous
            // clip.
            if (!safely || clip != null)
                animator.ReplaceClip(originalClipName, clip, overrideBasic);
        }
    }
}
