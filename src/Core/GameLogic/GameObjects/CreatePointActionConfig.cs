/*
 * Builds a point object. It first checks that an object config is set, then picks a rotation from
 * the custom sifter or the rotation sifter, and finally passes the evaluated ObjectPosition to the
 * helper that creates the point.
 */
namespace Core.GameLogic.GameObjects
{
    using System;
    using Aspects;
    using Aspects.Configs;
    using System.Linq;
    using UnityEngine;

    /// <summary>
    /// Экшен создающий точку
    /// </summary>
    [SerializeConfigInfo("Экшен создающий точку")]
    [ItsCreateIGameObject]
    [Serializable]
    public partial class CreatePointActionConfig : CreateObjectActionConfig
    {
        /// <summary>
        /// The rotation from the most recent CreateObject call is stored on this config instance,
        /// not passed as an argument.
        /// </summary>
        private Quaternion currentRotation;

        #region Overrides of CreateObjectActionConfig

        /// <inheritdoc />
        protected override IGameObject CreateObject(ProcessContext context)
        {
            if (CreatedObjectConfig == null)
            {
                Debug.LogError($"You try create null object point config. Set his from skill editor!");
                return null;
            }

            currentRotation = Quaternion.identity;
            // The custom sifter takes priority and makes the point face from the root object
            // toward the evaluated object. For example, a root at (0,0,0) and a target at (0,0,5)
            // give direction (0,0,1), which is the identity rotation.
            if (CustomIGameObjectRotation?.Evaluate(context) != null)
            {

                currentRotation = Quaternion.LookRotation((CustomIGameObjectRotation.Evaluate(context).Position - context.RootObject.Position).normalized);

            }

            else if (ObjectRotation != null)
            {
                // Otherwise the point copies the rotation of the object chosen by ObjectRotation.
                // If neither source is set, the rotation stays at identity.
                currentRotation.eulerAngles = ObjectRotation.Evaluate(context).GetRotationSmart().eulerAngles;
            }
            
            return CreateObject(context, ObjectPosition.Evaluate(context));
        }
        #endregion

        private IGameObject CreateObject(ProcessContext context, Vector3 pointPosition)
        {
            return null;
        }
    }
}
