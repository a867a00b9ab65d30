/*
 * A camera image effect that projects a per-team fog texture over the level. On each fog update,
 * the pixel grid from FogOfWarManager.FogController is uploaded, blurred into a render texture and
 * bound to the projection material. Each frame, the camera position and the inverse
 * view-projection matrix are computed in a space scaled by the fog bounds, and the projection
 * shader is blitted over the image. Fog material settings are pushed only once, at initialization.
 */
using UnityEngine;
using JetBrains.Annotations;

namespace Core.FogOfWar
{
	[RequireComponent(typeof(Camera))]
	public class FogOfWarRenderController : MonoBehaviour
	{
		[SerializeField]
		private bool forceDisabled;

		private Texture2D fogTexture;
		private RenderTexture bluredfogTexture;

		private Bounds bounds;
		private Material fogProjectionMaterial;
		private Material fogBlurMaterial;
		private Camera myCamera;

		private int levelWidth;
		private int levelHeight;

		private bool isInitialized = false;
		private bool isFogEnabled = false;

		[SerializeField]
		private Color FogColor = Color.black;

		[SerializeField, Range(0,1)]
		private float Seturation = 1;

		[SerializeField, Range(0, 1)]
		private float Coloration = 1;
		
		[SerializeField, Range(0, 1)]
		private float Darkness = 1;

		[SerializeField]
		private float BlurSize = 4;

		[UsedImplicitly]
		protected void Start()
		{
			// When fog is off, the component removes itself; OnRenderImage also passes the image
			// through unchanged in that case.
			isFogEnabled = SettingsCtrl.fogEnabled && !forceDisabled;

			if (!isFogEnabled)
			{
				Destroy(this);
				return;
			}

			myCamera = GetComponent<Camera>();
			Initialize();
		}

		private void Initialize()
		{
			// If the fog controller is not ready yet, this returns and OnRenderImage retries it
			// every frame, passing the image through and logging an error until it succeeds.
			if (FogOfWarManager.FogController == null)
			{
				return;
			}

			levelWidth = FogOfWarManager.FogController.LevelWidth;
			levelHeight = FogOfWarManager.FogController.LevelHeight;

			float FogScale = FogOfWarManager.FogController.FogScale;

			Vector3 FogCenter = FogOfWarManager.FogController.FogCenter;
		
			fogTexture = new Texture2D(levelWidth, levelHeight, TextureFormat.ARGB32, false);
			fogTexture.filterMode = FilterMode.Bilinear;
			bluredfogTexture = new RenderTexture(levelWidth, levelHeight, 16, RenderTextureFormat.ARGB32);
			// The bounds size is width and height each divided by FogScale, with the vertical size
			// taken as their average. Example: width 128, height 64 and scale 2 give (64, 48, 32).
			bounds = new Bounds(FogCenter, new Vector3((float) levelWidth / FogScale, (float) (levelWidth + levelHeight) / (FogScale * 2f), (float) levelHeight / FogScale));
		
			var fogProjectionShader = Shader.Find("RalvonexFogOfWar/FogOfWarProjection");
			fogProjectionMaterial = new Material(fogProjectionShader);
		
			var fogBlurShader = Shader.Find("RalvonexFogOfWar/FogOfWarBlur");
			fogBlurMaterial = new Material(fogBlurShader);
		
			SetBasicFogParameters();
		
			FogOfWarManager.FogController.OnFogOfWarUpdated += OnFogOfWarUpdated;

			isInitialized = true;
		}
	
		private void OnFogOfWarUpdated()
		{
			var levelColor = FogOfWarManager.FogController.GetFogOfWarColor(FogOfWarManager.FogController.LocalUserTeam);

			if (levelColor == null)
			{
				return;
			}
		
			// levelColor must hold levelWidth × levelHeight entries. Apply(false) skips mipmaps
			// before the blur pass fills the texture bound as _FogMap.
			fogTexture.SetPixels32(levelColor);
			fogTexture.Apply(false);
			Graphics.Blit(fogTexture, bluredfogTexture, fogBlurMaterial);
		}
	
		[UsedImplicitly]
		protected void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
			if (!isFogEnabled)
			{
				Graphics.Blit(source, destination);
				return;
			}
			
			if (!isInitialized)
			{
				Initialize();
				Graphics.Blit(source, destination);
				
				Debug.LogError("Not initialized!!!");
				return;
			}
			
			SetCustomCameraPos();
			SetCameraMatrix();
			Graphics.Blit(source, destination, fogProjectionMaterial);
		}

		private void SetCameraMatrix()
		{
			Vector3 startPos = transform.position;
			// The camera is moved to the scaled position only while the matrix is read, so the
			// shader gets it in bounds-normalised space. It is then put back, so the real
			// transform is unchanged.
			transform.position = GetScaledPosition();
			Matrix4x4 matrix = (myCamera.projectionMatrix * myCamera.worldToCameraMatrix).inverse;
			fogProjectionMaterial.SetMatrix("_InverseMVP", matrix);
			transform.position = startPos;
		}

		private void SetBasicFogParameters()
		{
			// Positions are divided by the bounds size to match the normalised space used for the
			// camera.
			var areaParameters = new Vector4() { x = bounds.min.x / bounds.size.x, y = bounds.min.z / bounds.size.z, z = 1f, w = 1f };
			var mapNormal = new Vector4() { x = 0f, y = 1f, z = 0f, w = 1f };
			var mapPosition = new Vector4() { x = bounds.center.x / bounds.size.x, y = bounds.center.y / bounds.size.y, z = bounds.center.z / bounds.size.z, w = 1f };
		
			fogProjectionMaterial.SetVector("_AreaParameters", areaParameters);
			fogProjectionMaterial.SetVector("_MapNormal", mapNormal);
			fogProjectionMaterial.SetVector("_MapPosition", mapPosition);
			fogProjectionMaterial.SetTexture("_FogMap", bluredfogTexture);
			fogProjectionMaterial.SetFloat("_Seturation", Seturation);
			fogProjectionMaterial.SetFloat("_Coloration", Coloration);
			fogProjectionMaterial.SetFloat("_Darkness", Darkness);
			fogProjectionMaterial.color = FogColor;
		
			// Blur strength is BlurSize over the mean level dimension. For example, BlurSize 4
			// with a 128 by 128 level gives 8 / 256 = 0.03125.
			fogBlurMaterial.SetFloat("_BlurPower", (BlurSize*2f) / (levelWidth + levelHeight));
		}
	
		private Vector3 GetScaledPosition()
		{
			return new Vector3(transform.position.x / bounds.size.x, transform.position.y / bounds.size.y, transform.position.z / bounds.size.z);
		}
	
		private void SetCustomCameraPos()
		{
			Vector3 scaledPos = GetScaledPosition();
			var customCameraPos = new Vector4() { x = scaledPos.x, y = scaledPos.y, z = scaledPos.z, w = 1f };
			fogProjectionMaterial.SetVector("_CustomCameraPos", customCameraPos);
		}
	}
}
