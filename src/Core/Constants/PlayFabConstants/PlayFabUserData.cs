namespace Core.Constants.PlayFabConstants {
  public class PlayFabUserData {
    /// <summary>
    /// These keys are stored server-side; renaming one makes existing saved values unreachable.
    /// </summary>
    public const string CHANGE_NAME_COUNT_KEY  = "changeNameCount";
    public const string CHANGE_NAME_VIEWED_KEY = "changeNameViewed";
    /// <summary>
    /// For store information about previous opened dynamic tutorial
    /// </summary>
    public const string DYNAMIC_TUTORIAL_KEY = "DynamicTutorial";
    public const string USER_SETTINGS_KEY = "Settings";
  }
}
