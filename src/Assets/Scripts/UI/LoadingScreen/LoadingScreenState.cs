namespace Assets.Scripts.UI.LoadingScreen
{
    /// <summary>
    /// Stages of UILoadingScreen: idle, fading in before the load, loading, and the one frame after it.
    /// </summary>
    public enum LoadingScreenState
    {
        inActive,
        beforeLoading,
        loading,
        afterLoading
    }
}
