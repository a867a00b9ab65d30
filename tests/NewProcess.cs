using System.Collections;
using System.Reflection;
using SolleTia.BackEnd;
using UI.UGUI.Offers;
using Xunit.Sdk;

[assembly: Game.Tests.NewProcess]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts the game as a new process would, as far as its world does not: the game's
    /// static caches that outlive a world (the title data it read, a request that the old world
    /// left waiting, what was shown once a session, the signed-in id) start empty.
    /// </summary>
    public sealed class NewProcessAttribute : BeforeAfterTestAttribute
    {
        private const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public override void Before(MethodInfo methodUnderTest)
        {
            Clear(typeof(PlayFabTitleDataCtrl), "titleData", "parsedTitleData", "changedKeys");
            Set(typeof(PlayFabOffersCtrl), "refreshRequestInProgress", false);
            Set(typeof(PlayFabOffersCtrl), "lastOffersDataString", null);
            typeof(PlayFabMinerCtrl).GetProperty(nameof(PlayFabMinerCtrl.PopupShowed), Statics).SetValue(null, false);
            typeof(PlayFabLoginCtrl).GetProperty(nameof(PlayFabLoginCtrl.PlayFabId), Statics).SetValue(null, null);
        }

        private static void Clear(System.Type type, params string[] fields)
        {
            foreach (string field in fields)
            {
                ((IDictionary)type.GetField(field, Statics).GetValue(null)).Clear();
            }
        }

        private static void Set(System.Type type, string field, object value)
        {
            type.GetField(field, Statics).SetValue(null, value);
        }
    }
}
