namespace Core.ScenesManagment
{
    /// <summary>
    /// What a set of scenes is for. A battle's set is picked by its match types instead.
    /// </summary>
    public enum SceneType
    {
        None,
        InitScene,
        MainMenu,
        Battle,
        TutorialWaterDefenceSchematic
    }
}
