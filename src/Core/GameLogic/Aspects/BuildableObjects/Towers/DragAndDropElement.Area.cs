namespace Core.GameLogic.Aspects.BuildableObjects.Towers
{
    public partial struct DragAndDropElement
    {
        /// <summary>
        /// The build area the element is dragged over, or null when it is over none.
        /// </summary>
        public IBuildableAreaAspect Area { get; private set; }
    }
}
