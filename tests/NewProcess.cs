using System.Collections;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Assets.Scripts.UI.Common;
using SolleTia.BackEnd;
using UI.UGUI.Offers;
using Xunit.Sdk;

[assembly: Game.Tests.NewProcess]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts the game as a new process would, as far as its world does not: the game's
    /// static state that outlives a world (the listeners of its static events, the title data it
    /// read, a request that the old world left waiting, what was shown once a session, the
    /// signed-in id, the selected hero, the heroes' loadouts, the clothes worn, a battle's pop-ups on screen, the player
    /// prefs that the engine keeps for the process) starts empty.
    /// </summary>
    public sealed class NewProcessAttribute : BeforeAfterTestAttribute
    {
        private const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        public override void Before(MethodInfo methodUnderTest)
        {
            Start();
        }

        /// <summary>The static state as a new process starts with it; a test that starts the game again in one test calls it too.</summary>
        public static void Start()
        {
            // The game's static events keep the listeners of its type initializers, none of an old world.
            foreach (System.Type type in typeof(PlayFabCtrl).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                foreach (FieldInfo field in type.GetFields(Statics | BindingFlags.DeclaredOnly))
                {
                    if (typeof(System.Delegate).IsAssignableFrom(field.FieldType) && !field.IsInitOnly && field.GetValue(null) is System.Delegate listeners)
                    {
                        field.SetValue(null, System.Delegate.Combine(listeners.GetInvocationList().Where(d => !OfAWorld(d.Target)).ToArray()));
                    }
                }
            }

            Clear(typeof(PlayFabTitleDataCtrl), "titleData", "parsedTitleData", "changedKeys");
            Set(typeof(PlayFabOffersCtrl), "refreshRequestInProgress", false);
            Set(typeof(PlayFabOffersCtrl), "lastOffersDataString", null);
            typeof(PlayFabMinerCtrl).GetProperty(nameof(PlayFabMinerCtrl.PopupShowed), Statics).SetValue(null, false);
            typeof(PlayFabLoginCtrl).GetProperty(nameof(PlayFabLoginCtrl.PlayFabId), Statics).SetValue(null, null);
            Set(typeof(PlayFabEquipmentCtrl), "selectedCharacter", null);
            typeof(PlayFabClothesCtrl).GetProperty("CurrentClothes", Statics).SetValue(null, new System.Collections.Generic.List<string>());
            PlayFabEquipmentCtrl.CharactersEquipments.Clear();
            typeof(UIGamePopupsController).GetProperty(nameof(UIGamePopupsController.CurrentShowedState), Statics).SetValue(null, false);
            UnityEngine.PlayerPrefs.DeleteAll();
        }

        /// <summary>An object that a world made: an engine object, an object of the game's own class, or a closure over one.</summary>
        private static bool OfAWorld(object target)
        {
            switch (target)
            {
                case null:
                    return false;
                case UnityEngine.Object _:
                    return true;
            }

            System.Type type = target.GetType();
            return type.IsDefined(typeof(CompilerGeneratedAttribute), false)
                ? type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(f => OfAWorld(f.GetValue(target)))
                : type.Assembly == typeof(PlayFabCtrl).Assembly;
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
