/*
 * Owns the runtime fog: on Awake it builds a FogOfWarController for the level size, publishes it
 * through the static FogController, and starts a background thread running StartFog. Update then
 * polls on a 0.2-second timeout, copies the local user's team, and asks for a new fog pass only
 * while the controller's InProgress is false. A networked byte triggers a full fog sync when it
 * changes, and OnDestroy aborts the thread and clears the static reference.
 */
using Core.GameLogic.Aspects;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityHelpers.NetworkExtension;
using JetBrains.Annotations;

namespace Core.FogOfWar
{
    /// <summary>
    /// This attribute makes Unity run Awake, Update and OnDestroy in the editor too, so the
    /// controller and thread are created outside play mode as well.
    /// </summary>
    [ExecuteInEditMode]
    /// <summary>
    /// Класс реализующий функционал тумана войны.
    /// </summary>
    public class FogOfWarManager : NetworkBehaviourSmartSerializer
    {
        [SerializeField]
        public int LevelWidth = 128;
        [SerializeField]
        public int LevelHeight = 128;
        [SerializeField]
        public float RevealSpeed = 15;
        [SerializeField]
        public float CoverSpeed = 5;
        [SerializeField]
        public float FogScale = 1f;
        public Texture2D Resistence;

        
        public SerializableByte HashSetTeams = new SerializableByte(0);
        private FogOfWarController fogOfWarController;
        private Thread fogThread;
        private UpdateTimeout updateTimeout;

        private const float RefreshFogTimeout = 0.2f;

        public const string PathToFogTexturesFolder = "Assets/SolleTiaSharedAssets/Textures/FogOfWar/";
        public static string ResitenceMapName => SceneManager.GetActiveScene().name + "_ResistanceMap.png";
        public static IFogOfWarController FogController { get; private set; }

        /// <summary>
        /// Returns the transform position shifted by half the level size on x and z; at the origin
        /// with a 128×128 level this gives (64, 0, 64), so with FogScale 1 the world point (0, 0,
        /// 0) maps to cell (64, 64).
        /// </summary>
        public Vector3 CalculateScaledOffset()
        {
            Vector3 offset = transform.position;
            offset.x += LevelWidth * 0.5f;
            offset.z += LevelHeight * 0.5f;
            return offset;
        }

        [UsedImplicitly]
        private void Awake()
        {  
            // Initialize must come first: the thread body below reads fogOfWarController, and
            // Revealer constructors read the static FogController it sets.
            Initialize(); 
            fogThread = new Thread(() =>
            {
                // The speeds are multiplied by ten before the controller receives them.
                fogOfWarController.StartFog(RevealSpeed * 10f, CoverSpeed * 10f);
            });
            fogThread.Start();
            updateTimeout = new UpdateTimeout(RefreshFogTimeout);
            
            if(SettingsCtrl.fogEnabled == false)
            {
                // Disabling the component stops Update, so no further fog passes are requested
                // from here; the thread started above keeps running.
                enabled = false;
            }
        }

        [UsedImplicitly]
        private void Update()
        {
            if (updateTimeout?.CheckAndReset() == true)
            {
                //приходится делать постоянно, так как перестановка команд не уведомляет никого. Хотя можно было бы авдать ивент обновления информации о юзере
                if (SharedSingletons.Game.InGameUsers.HasLocalUser)
                {
                    fogOfWarController.LocalUserTeam = SharedSingletons.Game.InGameUsers.LocalUser.Team;
                }
                if (fogThread.IsAlive == false)
                {
                    Debug.LogErrorSomeMagic("FogOfWar Thread is dead!!!");
                }
                // When a pass is still in progress this tick is skipped, and the next check comes
                // after the timeout.
                if (fogOfWarController.InProgress == false)
                {
                    fogOfWarController.PrepareFogForUpdate();
                    fogOfWarController.UpdateFog();
                }
            }   
        }

        private void Initialize()
        {
            fogOfWarController = new FogOfWarController(LevelWidth, LevelHeight);
            fogOfWarController.FogOffset = CalculateScaledOffset();
            fogOfWarController.FogCenter = transform.position;
            fogOfWarController.FogScale = FogScale;
            SetResistanceMap(ResitenceMapName);
            FogController = fogOfWarController;
        }

        /// <summary>
        /// Sends the Resistence texture's pixels to the controller; with no texture assigned it
        /// only logs a warning.
        /// </summary>
        public void SetResistanceMap(string resistenceMapName)
        {
            if (Resistence != null)
            {
                fogOfWarController.SetResistanceMap(Resistence.GetPixels32());
            }
            else
            {
                Debug.LogWarning("Resistence map not assigned! Use Fog manually.");
            }
        }

        public override void InitializeSerializableVariables()
        {
            // The byte is registered with the serializer before the change handler is attached.
            AddNewVariable(HashSetTeams);
            HashSetTeams.OnChangeValue += HashSetTeamsOnOnChangeValue;
        }

        private void HashSetTeamsOnOnChangeValue(byte u)
        {
            // Every change of the networked value triggers a full fog sync with the new byte.
            fogOfWarController.SynhAllFog(u);
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            // Aborting ends the fog thread, and clearing FogController makes later Revealer
            // constructors log an error and skip their setup.
            fogThread?.Abort();
            FogController = null;
        }
    }
}
