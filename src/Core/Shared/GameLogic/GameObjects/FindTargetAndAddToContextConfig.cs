/*
 * Action that finds targets, stores them in a cloned context under numbered names and runs a
 * matching action for each stored target, then runs its post actions on that clone. The target
 * count and search range come from float data. Two ComplexFloatValue fields resolve them; each Use
 * initializes these with the root object's user id and releases them before the post actions.
 */
using System;
using System.Collections.Generic;
using Core.Configs.TargetingSystem;
using Core.GameLogic.Aspects;
using Core.GameLogic.GameObjects;
using Core.ComplexValue;
using Core.CombineValue;
using Core.TargetingSystem;
using UnityEngine;
using UnityHelpers.NetworkExtension;

namespace Core.Shared.GameLogic.GameObjects {
  [Serializable]
  [SerializeConfigInfo("экшен, который в зависимости от количества таргетов, добавляет в контекст")]
  public class FindTargetAndAddToContextConfig : ActionConfig {
    [SerializeField] [SerializeFieldName("TargetingConfig", "конфиг, по которому мы будем искать новый таргет")]
    public TargetingConfig TargetingConfig;

    [SerializeField]
    [SerializeFieldName("ContextName", "имя, которое мы запихивает в контекст")]
    public string ContextName;


    [SerializeField]
    [SerializeFieldName("CountTargetToContext", "количество целей, которое мы запихиваем в контекст")]
    public ComplexFloatData CountTargetToContext = new ComplexFloatData {BaseValue = 1};

    [SerializeField]
    [SerializeFieldName("Range", "радиус прыжка")]
    public ComplexFloatData Range = new ComplexFloatData {BaseValue = 15.0f};

    [SerializeField]
    [SerializeFieldName("Action", "вызывается в зависимости от количества элементов")]
    public ActionConfig[] Action;

    [SerializeField]
    [ObjectIsCreated]
    [SerializeFieldName("Post Create Actions", "Действия после выполнения")]
    public ActionConfig[] PostCreateActions;

    /// <summary>
    /// These fields belong to the config, so every Use shares them. The start value 1 holds only
    /// until InitializeValue loads the data.
    /// </summary>
    private ComplexFloatValue countTargetToContext = new ComplexFloatValue(1.0f);
    private ComplexFloatValue range = new ComplexFloatValue(1.0f);


    public override void Use(ProcessContext context) {
      range.InitializeValue(Range, context.RootObject.UserId);
      countTargetToContext.InitializeValue(CountTargetToContext, context.RootObject.UserId);

      List<AimingTarget> targets =
        TargetingConfig.FindTargets(context.RootObject, context.RootObject.GetDirectionSmart(), range.CurrentValue);

      // Targets go into the clone, not the passed context. Every action and the post actions share
      // that clone, so Action[1] can also read the entry ContextName0.
      var createContext = context.Clone();

      // A count of 2.5 gives loops for i = 0, 1 and 2. With two targets and one action,
      // ContextName0 and ContextName1 are set and only Action[0] runs.
      for (int i = 0; i < countTargetToContext.CurrentValue; i++) {
        if (targets.Count - 1 >= i) {
          createContext.SetUseCustomId(ContextName + i, targets[i].Target);
          if (Action.Length - 1 >= i) {
            Action[i].Use(createContext);
          }
        }
      }
      
      countTargetToContext.Release();
      range.Release();

      InvokeActions(createContext, PostCreateActions);
    }
  }
}
