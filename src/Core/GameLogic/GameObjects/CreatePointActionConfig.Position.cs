namespace Core.GameLogic.GameObjects
{
    public partial class CreatePointActionConfig
    {
        /// <summary>
        /// Where the point is created.
        /// </summary>
        public ContextSiftterVector3Config ObjectPosition;
    }
}
