using Core.Visual;

namespace Core
{
    /// <summary>
    /// Touches on the game layer (the battle field under the UI) and the switch to the tactics
    /// camera.
    /// </summary>
    public static class TouchCtrl
    {
        /// <summary>
        /// True while a press on the game layer is held.
        /// </summary>
        public static bool IsGameLayerTouched { get; private set; }

        public static void TouchGameLayer(bool isTouched)
        {
            IsGameLayerTouched = isTouched;
        }

        /// <summary>
        /// The camera stops following the player and looks where it is told (see
        /// CameraVisualAspect.SetLookAtWorldPosition).
        /// </summary>
        public static void StartTacticCamera()
        {
            CameraMoveController.IsInTacticsMode = true;
        }
    }
}
