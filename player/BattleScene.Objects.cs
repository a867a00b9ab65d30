// The start's copy of the "battle" scene, its network objects besides the controllers: the capture points of the
// capture-points match, which its mode finds when it wakes, with their progress in the HUD and their owners on the
// minimap.
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI.MiniMap;
using Assets.Scripts.UI.Progress;
using Assets.Scripts.UI.ResultScreen;
using Core.Aspects.Configs.CaptureConfigs;
using Core.GameLogic.Aspects.CaptureAspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameModes;
using Core.GameLogic.GameObjects;
using Core.Groups;
using Core.Matchmaking;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Team = Core.Team;

namespace Player
{
    public static partial class BattleScene
    {
        /// <summary>The scene id of the first capture point; the others follow it.</summary>
        public const int PointsSceneId = 4;

        private static GameObjectConfig[] points;

        /// <summary>The capture points' configs: three points of the scene, taken by a team at 100 of capture.</summary>
        private static IEnumerable<GameObjectConfig> PointConfigs()
        {
            points = new[] { "A", "B", "C" }.Select(point => SceneConfig("Point-" + point, Aspect<CapturablePointAspectConfig>())).ToArray();
            return points;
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
            return type == MatchType.Captured ? points.Select((point, i) => (PointsSceneId + i, point, Team.Neutral)) : new (int, GameObjectConfig, Team)[0];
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
        /// The capture-points mode's points, each open to both teams, and the HUD's parts of them: a marker of each
        /// point's progress and the minimap's point of each, with the images of the team that holds it.
        /// </summary>
        private static void CapturePoints(CapturedPointsMode mode, GameObject battleUi)
        {
            var aspects = NetworkSceneObjects(mode.transform, MatchType.Captured).Select(point => point.GetComponent<CapturablePointAspect>()).ToArray();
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
