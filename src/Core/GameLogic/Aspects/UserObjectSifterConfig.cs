/*
 * Turns an object taken from the ProcessContext into a related object. The integer GameObjectId,
 * as a decimal string, is the context key, and ObjectType chooses whether the user-controlled unit
 * or the user object of that object is returned.
 */
using Core.GameLogic.Aspects;
using System;
using UnityEngine;
using UnityEngine.Networking;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Aspects
{
    [CreateAssetMenu(fileName = "EvaluateUserObjectSifter", menuName = "Configs/EvaluatorConfigs/EvaluateUserObjectSifter")]
    [SerializeConfigInfo("Получает GameObject из контекста. А далее ищет либо его Юзер обьект либо подконтрольный юнит")]
    [Serializable]
    public class UserObjectSifterConfig : ContextSiftterIGameObjectConfig
    {
        [ShowObjectId, SerializeField, SerializeFieldName("GameObject", "Возвращаемый из контекста обьект")]
        public int GameObjectId;
        
        [SerializeField, SerializeFieldName("ObjectType", "Какой обьект нужно найти, для GameObject-а")]
        public UserObjectSiftingType ObjectType;

        public override IGameObject Evaluate(ProcessContext context)
        {
            // A missing entry gives null, and that value is handed unchanged to whichever lookup
            // ObjectType selects.
            var gameObject = context.Get<IGameObject>(GameObjectId.ToString(), null);

            switch (ObjectType)
            {
                case UserObjectSiftingType.UserControledUnit:
                    return gameObject.GetUserControlledUnit();

                case UserObjectSiftingType.UserObject:
                    return gameObject.GetUserObject();

                // Reached for any stored ObjectType value other than 0 or 10. It logs the value
                // and falls back to the context object itself.
                default:
                    Debug.LogErrorSkills("Unnoun sift type: " + ObjectType);
                    return gameObject;
            }
        }

        /// <summary>
        /// Unity stores the enum by its integer value, so the explicit 0 and 10 must stay fixed for
        /// existing assets to keep their meaning.
        /// </summary>
        [Serializable]
        public enum UserObjectSiftingType
        {
            UserControledUnit = 00,
            UserObject = 10,
        }
    }
}
