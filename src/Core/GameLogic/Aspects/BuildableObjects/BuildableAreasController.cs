/*
 * Lets the local player place a tower by touch: a ghost tower follows the finger over buildable
 * areas, turning green when snapped onto a free node and red otherwise, and on drop the chosen
 * area and node indexes are reported through OnBuyTower. Static entry points such as
 * RegisterDownButton, IsTowerDrag and OnTowerDrop reach the controller held in
 * SharedSingletons.Game.ModeData. Drag, touch and timer state live in static fields shared by all
 * instances. The expected order is RegisterDownButton, then IsTowerDrag or the Update loop while
 * the finger moves, then OnTowerDrop. If no drag has begun by the time of the drop, the tower is
 * placed under the player's controlled unit instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Infrastructure.Helpers;
using Assets.Scripts.UI.Towers;
using Core.GameLogic.Aspects.BuildableObjects.Towers;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Data;
using Core.GameLogic.GameObjects;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Core.GameLogic.Aspects.BuildableObjects
{
    public class BuildableAreasController : MonoBehaviour
    {
        /// <summary>
        /// Scene objects scanned once in Awake; only those carrying an IBuildableAreaAspect
        /// component become entries of CreatableAreas.
        /// </summary>
        [SerializeField] private GameObject[] creatableAreasObjects;

        /// <summary>
        /// Areas in the order Awake found them; each area's Index is its position here, and ray
        /// tests walk this order, so the first matching area wins.
        /// </summary>
        public List<IBuildableAreaAspect> CreatableAreas = new List<IBuildableAreaAspect>();

        /// <summary>
        /// Seconds the node mesh stays shown with no pending tower before Update hides it again.
        /// </summary>
        private const float AutoDisableMaxTime = 7f;
        /// <summary>
        /// Controlled unit of the local user, cached on button press and refreshed by
        /// GetUnitPosition when null or destroyed.
        /// </summary>
        private IGameObject unitObject;
        /// <summary>
        /// Mirrors the last ShowNodesMesh argument; while true and no tower is pending, Update
        /// counts autoDisableTime down.
        /// </summary>
        private static bool needAutoDisable = false;
        private static float autoDisableTime = 0f;

        /// <summary>
        /// Raised with the tower's PlayFabId when a drop finds no valid node.
        /// </summary>
        public Action<string> OnFailBuildTowerOnTutor;
        /// <summary>
        /// False from button press until the hold timer runs out or a touch is registered; decides
        /// whether a drop uses the finger position or the unit position.
        /// </summary>
        private static bool isDragging = false;
        
        /// <summary>
        /// Ghost object created by TowersGhostHelper for the tower being placed; null means no
        /// placement is in progress, which is what Update tests each frame.
        /// </summary>
        private GameObject pendingTower;
        /// <summary>
        /// Arguments are area Index, node Index and the tower's PlayFabId, in that order.
        /// </summary>
        public Action<int, int, string> OnBuyTower;

        [UsedImplicitly]
        void Awake()
        {
            // Returns early when CreatableAreas is already filled, so areas are not added twice.
            if(CreatableAreas.Count > 0) return;
            
            foreach (var areaObject in creatableAreasObjects)
            {
                var creatableArea = areaObject.GetComponent<IBuildableAreaAspect>();
                if(creatableArea != null)
                {
                    CreatableAreas.Add(creatableArea);
                    // Index counts only accepted areas: for objects A, B (no aspect), C, A gets 0
                    // and C gets 1.
                    creatableArea.Index = CreatableAreas.Count - 1;
                }
            }
        }

        /// <summary>
        /// Converts a screen point into a ray from the main camera and resolves it like any other
        /// ray.
        /// </summary>
        DragAndDropElement GetDragAndDropElement(Vector2 screenPos)
        {
            var ray = UnityEngine.Camera.main.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y));
            return GetDragAndDropElement(ray);
        }
        
        /// <summary>
        /// Area colliders take priority; only when none is hit does the ray test the ground, with
        /// mask 1 selecting layer 0, within 100 units. With no hit at all the position is
        /// Vector3.zero, and Area is null whenever no area was hit.
        /// </summary>
        DragAndDropElement GetDragAndDropElement(Ray ray)
        {
            var dndElement = FindDragAndDropElementInAreas(ray);
                            
            if(dndElement.Area != null)
            {
                return dndElement;
            }
                            
            int groundMask = 1;
            
            var hasGround = Physics.Raycast(ray, out var touchView, 100, groundMask);

            return new DragAndDropElement(hasGround ? touchView.point : Vector3.zero, null);
        }

        /// <summary>
        /// Returns the first area in CreatableAreas order whose own collider the ray hits within
        /// 100 units, not the nearest one; Collider.Raycast ignores all other colliders, so objects
        /// in front do not block it.
        /// </summary>
        DragAndDropElement FindDragAndDropElementInAreas(Ray ray)
        {
            RaycastHit areaHit = new RaycastHit();
            if(CreatableAreas != null && CreatableAreas.Count > 0)
            {
                foreach (var area in CreatableAreas)
                {
                    bool raycastWorks = area.AreaCollider.Raycast(ray, out areaHit, 100);
                    
                    if(raycastWorks)
                    {
                        return new DragAndDropElement(areaHit.point, area);
                    }
                }
            }

            return new DragAndDropElement(Vector3.zero, null);
        }

        /// <summary>
        /// Gives the free, existing node under layerPos, or null when there are no areas, no area,
        /// a team other than the local user's, no node at that spot, an occupied node, or a node
        /// whose IsExists is false.
        /// </summary>
        private IBuildableNode PlaceOnNodesNet(IBuildableAreaAspect area, Vector3 layerPos, Team team)
        {
            if(CreatableAreas == null || CreatableAreas.Count == 0 || area == null)
            {
                return null;
            }

            if(!CheckValidTeam(team))
                return null;
            
            var node = area.GetNodeByIntersection(layerPos);
            
            if (node == null || area.OccupiedNodesIndexes.Contains(node.Index) || node.IsExists == false)
            {
                return null;
            }

            return node;
        }

        /// <summary>
        /// Passes only when the team equals the local user's team; callers pass the area's own
        /// team, so only areas of the local player's team accept towers here.
        /// </summary>
        private bool CheckValidTeam(Team team)
        {
            bool valid = true;
            
            if(SharedSingletons.Game.InGameUsers.LocalUser.Team != team)
            {
                return false;
            }
            
            return valid;
        }

        /// <summary>
        /// Sets the colour on each child renderer's material; Renderer.material gives that renderer
        /// its own material instance, so shared materials are not recoloured.
        /// </summary>
        private void PaintTower(GameObject tower, Color color)
        {
            var renderers = tower.GetComponentsInChildren<Renderer>();

            foreach (var renderer in renderers)
            {
                renderer.material.color = color;
            }
        }
        
        /// <summary>
        /// When no touch position is passed it reads the tracked finger, even if a ray is forced,
        /// though the ray then decides the hit. The ghost first moves to the raw hit point in red;
        /// only when a placeable node is found is it snapped to the node's position and turned
        /// green, and that node is returned.
        /// </summary>
        private IBuildableNode GetPlaceGhost(GameObject ghost, Vector2? newTouchPos = null, Ray? forceRay = null)
        {
            Vector2 touchPos = newTouchPos ?? GetTowerClickPosition();
            DragAndDropElement element = forceRay == null ? GetDragAndDropElement(touchPos) : GetDragAndDropElement(forceRay.Value);
            
            ghost.transform.position = element.Position;
            this.PaintTower(ghost, Color.red);
            
            if (element.Area == null)
            {
                return null;
            }
            
            IBuildableNode node = PlaceOnNodesNet(element.Area, element.Position, element.Area.TeamAspect.Team);

            if(node == null)
            {
                return null;
            }
            
            ghost.transform.position = node.Position;
            this.PaintTower(ghost, Color.green);

            return node;
        }

        /// <summary>
        /// Searches in two passes so a node right beside the point wins over one found at the wider
        /// nodeDistance offsets.
        /// </summary>
        public IBuildableNode GetNearestNode(Vector2 touchPos, float nodeDistance)
        {
            IBuildableNode node = SearchOfNearestNodeImplementation(touchPos, 1f); // проверяет, нет ли ноды непосредственно возле точки
            if (node != null) return node;
            return SearchOfNearestNodeImplementation(touchPos, nodeDistance);
        }

        private IBuildableNode SearchOfNearestNodeImplementation(Vector2 touchPos, float nodeDistance)
        {
            DragAndDropElement element = GetDragAndDropElement(touchPos);
            return SearchOfNearestNodeImplementation(element, nodeDistance);
        }

        /// <summary>
        /// When the point is off every area, casts eight downward rays from 10 units above, at
        /// offsets of plus or minus nodeDistance on x and z, and keeps the hit nearest that raised
        /// point. Example: nodeDistance 3 at (5,0,5) tests rays from (2,10,2) to (8,10,8), skipping
        /// (5,10,5). The chosen area then decides the node through PlaceOnNodesNet, so it may still
        /// be rejected.
        /// </summary>
        private IBuildableNode SearchOfNearestNodeImplementation(DragAndDropElement dndElement, float nodeDistance)
        {
            if (dndElement.Area == null)
            {
                // try to look around
                var basePos = new Vector3(dndElement.Position.x, dndElement.Position.y + 10, dndElement.Position.z);
                float maxDist = float.MaxValue;
                for (int x = -1; x <= 1; x++)
                {
                    for (int y = -1; y <= 1; y++)
                    {
                        if (x == 0 && y == 0) continue;
                        Vector3 ray = new Vector3(basePos.x + x * nodeDistance, basePos.y, basePos.z + y * nodeDistance);
                        Ray newRay = new Ray(ray, Vector3.down);
                        DragAndDropElement newDnd = FindDragAndDropElementInAreas(newRay);
                        if (newDnd.Area == null) continue;
                        float newDist = Vector3.Distance(basePos, newDnd.Position);
                        if (newDist < maxDist)
                        {
                            maxDist = newDist;
                            dndElement = newDnd;
                        }
                    }
                }
            }
            if (dndElement.Area == null) return null;

            return PlaceOnNodesNet(dndElement.Area, dndElement.Position, dndElement.Area.TeamAspect.Team);
        }

        /// <summary>
        /// Returns false when the mode has no controller or no ghost could be created; otherwise
        /// moves the ghost under the finger and shows the node mesh.
        /// </summary>
        public static bool IsTowerDrag(GameObjectConfig tower)
        {
            var controller = SharedSingletons.Game.ModeData.BuildableAreasController;
            if (controller == null)
            {
                return false;
            }

            return controller.OnTowerDragImplementation(tower);
        }

        private bool OnTowerDragImplementation(GameObjectConfig tower)
        {
            // The ghost is created lazily on the first drag call and reused afterwards.
            if (pendingTower == null)
            {
                pendingTower = TowersGhostHelper.Instance.CreateTowerGhost(tower);
            }

            if (pendingTower == null)
            {
                return false;
            }

            GetPlaceGhost(pendingTower);
            ShowNodesMesh(true);
            return true;
        }

        /// <summary>
        /// Last value passed to ShowNodesMesh.
        /// </summary>
        public static bool LastNodeMeshState { get; private set; }
        
        /// <summary>
        /// Starts a placement: clears the drag flag and arms a half-second hold before Update
        /// treats the press as a drag. Reads the controller without a null check, so it must exist.
        /// Caches the controlled unit and creates the ghost unless one is already pending.
        /// </summary>
        public static void RegisterDownButton(GameObjectConfig config)
        {
            isDragging = false;
            timeToBeginDrag = .5f;
            
            var controller = SharedSingletons.Game.ModeData.BuildableAreasController;

            controller.unitObject = SharedSingletons.Game?.InGameUsers?.LocalUser?.UserObject?.GetUserControlledUnit();

            ShowNodesMesh(true);

            if (controller.pendingTower == null)
            {
                controller.pendingTower = TowersGhostHelper.Instance.CreateTowerGhost(config);
            }
        }

        /// <summary>
        /// Every call rearms the 7 second auto-hide timer and hides the sell button. Areas are
        /// tinted relative to the local user's team; hiding also hides the building buttons and
        /// preview.
        /// </summary>
        public static void ShowNodesMesh(bool show)
        {
            needAutoDisable = show;
            autoDisableTime = AutoDisableMaxTime;
            
            Client.UiManager?.HideSellButton();

            LastNodeMeshState = show;
            var buildAreaController = SharedSingletons.Game.ModeData.BuildableAreasController;
            Team trackableTeam = SharedSingletons.Game.InGameUsers.LocalUser.Team;
            
            foreach (IBuildableAreaAspect creatableArea in SharedSingletons.Game.ModeData.BuildableAreasController.CreatableAreas)
            {
                creatableArea.UpdateMeshColor(trackableTeam, show);
            }

            if(!show)
            {
                UITowerBuildingManager.instance?.HideButtonsAndPreview();
            }
        }
        
        /// <summary>
        /// Forwards to the controller in SharedSingletons, which must not be null here.
        /// </summary>
        public static void OnTowerDrop(GameObjectConfig towerConfig)
        {
            SharedSingletons.Game.ModeData.BuildableAreasController.OnTowerDropImpl(towerConfig);
        }
        private void OnTowerDropImpl(GameObjectConfig towerConfig)
        {
            // The mesh and ghost are hidden first, so they vanish whether or not a node is found.
            ShowNodesMesh(false);

            TowersGhostHelper.Instance.HideTowerGhost();
            
            // Nothing to place when no press started a placement.
            if (pendingTower == null) return;

            IBuildableNode node = null;
            
            // у нас два варианта размещения, первый - это когда мы все ещё не отпустили точку, тогда мы ставим в предыдущий вектор
            if (isDragging)
            {
                // Uses the last recorded finger position, which survives the finger lifting
                // because the LastTouchPosition setter ignores Vector2.zero.
                node = GetPlaceGhost(
                    pendingTower, 
                    newTouchPos: LastTouchPosition,
                    forceRay: null);
            }
            else
            {
                // The ray starts 2 units above the unit and points straight down.
                var pos = GetUnitPosition();
                var newRay = new Ray(pos, Vector3.down);
                node = GetPlaceGhost(
                    pendingTower, 
                    newTouchPos: null,
                    forceRay: newRay);
                
                // вообще, тут может возникнуть проблема: юнит может быть на 1.5-2 метра выше автоматически генерируемых нод, 
                // из-за чего при даже использовании луча вниз он может не засечь ноду. И мы прпоустим нужную.
                // в таком случае, мы еще раз делаем от него поиск - только чуть поочередно смещаясь в разные стороны (взглядом - ловить луч только вниз).
                if (node == null)
                {
                    // Only helps when the downward ray missed every area: then the eight-ray
                    // search with spacing 3 runs around the ground hit, or around Vector3.zero if
                    // the ground was missed too.
                    var dndElement = GetDragAndDropElement(newRay);
                    node = SearchOfNearestNodeImplementation(dndElement, 3);
                }
            }
            
            // On failure the ghost reference is dropped and the fail callback gets the tower's
            // PlayFabId; OnBuyTower is not raised.
            if(node == null) 
            {
                pendingTower = null;
                OnFailBuildTowerOnTutor?.Invoke(TowersGhostHelper.Instance.LastTowerType.PlayFabId);
                return;
            }
            
            // Reports the chosen slot; the node is not marked occupied here.
            OnBuyTower?.Invoke(node.CreatableArea.Index, node.Index, TowersGhostHelper.Instance.LastTowerType.PlayFabId);
            
            ShowNodesMesh(false);
            SharedSingletons.Game.ModeData.BuildableAreasController.pendingTower = null;
        }

        /// <summary>
        /// Returns Vector3.zero when no live controlled unit can be found; the 2 unit lift puts the
        /// ray origin above the unit.
        /// </summary>
        private Vector3 GetUnitPosition()
        {
            bool needRefresh = unitObject == null || unitObject.IsDestroyed;
            if (needRefresh)
            {
                unitObject = SharedSingletons.Game?.InGameUsers?.LocalUser?.UserObject?.GetUserControlledUnit();
            }
            
            if(unitObject == null || unitObject.IsDestroyed) return Vector3.zero;
            
            return new Vector3(unitObject.Position.x, unitObject.Position.y + 2, unitObject.Position.z);
        }

        /// <summary>
        /// Makes the ghost fully transparent and drops the reference without destroying the object.
        /// </summary>
        public void ClearPendingTower()
        {
            if (this.pendingTower != null)
            {
                PaintTower(pendingTower, alphaColor);
            }
            
            this.pendingTower = null;
        }

        /// <summary>
        /// With a pending tower: during a drag the ghost follows the finger each frame; before that
        /// the hold timer counts down and the ghost stays transparent until RegisterTouch starts
        /// the drag. Without one, the mesh hides itself 7 seconds after the last
        /// ShowNodesMesh(true).
        /// </summary>
        [UsedImplicitly]
        private void Update()
        {
            if (this.pendingTower != null)
            {
                if (isDragging)
                {
                    var node = GetPlaceGhost(pendingTower);
                }
                else
                {
                    timeToBeginDrag -= Time.deltaTime;
                    if (timeToBeginDrag <= 0f)
                    {
                        RegisterTouch();
                    }
                    else if(this.pendingTower)
                    {
                        PaintTower(pendingTower, alphaColor);
                    }
                }
            }
            else if(needAutoDisable)
            {
                autoDisableTime -= Time.deltaTime;
                if (autoDisableTime <= 0f)
                {
                    ShowNodesMesh(false);
                }
            }
        }

        /// <summary>
        /// Hold time left before a press becomes a drag; set to 0.5 by RegisterDownButton.
        /// </summary>
        private static float timeToBeginDrag = 0f;
        
        /// <summary>
        /// Fully transparent, used to hide the ghost without disabling it.
        /// </summary>
        private Color alphaColor = new Color(0, 0, 0, 0);

        #region Touch input
        /// <summary>
        /// Last non-zero finger position; kept after the finger lifts so a drop can still use it.
        /// </summary>
        private static Vector2 touchPosition = Vector2.zero;
        
        private static Vector2 LastTouchPosition
        {
            get { return touchPosition; }

            set
            {
                if (value != Vector2.zero)
                {
                    touchPosition = value;
                }
            }
        }

        /// <summary>
        /// Id of the tracked finger, -1 when none.
        /// </summary>
        private static int lastFingerId = -1;

        /// <summary>
        /// Picks up a finger if none is tracked, which also starts a drag; returns Vector2.zero
        /// until the tracked finger appears in Input.touches.
        /// </summary>
        public static Vector2 GetTowerClickPosition()
        {
            if (lastFingerId == -1 && Input.touches.Length > 0)
            {
                RegisterTouch();
            }

            if (lastFingerId == -1)
            {
                return Vector2.zero;
            }

            foreach (Touch touchData in Input.touches)
            {
                if (touchData.fingerId == lastFingerId)
                {
                    LastTouchPosition = touchData.position;
                    return LastTouchPosition;
                }
            }

            // keep triying to get touch
            return Vector2.zero;
        }

        /// <summary>
        /// Forgets the tracked finger once it is no longer among the touches, so the next press can
        /// pick up a new one.
        /// </summary>
        public static bool IsButtonPressed()
        {
            if (lastFingerId == -1)
            {
                return false;
            }

            foreach (Touch touchData in Input.touches)
            {
                if (touchData.fingerId == lastFingerId)
                {
                    return true;
                }
            }

            lastFingerId = -1;
            return false;
        }

        /// <summary>
        /// Sets the drag flag even with no touches; of several touches it tracks the last one in
        /// Input.touches, and keeps an already tracked finger.
        /// </summary>
        public static void RegisterTouch()
        {
            isDragging = true;
            if(lastFingerId == -1 && Input.touches.Length > 0)
            {
                lastFingerId = Input.touches[Input.touches.Length - 1].fingerId;
            }
        }

        /// <summary>
        /// Only clears the finger id; isDragging keeps its value.
        /// </summary>
        public static void ReleaseTouch()
        {
            lastFingerId = -1;
        }
        #endregion
    }
}
