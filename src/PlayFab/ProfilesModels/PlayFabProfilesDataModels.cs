/*
 * Two plain enums; OperationTypes repeats the PlayStream enum's members in the same order, so
 * their values match.
 */
namespace PlayFab.ProfilesModels
{
    public enum EffectType
    {
        Allow,
        Deny,
    }

    public enum OperationTypes
    {
        Created,
        Updated,
        Deleted,
        None,
    }

}
