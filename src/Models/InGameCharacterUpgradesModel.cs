namespace Models
{
    /// <summary>
    /// Empty model with no fields or behaviour.
    /// </summary>
    public class InGameCharacterUpgradesModel
    {
    }
}
