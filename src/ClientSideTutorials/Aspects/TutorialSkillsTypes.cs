namespace ClientSideTutorials.Aspects
{
    /// <summary>
    /// The skills that the tutorial hero can cast.
    /// </summary>
    public enum TutorialSkillsTypes
    {
        Boomerang,
        FlameGrenade,
        StunGrenade
    }
}
