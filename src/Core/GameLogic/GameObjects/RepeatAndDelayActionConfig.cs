/*
 * Action config for running a group of actions several times with optional waits. The Progress
 * coroutine waits StartDelay, then runs the Actions group max(1, RepeatCount) times. It waits
 * BeforeRepeatDelay before every pass except the first, and BeforeActionsDelay after each single
 * action. Finally it runs PostCreateActions with the same context. OnDestroyTarget disposes the
 * shared disposable field.
 */
using System;
using System.Collections;
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
	[Serializable]
	[SerializeConfigInfo("Desctiption action")]
	public class RepeatAndDelayActionConfig : ActionConfig
	{
		[Header("Action")] [SerializeField] [SerializeFieldName("Actions", "Группа действий, которая будет выполняться RepeatCount раз.")]
		public ActionConfig[] Actions;

		[Header("Timing")] [SerializeField] 
		[SerializeFieldName("Start Delay", "Задержка перед выполнением первого действия (сек)")]
		public float StartDelay;
		
		[SerializeField]
		[SerializeFieldName("Repeat Count", "Количество повторение группы действий. (Минимальное значение - 1) ")]
		public int RepeatCount = 1;
		
		[SerializeField] 
		[SerializeFieldName("Before Repeat Delay", "Задержка между повторениями (сек)")]
		public float BeforeRepeatDelay;
		
		[SerializeField] 
		[SerializeFieldName("Before Actions Delay", "Задержка между самими действиями при выполнении.")]
		public float BeforeActionsDelay;

		[Header("Other")] [SerializeField] 
		[ObjectIsCreated]
		[SerializeFieldName("Post Create Actions", "Действия после выполнения")]
		public ActionConfig[] PostCreateActions;
		
		[SerializeField]
		[SerializeFieldName("BindingTarget", "Будем ли привязываться к объекту с проверкой на его существование")]
		public bool BindingTarget;
		
		[SerializeField]
		[SerializeFieldName("TargetInBinding", "Таргет к которому привязываемся и выполняем действие только при существовании объекта")]
		public ContextSiftterIGameObjectConfig TargetInBinding;

		/// <summary>
		/// Shared handle that OnDestroyTarget disposes; it must be assigned before that callback
		/// runs.
		/// </summary>
		private IDisposable disposable;

		public override void Use(ProcessContext context)
		{
		}

		private IEnumerator Progress(ProcessContext context)
		{
			// Задержка перед выполнением.
			if (StartDelay > 0)
			{
				yield return new WaitForSeconds(StartDelay);
			}

			// A RepeatCount of 0 or below still gives one pass: RepeatCount = 0 yields count = 1,
			// while RepeatCount = 3 yields 3.
			var count = Mathf.Max(1, RepeatCount);

			for (var i = 0; i < count; i++)
			{
				// Задержка между повторениями.
				if (BeforeRepeatDelay > 0 && i > 0)
				{
					// Skipped when i = 0, so with count 3 and BeforeRepeatDelay 2 there are
					// exactly two 2-second waits.
					yield return new WaitForSeconds(BeforeRepeatDelay);
				}

				// Каждый цикл выполняет группу действий.
				foreach (var actionConfig in Actions)
				{
					InvokeAction(context, actionConfig);

					// Задержка между каждым действием
					if (BeforeActionsDelay > 0)
					{
						// This wait also follows the last action of a group, so each pass ends
						// with it before the next repeat delay or the post actions.
						yield return new WaitForSeconds(BeforeActionsDelay);
					}
				}
			}

			// после цикла выполняем действия без смены контекста.
			InvokeActions(context, PostCreateActions);
		}

		private void OnDestroyTarget(IGameObject obj)
		{
			// если был уничтожен таргет, то останавливаемся
			disposable.Dispose();
		}
	}
}
