// The start's copy of the "battle" scene, its network objects besides the controllers: the towers' area, with the
// HUD's tower and reinforcement buttons, and the capture points of the capture-points match, which its mode finds
// when it wakes, with their progress in the HUD and their owners on the minimap; a bush; and the configs of these
// objects, of the towers and reinforcements that the players buy, and the units' body and visual.
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI.MiniMap;
using Assets.Scripts.UI.Progress;
using Assets.Scripts.UI.Reinforcements;
using Assets.Scripts.UI.ResultScreen;
using Assets.Scripts.UI.Towers;
using Core.Aspects.Configs.CaptureConfigs;
using Core.Aspects.Configs.CaptureConfigs.Towers;
using Core.ComplexValue;
using Core.GameLogic.Aspects.BuildableObjects;
using Core.GameLogic.Aspects.CaptureAspects;
using Core.GameLogic.Aspects.CollidableObjects;
using Core.GameLogic.Behaviours;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Configs;
using Core.GameLogic.Configures.Upgrades;
using Core.GameLogic.GameModes;
using Core.GameLogic.GameObjects;
using Core.GameLogic.Guns;
using Core.Groups;
using Core.Matchmaking;
using Core.Upgrades;
using Newtonsoft.Json.Linq;
using PlayFab;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Core.UI.SlotsElements;
using Scripts.Core.GameLogic.Aspects;
using Tutorial.UGUI;
using Team = Core.Team;

namespace Player
{
    public static partial class BattleScene
    {
        /// <summary>The scene id of the towers' area, and of the first capture point; the others follow it.</summary>
        public const int AreaSceneId = 4;
        public const int PointsSceneId = 5;

        private static GameObjectConfig[] points;
        private static GameObjectConfig area;

        /// <summary>What the players buy in the battle: the towers and the reinforcement.</summary>
        private static GameObjectConfig[] Bought;

        /// <summary>The box of the towers' area, round the spawn point, whose nodes the towers stand on.</summary>
        public static readonly UnityEngine.Bounds AreaBounds = new UnityEngine.Bounds(Vector3.zero, new Vector3(10, 1, 10));

        /// <summary>
        /// The upgrades of the towers and reinforcements, which their buttons read their prices from, and of the heroes'
        /// characteristics, which the lobby's upgrades window reads their values from.
        /// </summary>
        public static UpgradesConfig[] Upgrades { get; private set; }

        /// <summary>The heroes' damage module, whose damage, 1 (all of a gun's), the upgrades window shows as the heroes' damage.</summary>
        public static GunProjectileDamageModuleConfig HeroesDamage { get; private set; }

        /// <summary>
        /// The configs of the scene's towers' area and of its three capture points (taken by a team at 100 of capture),
        /// of each tower (its ghost a visual of nothing) and reinforcement of the title's unlockable items, each bought
        /// for 15, and their upgrades.
        /// </summary>
        private static IEnumerable<GameObjectConfig> ObjectConfigs()
        {
            points = new[] { "A", "B", "C" }.Select(point => SceneConfig("Point-" + point, Aspect<CapturablePointAspectConfig>())).ToArray();
            area = SceneConfig("TowersArea", Aspect<BuildableTowersAreaAspectConfig>(), Aspect<TeamAspectConfig>());
            var towerVisual = Aspect<TowerVisualAspectConfig>();
            towerVisual.ObjectsForInstantiate = new GameObject[0];
            JObject unlockables = UnlockableItems;
            Bought = unlockables["Tower"].Select(tower => Config((string)tower[0], GameObjectType.Tower, ObjectGroup.Tower,
                    new AspectConfig[] { towerVisual }, Aspect<TeamAspectConfig>(), Price(15), Aspect<FogOfWarActorAspectConfig>()))
                .Concat(unlockables["Reinforcement"].Select(reinforcement => Config((string)reinforcement[0], GameObjectType.Unit, ObjectGroup.Reinforcement,
                    new AspectConfig[0], Aspect<TeamAspectConfig>(), Price(15)))).ToArray();
            foreach (GameObjectConfig bought in Bought)
            {
                BootScenes.Set(bought, "playFabId", bought.name);
            }

            // The upgrades of what is bought ("<id>_upgrade"): its config's price, the same at every level.
            Upgrades = Bought.Select(bought => UpgradesOf(bought.PlayFabId + "_upgrade", 0, bought.GetAspectConfigsByType<SellObjectAspectConfig>())).ToArray();
            return points.Append(area).Concat(Bought);
        }

