using System.Collections.Generic;
using Core.Factories;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Aspects;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.GameLogic.Behaviours
{
    /// <summary>
    /// Tracks units inside the bush by a per-unit overlap counter, so a unit with several colliders
    /// stays semi-transparent until its last collider leaves.
    /// </summary>
    public class TriggeredBush : MonoBehaviour
    {
        [SerializeField]
        private float checkTriggerInterval = 2f;
        private const float SKIP_ANIMATION_DISTANCE = 20f;
        private static readonly int ANIMATOR_ENTER_IN_BUSH = Animator.StringToHash("enter_in_bush");
        private float currentTimerValue;
        /// <summary>
        /// Value is the number of this unit's colliders currently overlapping the bush; entries are
        /// never removed, a unit that left stays with a count of zero.
        /// </summary>
        private Dictionary<IGameObject, int> objectsInside = new Dictionary<IGameObject, int>();
        private Animator animator;
        [UsedImplicitly]
        private void Awake()
        {
            animator = GetComponentInChildren<Animator>();
            if (animator == null)
            {
                Debug.LogError("Bush doesn't has animator!");
            }
        }
        [UsedImplicitly]
        private void Update()
        {
            CheckTriggerTimer();
        }
        /// <summary>
        /// Проверка времени таймера для запуска проигрывания триггера анимации.
        /// </summary>
        private void CheckTriggerTimer()
        {
            // The timer stops growing once past the interval and only PlayAnimation resets it, so
            // after the interval elapses every frame rechecks units until one moving unit within
            // range triggers the animation.
            if (currentTimerValue > checkTriggerInterval)
            {
                foreach (IGameObject insideUnit in objectsInside.Keys)
                {
                    // A zero count means the unit has left or was destroyed, so it must not sway
                    // the bush.
                    if (objectsInside[insideUnit] > 0 && PlayAnimationVisionRangeCondition(insideUnit) && PlayAnimationMovableCondition(insideUnit))
                    {
                        PlayAnimation();
                        // One trigger per check is enough; break also avoids setting the trigger
                        // again for other units in the same frame.
                        break;
                    }
                }
            }
            else
            {
                currentTimerValue += Time.deltaTime;
            }
        }
        [UsedImplicitly]
        private void OnTriggerEnter(Collider coll)
        {
            INetworkGameObject insideUnit = coll.GetComponent<IProxyTarget<INetworkGameObject>>()?.ProxyObject;
            if (insideUnit == null)
            {
                return;
            }
            OnGameObjectEnter(insideUnit);
        }
        [UsedImplicitly]
        private void OnTriggerExit(Collider coll)
        {
            INetworkGameObject insideUnit = coll.GetComponent<IProxyTarget<INetworkGameObject>>()?.ProxyObject;
            if (insideUnit == null)
            {
                return;
            }
            OnGameObjectExit(insideUnit);
        }
        /// <summary>
        /// Юнит входит в куст, срабатывает анимация
        /// </summary>
        /// <param name="enteredObject">
        /// Объект зашедший в куст
        /// </param>
        private void OnGameObjectEnter(IGameObject enteredObject)
        {
            // Entering plays the animation whether or not the unit moves, but only within the
            // square range, so distant entries do not animate.
            if (PlayAnimationVisionRangeCondition(enteredObject))
            {
                PlayAnimation();
            }
            //Вешаем делегат поведения на уничтожение объекта.
            enteredObject.OnDestroyGameObject += OnGameObjectDestroy;
            //Двигаем юнит сквозь куст и присваиваем ему полупрозрачность.
            if (!objectsInside.ContainsKey(enteredObject) || objectsInside[enteredObject] == 0)
            {
                SwitchTransparency(enteredObject, true);
            }
            //Увеличиваем коллизии.
            ChangeCollisionsCount(enteredObject, true);
        }
        /// <summary>
        /// Юнит выходит из куста, соответственно выключается анимация и полупдрозрачность.
        /// </summary>
        /// <param name="leavedObject">
        /// Объект вышедший из куста
        /// </param>
        private void OnGameObjectExit(IGameObject leavedObject)
        {
            //Отключаем слушация делегата уничтожения объекта.
            leavedObject.OnDestroyGameObject -= OnGameObjectDestroy;
            //Вызываем колизии.
            ChangeCollisionsCount(leavedObject, false);
            //Если объект больше нет, возвращаем его прозрачность.
            if (objectsInside[leavedObject] == 0)
            {
                SwitchTransparency(leavedObject, false);
            }
        }
        /// <summary>
        /// Юнит был уничтожен.
        /// </summary>
        /// <param name="leavedObject">
        /// Уничтоженный юнит.
        /// </param>
        private void OnGameObjectDestroy(IGameObject leavedObject)
        {
            //Отключаем слушация делегата уничтожения объекта.
            leavedObject.OnDestroyGameObject -= OnGameObjectDestroy;
            //Сбрасываем кол-во коллизий на ноль.
            objectsInside[leavedObject] = 0;
            //Сбрасываем прозрачность объекта.
            SwitchTransparency(leavedObject, false, true);
        }
        /// <summary>
        /// Вносит изменения в кол-во коллизий.
        /// </summary>
        /// <param name="target">
        /// Объект в отношении которого изменение.
        /// </param>
        /// <param name="add">
        /// Если true, то добавляем коллизию.
        /// </param>
        private void ChangeCollisionsCount(IGameObject target, bool add)
        {
            //Если объект есть в листе, изменяем кол-во коллизий.
            if (objectsInside.ContainsKey(target))
            {
                if (add)
                {
                    objectsInside[target] += 1;
                }
                else
                {
                    objectsInside[target] -= 1;
                    // Clamped to zero so an extra exit cannot leave a negative count that would
                    // block the next enter from switching transparency on.
                    if (objectsInside[target] < 0)
                    {
                        Debug.LogError("Значение коллизий не должно быть меньше нуля!");
                        objectsInside[target] = 0;
                    }
                }
            }//Если объекта нет в листе, добавляем его и добавляем 1 коллизию.
            else
            {
                // A new unit starts at 1 because this path is only reached on enter; an exit for
                // an unknown unit is ignored.
                objectsInside.Add(target, 1);
            }
        }
        /// <summary>
        /// Переключает между полупрозрачностью юнитов и обычным отображением.
        /// </summary>
        /// <param name="target">
        /// Юнит над которым производится операция.
        /// </param>
        /// <param name="value">
        /// Если true, то будет полупрозрачный и наоборот, обычный.
        /// </param>
        /// <param name="reset">
        /// Если true, сбрасывает прозрачность у юнита (возвращает его полупрозрачность к юниту по умолчанию).
        /// </param>
        private void SwitchTransparency(IGameObject target, bool value, bool reset = false)
        {
            IVisualAspect visualAspectTarget = target.GetActiveAspect<IVisualAspect>();
            // Units without an active visual aspect are still counted but never change appearance.
            if (visualAspectTarget != null)
            {
                if (reset)
                {
                    visualAspectTarget.ResetTransparency();
                }
                else
                {
                    visualAspectTarget.IsSemiTransparent = value;
                }
            }
        }
        /// <summary>
        /// Условие для запуска анимации, в зависимости от дистанции расположения объекта и куста.
        /// </summary>
        /// <param name="objectInside">
        /// Объект в кусту.
        /// </param>
        /// <returns>
        /// Если true, проигрывает анимацю куста.
        /// </returns>
        private bool PlayAnimationVisionRangeCondition(IGameObject objectInside)
        {
            // Square check with half-size SKIP_ANIMATION_DISTANCE around the bush, not a circle.
            return transform.position.IsPointInsideSquare(objectInside.Position, SKIP_ANIMATION_DISTANCE);
        }
        /// <summary>
        /// Будет ли проигрываться анимация, если юнит внутри движется?
        /// </summary>
        /// <param name="objectInside">
        /// Объект в кусту.
        /// </param>
        /// <returns>
        /// Если true, проигрывает анимацию куста.
        /// </returns>
        private bool PlayAnimationMovableCondition(IGameObject objectInside)
        {
            IMovableAspect movableAspect = objectInside.GetActiveAspect<IMovableAspect>();
            // Units without a movable aspect never sway the bush on the periodic check.
            return movableAspect != null && movableAspect.IsMoving;
        }
        /// <summary>
        /// Проигрывать анимацию входа в куст.
        /// </summary>
        /// <param name="resetTimer">
        /// Сбрасывать на ноль таймер проверок или нет? (загрузка по RPC препятствий.)
        /// </param>
        private void PlayAnimation(bool resetTimer = true)
        {
            if (animator != null)
            {
                animator.SetTrigger(ANIMATOR_ENTER_IN_BUSH);
            }
            if (resetTimer)
            {
                currentTimerValue = 0;
            }
        }
    }
}
