/*
 * Extension helpers for game objects: aspect lookup with null checks, typed casts, finding an
 * aspect config on a GameObjectConfig, and resolving the user object, AI status, ally status and
 * controlled unit through SharedSingletons.Game.InGameUsers. Several helpers chain:
 * GetUserControlledUnit goes through GetUserObject to the user object's respawn aspect,
 * IsUserControlledUnit compares that result with the object, and IsAI recurses from a player unit
 * to its user object. Many return a neutral value (null, false, zero) on missing input instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Factories;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Aspects.ControlAspects;
using Core.GameLogic.Aspects.HealthAspects;
using Core.GameLogic.Behaviours;
using Core.GameLogic.Configures;
using Core.GameLogic.Data;
using Core.GameLogic.GameObjects;
using Core.Groups;
using UnityEngine;
using AIControlAspect = Core.GameLogic.Aspects.ControlAspects.AIControlAspect;

namespace Core.GameLogic.GameObjects
{ 
    public static class IGameObjectExtension
    {
        /// <summary>
        /// A null object or config yields 0 through the ?. chain and ??.
        /// </summary>
        public static float Radius(this IGameObject gameObject) => gameObject?.GameObjectConfig?.Radius ?? 0;

        /// <summary>
        /// Runs action only when the aspect is active; a missing aspect is a silent no-op, not an
        /// error.
        /// </summary>
        public static void SafeInvokeAspect<TAspect>(this IGameObject gameObject, Action<TAspect> action) where TAspect : IAspect
        {
            var aspect = gameObject.GetActiveAspect<TAspect>();
            if (aspect == null)
                return;
            action.Invoke(aspect);
        }
        
        /// <summary>
        /// Calls Release on each skill in the dictionary; a null dictionary does nothing, and the
        /// entries stay in place.
        /// </summary>
        public static void Release(this Dictionary<string, ISkill> skills)
        {
            if (skills == null)
                return;
            
            foreach (var skill in skills.Values)
            {
                skill.Release();
            }
        }

        /// <summary>
        /// Returns null rather than throwing when the aspect is not a TAspect.
        /// </summary>
        public static TAspect Cast<TAspect>(this IAspect aspect) where TAspect : class, IAspect
        {
            return aspect as TAspect;
        }

        public static TIGameObject Cast<TIGameObject>(this IGameObject obj) where TIGameObject : class
        {
            return obj as TIGameObject;
        }

        /// <summary>
        /// Matches on the exact runtime type, so a config of a subclass of TConfig is not found;
        /// the first match wins, and with none it returns null, since TConfig is a class.
        /// </summary>
        public static TConfig TryGetAspectConfig<TConfig>(this GameObjectConfig gameObjectConfig) where TConfig: AspectConfig, new()
        {
            var config = typeof(TConfig);
            foreach (var gameObjectsAspect in gameObjectConfig.GetAspects())
            {
                if (gameObjectsAspect.AspectConfig.GetType() == config)
                    return (TConfig)gameObjectsAspect.AspectConfig;
            }
            return default(TConfig);
        }


        /// <summary>
        /// Bridges from a Unity GameObject: finds its IGameObject component and returns default
        /// when there is none.
        /// </summary>
        public static TAspect GetActiveAspect<TAspect>(this GameObject gameObject) where TAspect : IAspect
        {
            var igameObject = gameObject.GetComponent<IGameObject>();
            if (igameObject == null)
                return default(TAspect);
            return igameObject.GetActiveAspect<TAspect>();
        }

        public static bool IsUserObject(this IGameObject obj)
        {
            if (obj == null)
                return false;
            // A null config makes the comparison false rather than throwing.
            return obj.GameObjectConfig?.GameObjectType == GameObjectType.UserObject;
        }
        
        /// <summary>
        /// A user object is never its own controlled unit, so it short-circuits to false; otherwise
        /// the result is true only when the user's Player respawn dependent is this same object. A
        /// null obj also ends in false: IsUserObject is false, GetUserControlledUnit yields null,
        /// and ?? gives false.
        /// </summary>
        public static bool IsUserControlledUnit(this IGameObject obj)
        {
            if (IsUserObject(obj))
                return false;
            
            return obj.GetUserControlledUnit()?.Equals(obj) ?? false;
        }

        public static IGameObject GetUserObject(this IGameObject obj)
        {
            if (obj == null)
                return null;

            // A user object resolves to itself; anything else is looked up by UserId, giving null
            // when no user or user object matches.
            if (obj.GameObjectConfig?.GameObjectType == GameObjectType.UserObject)
                return obj;
            return SharedSingletons.Game.InGameUsers.Get(obj.UserId)?.UserObject;
        }

        /// <summary>
        /// Order matters: a UserObject-group member is AI when its control aspect is an
        /// AIControlAspect, a Player-group unit defers to its user object, and everything else
        /// counts as AI. Example: a Player unit whose user object is in the UserObject group with
        /// an AIControlAspect returns true through the recursive call.
        /// </summary>
        public static bool IsAI(this IGameObject obj)
        {
            if (obj == null)
            {
                Debug.LogError("you try check IsAI for null object!");
                return false;
            }
                
            if (obj.GetGroups.Contains(ObjectGroup.UserObject))
            {
                return (obj.GetActiveAspect<IControlAspect>() is AIControlAspect);
            }
            
            if(obj.GetGroups.Contains(ObjectGroup.Player))
            {
                var userObj = obj.GetUserObject();
                if (userObj == null)
                {
                    // A Player unit with no resolvable user object is treated as AI after logging.
                    Debug.LogError("Error while try get user object!!!");
                    return true;
                }
                return userObj.IsAI();
            }
                
            return true;
        }
        
        /// <summary>
        /// True when the object's team is an ally of the local user's team; false for an object
        /// without a team aspect, or when there is no local user.
        /// </summary>
        public static bool IsAllyForLocalUser(this IGameObject obj)
        {
            // A null obj or a null Game also ends in false through these ?. chains.
            var teamAspect = obj?.GetActiveAspect<ITeamAspect>();
            var users = SharedSingletons.Game?.InGameUsers;
            if (teamAspect == null || users == null || !users.HasLocalUser)
                return false;

            return teamAspect.IsAlly(users.LocalUser.Team);
        }

        public static IGameObject GetUserControlledUnit(this IGameObject obj)
        {
            // Resolves through the user object, so it can start from a user object or from any
            // object sharing its UserId; the result is the respawn aspect's Player dependent, or
            // null.
            var respawnAspect = obj.GetUserObject()?.GetActiveAspect<IUnitRespawnControlAspect>();
            
            
            return respawnAspect?.GetDependentObject(UserUnitRespawnType.Player);
        }

        /// <summary>
        /// Gives null for a missing or destroyed IGameObject; otherwise the result is the
        /// ProxyObject of an IProxyTarget&lt;INetworkGameObject&gt; component on the same
        /// GameObject, not the IGameObject found first, and null when no such component exists.
        /// </summary>
        public static IGameObject GetIGameObject(this GameObject gameObject)
        {
            var igameObject = gameObject.GetComponent<IGameObject>();
            if (igameObject == null ||igameObject.IsDestroyed)
                return null;
            
            return gameObject.GetComponent<IProxyTarget<INetworkGameObject >>()?.ProxyObject;
        }
        
        /// <summary>
        /// Falls back in order: face direction aspect, then movement direction, then
        /// transform.forward, then zero.
        /// </summary>
        public static Vector3 GetDirectionSmart(this IGameObject obj)
        {
            if (obj == null)
                return Vector3.zero;

            var faceModule = obj.GetActiveAspect<IFaceDirectionAspect>();
            if (faceModule == null)
            {
                var moveModule = obj.GetActiveAspect<IMovableAspect>();
                if (moveModule == null)
                    return obj.transform?.forward ?? Vector3.zero;
                return moveModule.MovementDirection;
            }
            
            return faceModule.FaceDirection;
        }

        /// <summary>
        /// A zero direction, such as the one returned for a null obj, makes Unity's LookRotation
        /// return the identity rotation.
        /// </summary>
        public static Quaternion GetRotationSmart(this IGameObject obj)
        {
            return Quaternion.LookRotation(obj.GetDirectionSmart());
        }

        /// <summary>
        /// A null obj gives null; otherwise the same UserId lookup that GetUserObject uses for
        /// non-user objects.
        /// </summary>
        public static InGameUser GetInGameUser(this IGameObject obj)
        {
            if (obj == null)
                return null;
            
            return SharedSingletons.Game.InGameUsers.Get(obj.UserId);
        }
    }
}
