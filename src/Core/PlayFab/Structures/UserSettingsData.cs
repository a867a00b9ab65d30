/*
 * User settings with nullable flags, so "not set" stays distinct from false.
 */
namespace Core.PlayFab.Structures
{
    public class UserSettingsData
    {
        public bool? ReceiveHealthChange;
        public bool? UseAutoAim;
    }
}