        /// <summary>
        /// The heroes' characteristics, each under its name, over each hero's config of it (life: its health; speed: its
        /// movement; its rage; ultimate: its ultimate's energy) and, for the damage, over the heroes' damage module: a
        /// tenth of the base value more at each level.
        /// </summary>
        private static UpgradesConfig[] HeroUpgrades(List<GameObjectConfig> heroes)
        {
            HeroesDamage = ScriptableObject.CreateInstance<GunProjectileDamageModuleConfig>();
            HeroesDamage.Damage.BaseValue = 1;
            return new[]
            {
                UpgradesOf("Damage", 0.1f, new[] { HeroesDamage }),
                UpgradesOf("Life", 0.1f, heroes.Select(hero => hero.GetAspectConfigsByType<HealthAspectConfig>().First())),
                UpgradesOf("Speed", 0.1f, heroes.Select(hero => hero.GetAspectConfigsByType<ClassicMovableAspectConfig>().First())),
                UpgradesOf("Rage", 0.1f, heroes.Select(hero => hero.GetAspectConfigsByType<RageAspectConfig>().First())),
                UpgradesOf("Ultimate", 0.1f, heroes.Select(hero => hero.GetAspectConfigsByType<UserEquipmentAspectConfig>().First().UltimateSkillConfig)),
            };
        }

        /// <summary>The upgrades of a gun ("&lt;id&gt;_upgrade"): its damage module's, a tenth of its damage more at each level.</summary>
        public static UpgradesConfig GunUpgrades(GunConfig gun)
        {
            return UpgradesOf(gun.PlayFabId + "_upgrade", 0.1f, new[] { gun.DamageModuleConfig });
        }

        /// <summary>A gun's damage module: a plain hit of this damage.</summary>
        public static GunDamageModuleConfig DamageModule(float damage)
        {
            var module = ScriptableObject.CreateInstance<GunToTargetDamageModuleConfig>();
            module.Damage.BaseValue = damage;
            return module;
        }

        /// <summary>
        /// The upgrades under the id, of each of the configs: each number of a config (a complex float value, whose id is
        /// its place among them, by which the upgrades name it) grows by the share of its base value at each level.
        /// </summary>
        private static UpgradesConfig UpgradesOf(string id, float share, IEnumerable<ScriptableObject> configs)
        {
            var upgrades = ScriptableObject.CreateInstance<UpgradesConfig>();
            upgrades.PlayFabId = id;
            foreach (ScriptableObject config in configs)
            {
                var element = new UpgradeElement(config);
                ComplexFloatData[] numbers = config.GetType().GetFields().Where(field => field.FieldType == typeof(ComplexFloatData))
                    .Select(field => (ComplexFloatData)field.GetValue(config)).ToArray();
                for (int i = 0; i < numbers.Length; i++)
                {
                    numbers[i].Id = i + 1;
                    var field = new UpgradeField(typeof(ComplexFloatData), numbers[i].Id);
                    field.UpgradeLevels.AddRange(Enumerable.Range(0, UpgradesHandler.MAX_UPGRADES_LEVEL + 1).Select(level => new UpgradeLevels
                    {
                        Levels = { level },
                        FloatModificators = { new FloatModificator(NumberModificaionType.IncrementMultiplicatedBase, share * (level + 1)) },
                    }));
                    element.UpgradesFields.Add(field);
                }

                upgrades.Upgrades.Add(element);
            }

            return upgrades;
        }

