namespace Assets.Scripts.UI.ResultScreen
{
    /// <summary>
    /// A tab of the finish board: which tab it is and how its presentation runs.
    /// </summary>
    public interface IFinishBoardTabPanel
    {
        FinishBoardTabType GetPanelTabType();
        bool PresentationFinished();
        bool IsAvaialble();
        bool CouldBeInterrupted();
        bool ShouldBeAutoPresented();
        void OnDismissTabPanel();
    }
}
