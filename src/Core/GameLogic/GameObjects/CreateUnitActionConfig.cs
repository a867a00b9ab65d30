/*
 * Creates a unit using the shared sequence in CreateObjectActionConfig. Because this CreateObject
 * returns null, the base Use logs an error and continues.
 */
namespace Core.GameLogic.GameObjects
{
    using System;
    using Aspects;

    /// <summary>
    /// Action создания unit
    /// </summary>
    [ItsCreateIGameObject]
    [SerializeConfigInfo("Action создания unit")]
    [Serializable]
    public class CreateUnitActionConfig : CreateObjectActionConfig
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