        /// <summary>A unit's body: a capsule of a man's height on a kinematic rigidbody, as the scene's triggers (a bush) need it.</summary>
        private static CollidableObjectAspectConfig UnitCollider()
        {
            var body = Aspect<CollidableObjectAspectConfig>();
            body.ColliderType = CollidersTypes.CapsuleCollider;
            body.Center = Vector3.up;
            body.Radius = 0.5f;
            body.Height = 2f;
            body.IsNeedUseRigidbody = true;
            body.IsKinematic = true;
            body.UseGravity = false;
            return body;
        }

        /// <summary>A unit's visual, of no parts, which the fog of war fades.</summary>
        private static SimpleVisualAspectConfig UnitVisual()
        {
            var visual = Aspect<SimpleVisualAspectConfig>();
            visual.ObjectsForInstantiate = new GameObject[0];
            visual.IsFogOfWarActive = true;
            return visual;
        }

        private static SellObjectAspectConfig Price(float price)
        {
            var sell = Aspect<SellObjectAspectConfig>();
            sell.BuyPrice.BaseValue = price;
            return sell;
        }

        /// <summary>The config of an object of the scene, which is of none of the objects' groups.</summary>
        private static GameObjectConfig SceneConfig(string name, params AspectConfig[] aspects)
        {
            GameObjectConfig config = Config(name, GameObjectType.SceneObject, ObjectGroup.Player, new AspectConfig[0], aspects);
            config.GetGroupConfig.Groups = new ObjectGroup[0];
            return config;
        }

        /// <summary>The network objects that the battle scene of the match type holds besides its controllers: scene id, config and team.</summary>
        public static IEnumerable<(int SceneId, GameObjectConfig Config, Team Team)> SceneObjects(MatchType type)
        {
            var objects = new List<(int, GameObjectConfig, Team)> { (AreaSceneId, area, Team.Team0) };
            if (type == MatchType.Captured)
            {
                objects.AddRange(points.Select((point, i) => (PointsSceneId + i, point, Team.Neutral)));
            }

            return objects;
        }

        /// <summary>The scene's network objects as the scene holds them before the server spawns them: each a network object of its config, with its aspects.</summary>
        private static GameObject[] NetworkSceneObjects(Transform parent, MatchType type)
        {
            return SceneObjects(type).Select(sceneObject =>
            {
                GameObject go = NewObject(sceneObject.Config.name, parent, typeof(NetworkIdentity), typeof(NetworkObject));
                go.GetComponent<NetworkIdentity>().ForceSceneId(sceneObject.SceneId);
                go.GetComponent<NetworkObject>().GameObjectType = GameObjectType.SceneObject;
                go.GetComponent<NetworkObject>().GameObjectConfig = sceneObject.Config;
                foreach (AspectsConfigContainer aspect in sceneObject.Config.GetAspects())
                {
                    go.AddComponent(aspect.AspectConfig.ObjectType);
                }

                return go;
            }).ToArray();
        }

