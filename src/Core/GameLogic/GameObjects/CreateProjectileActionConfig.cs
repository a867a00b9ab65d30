/*
 * Creates a projectile through the shared create-then-post-actions sequence in
 * CreateObjectActionConfig. Here CreateObject returns null, so the base Use logs its error
 * message.
 */
namespace Core.GameLogic.GameObjects
{
    using System;
    using Aspects;

    /// <summary>
    /// Action создания проджектайла
    /// </summary>
    [ItsCreateIGameObject]
    [SerializeConfigInfo("Action создания проджектайла")]
    [Serializable]
    public class CreateProjectileActionConfig : CreateObjectActionConfig
    {
        #region Overrides of CreateObjectActionConfig

        /// <inheritdoc />
        protected override IGameObject CreateObject(ProcessContext context)
        {
            return null;

        }
        #endregion
    }
}
