namespace Core.Visual
{
	/// <summary>
	/// Camera modes of the battle: following the local player's unit, or the tactics camera that
	/// looks at a point chosen on the minimap. CameraVisualAspect moves the camera by these.
	/// </summary>
	public static class CameraMoveController
	{
		/// <summary>
		/// True while the camera looks at a chosen point instead of the player.
		/// </summary>
		public static bool IsInTacticsMode { get; set; }

		/// <summary>
		/// False while the camera must not follow the player (during a teleport transition).
		/// </summary>
		public static bool PlayerModeAvaileable { get; set; } = true;
	}
}