        /// <summary>
        /// The mode's network objects of the scene, and its match-wide config, whose support reinforcement is bought
        /// with its button; the towers' area of the player's team (ten by ten, round the spawn point), which the mode's
        /// areas controller knows, with the HUD's tower buttons; the reinforcement buttons' two slots; a bush; and in a
        /// capture-points match its points.
        /// </summary>
        private static void ModeObjects(InGameMode mode, GameObject battleUi, MatchType type)
        {
            GameObject[] objects = NetworkSceneObjects(mode.transform, type);
            var total = ScriptableObject.CreateInstance<InGameModeTotalConfig>();
            total.SupportReinforcements = Bought.Where(c => c.GameObjectType == GameObjectType.Unit).ToArray();
            total.AttackReinforcements = new GameObjectConfig[0];
            BootScenes.Set(mode, "totalConfig", total);

            GameObject towersArea = objects[0];
            towersArea.AddComponent<BoxCollider>().size = AreaBounds.size;
            towersArea.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
            var areas = NewObject(nameof(BuildableAreasController), mode.transform, typeof(BuildableAreasController));
            BootScenes.Set(areas.GetComponent<BuildableAreasController>(), "creatableAreasObjects", new[] { towersArea });
            BootScenes.Set(mode, "buildableAreasController", areas.GetComponent<BuildableAreasController>());
            NewObject("towerBuilding", battleUi.transform, typeof(RectTransform), typeof(UITowerBuildingManager));

            var reinforcements = NewObject("reinforcements", battleUi.transform, typeof(RectTransform), typeof(ReinforcementController));
            BootScenes.Set(battleUi.GetComponent<UGUIEquipHandler>(), "reinforcementController", reinforcements.GetComponent<ReinforcementController>());
            BootScenes.Set(battleUi.GetComponent<UGUIEquipHandler>(), "reinforcementSlots", Enumerable.Range(1, 2)
                .Select(i => NewObject("holder", NewObject("slot" + i, reinforcements.transform, typeof(RectTransform), typeof(SlotButtonElement)).transform, typeof(RectTransform)).transform)
                .Cast<RectTransform>().ToArray());

            // The ground, which a ray down from a unit outside the area meets.
            GameObject ground = NewObject("Ground", mode.transform, typeof(BoxCollider));
            ground.transform.position = new Vector3(0, -0.5f, 0);
            ground.GetComponent<BoxCollider>().size = new Vector3(200, 1, 200);

            // A bush beside the area, which a unit walks into.
            GameObject bush = NewObject("Bush", mode.transform, typeof(TriggeredBush));
            bush.transform.position = new Vector3(8, 0, 0);
            var leaves = bush.AddComponent<BoxCollider>();
            leaves.isTrigger = true;
            leaves.size = new Vector3(2, 2, 2);
            NewObject("leaves", bush.transform, typeof(Animator));

            if (type == MatchType.Captured)
            {
                CapturePoints((CapturedPointsMode)mode, objects.Skip(1).Select(point => point.GetComponent<CapturablePointAspect>()).ToArray(), battleUi);
            }
        }

        /// <summary>
        /// The capture-points mode's points, each open to both teams, and the HUD's parts of them: a marker of each
        /// point's progress and the minimap's point of each, with the images of the team that holds it.
        /// </summary>
        private static void CapturePoints(CapturedPointsMode mode, CapturablePointAspect[] aspects, GameObject battleUi)
        {
            mode.teamFirstCapturePointsData = aspects.Select(point => new CapturedPointData { Name = point.name, point = point, NecessaryPoints = aspects.Take(0).ToArray(), AdditivePoints = aspects.Take(0).ToArray() }).ToArray();
            mode.teamSecondCapturePointsData = mode.teamFirstCapturePointsData;

            var progress = NewObject("capturePointsProgress", battleUi.transform, typeof(RectTransform), typeof(UICapturePointsProgress)).GetComponent<UICapturePointsProgress>();
            BootScenes.Set(progress, "markers", points.Select(point => NewObject(point.name, progress.transform, typeof(RectTransform), typeof(UICapturePointMarker)).GetComponent<UICapturePointMarker>()).ToList());
            var minimap = NewObject("capturePoints", battleUi.GetComponentInChildren<UIMiniMapController>(true).transform, typeof(RectTransform), typeof(UIMinimapCapturePointsController));
            BootScenes.Set(minimap.GetComponent<UIMinimapCapturePointsController>(), "uiMiniMapCapturePoints", points.Select(point =>
            {
                var element = NewObject(point.name, minimap.transform, typeof(RectTransform), typeof(UIMiniMapCapturePoint)).GetComponent<UIMiniMapCapturePoint>();
                BootScenes.Set(element, "currentPointConfig", point);
                return element;
            }).ToArray());
        }

        /// <summary>The results' map: an image of each capture point, coloured by the team that holds it at the end.</summary>
        private static void PointsMap(GameResultsMapHandler map)
        {
            BootScenes.Set(map, "capturePointImages", points.Select(point => NewObject(point.name, map.transform, typeof(RectTransform), typeof(Image)).GetComponent<Image>()).ToArray());
        }
    }
}
