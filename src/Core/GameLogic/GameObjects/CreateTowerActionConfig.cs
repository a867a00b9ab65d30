/*
 * Creates a tower through the base class's fixed order of pre-create actions, CreateObject and
 * post-create actions. This override returns null, which the base Use reports as an error.
 */
namespace Core.GameLogic.GameObjects
{
    using System;
    using Aspects;
    using Aspects.Configs;
    using Core.Extensions;

    /// <summary>
    /// Action создания товера
    /// </summary>
    [ItsCreateIGameObject]
    [SerializeConfigInfo("Action создания товера")]
    [Serializable]
    public class CreateTowerActionConfig : CreateObjectActionConfig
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
