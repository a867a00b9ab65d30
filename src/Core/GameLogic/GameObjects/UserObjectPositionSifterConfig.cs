/*
 * Reads a game object from the context under the string form of GameObjectId and returns the
 * position of the object that ObjectType selects, taken from GetUserControlledUnit or
 * GetUserObject. Any other ObjectType value logs a skills error and falls back to the context
 * object's own position, so evaluation still yields a point.
 */
using System;
using Core.GameLogic;
using Core.GameLogic.Behaviours;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Util;
using UnityEngine;
using static Core.GameLogic.Aspects.UserObjectSifterConfig;

namespace Core.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Получает GameObject из контекста и берет его позицию")]
    [CreateAssetMenu(fileName = "UserObjectPositionSifterConfig", menuName = "Configs/EvaluatorConfigs/UserObjectPositionSifterConfig")]
    public partial class UserObjectPositionSifterConfig : ContextSiftterVector3Config
    {
        public override Vector3 Evaluate(ProcessContext context)
        {
            var gameObject = context.Get<IGameObject>(GameObjectId.ToString());
            switch (ObjectType)
            {
                case UserObjectSiftingType.UserControledUnit:
                    return gameObject.GetUserControlledUnit().Position;
                 case UserObjectSiftingType.UserObject:
                    return gameObject.GetUserObject().Position;
                default:
                    Debug.LogErrorSkills("Unnoun sift type: " + ObjectType);
                    return gameObject.Position;
            }
        }
    }
}
