/*
 * Wraps one Renderer and swaps its material array between the saved originals and three prepared
 * sets: common, transparent and colorized. The alpha, fill colour, effect and effect fade setters
 * each store their value; then UpdateMaterialsState picks a state and UpdateMaterialsAlpha pushes
 * alpha into the active set. A renderer carrying a ParticleSystem counts as valid, but its
 * renderer field stays null, so every material operation returns early. When an attached
 * RendererParts reports a change, all sets are rebuilt with its hidden indexes and the current
 * state is applied again.
 */
using System;
using System.Collections.Generic;
using Core.Visual;
using Core.Visual.Particles;
using UnityEngine;

namespace Core.FogOfWar.Faders
{
	public partial class CachedRenderer
	{
		protected enum MaterialsState
		{
			Default,
			Common,
			Transparent,
			Colorized
		}

		private readonly Renderer renderer;
		private RendererParts renderParts;
		private Material[] savedMaterials;

		private MaterialsSet commonMaterials;
		private TransparentMaterialsSet transparentMaterials;
		private ColorizedEffectMaterialsSet colorizedEffectMaterials;

		private float currentAlpha = 1;
		private bool isShowed = true;
		private EffectOptionConfig.ShaderEffectInstance сurrentEffectOption;
		private float currentEffectFade;

		protected readonly List<string> TransparentsShadersNames = new List<string> { "Custom/TransparentColored", "Custom/HSB_HSV_Colorpicker_Transparent" };

		public bool IsValid()
		{
			// Particle wrappers always count as valid. Otherwise, Unity's overloaded null
			// comparison makes a destroyed renderer compare equal to null, so its wrapper becomes
			// invalid.
			return isParticle || renderer != null;
		}

		protected bool IsShowed
		{
			get { return isShowed; }
			set
			{
				if (isShowed == value)
				{
					return;
				}
				
				isShowed = value;
				if (renderer != null)
				{
					renderer.enabled = isShowed;
				}
			}
		}


		public EffectOptionConfig.ShaderEffectInstance CurrentEffectOption
		{
			get { return сurrentEffectOption; }
			set
			{
				сurrentEffectOption = value;
				if (renderer == null)
				{
					return;
				}

				// The state is chosen first so the colorized set exists before it is switched to
				// the new effect.
				UpdateMaterialsState();
				if (colorizedEffectMaterials != null)
				{
					colorizedEffectMaterials.SwitchCacheToColorized(сurrentEffectOption);
				}

				UpdateMaterialsAlpha();
			}
		}

		public CachedRenderer(Renderer renderer, float alpha, EffectOptionConfig.ShaderEffectInstance effectOption)
		{
			isParticle = renderer?.GetComponent<ParticleSystem>() != null;
			if (isParticle)
			{
				return;
			}

			// The originals are cloned and kept for the Default state. Materials that use one of
			// the listed transparent shaders get the unlit mobile shader in this saved copy, so
			// every set built from it starts from that shader.
			savedMaterials = renderer != null ? renderer.materials.CloneMaterials() : new Material[0];
			var defaultShader = Shader.Find("Mobile/Unlit (Supports Lightmap)");
			foreach (Material material in savedMaterials)
			{
				foreach (var t in TransparentsShadersNames)
				{
					if (t.Equals(material.shader.name))
					{
						material.shader = defaultShader;
					}
				}
			}

			// Assigned before CreateMaterialSets so that the CurrentEffectOption setter it
			// triggers gets past the null-renderer check.
			this.renderer = renderer;
			renderParts = renderer?.GetComponent<RendererParts>();
			if (renderParts != null)
			{
				renderParts.OnChange += UpdateRendererParts;
			}

			manualShift = renderer?.GetComponent<IManualColorShift>();
			currentAlpha = alpha;

			CreateMaterialSets(effectOption);
		}

		public void Reset()
		{
			CurrentEffectOption = null;
			// The effect is cleared first; then the RendererParts subscription is dropped and the
			// saved materials are restored. After this, UpdateRendererParts does nothing.
			if (renderer == null || savedMaterials == null)
			{
				return;
			}

			if (renderParts != null)
			{
				renderParts.OnChange -= UpdateRendererParts;
			}

			renderParts = null;
			SetMaterialsState(MaterialsState.Default);
		}

		public bool IsMyRender(Renderer ren)
		{
			return renderer?.Equals(ren) ?? false;
		}

		private Color fillColor = Color.clear;

		public Color FillColor
		{
			get { return fillColor; }
			set
			{
				if (fillColor.Equals(value))
				{
					return;
				}

				fillColor = value;
				if (renderer == null)
				{
					return;
				}

				UpdateMaterialsState();
				UpdateMaterialsAlpha();

				if (colorizedEffectMaterials != null)
				{
					colorizedEffectMaterials.FillColor = fillColor;
				}
			}
		}

		public void SetAlpha(float newAlpha)
		{
			currentAlpha = newAlpha;
			// An alpha within 0.01 of zero disables the renderer. For example, 0.005 hides it,
			// while 0.5 shows it in the Transparent state.
			IsShowed = Math.Abs(currentAlpha - 0) > 0.01f;

			if (renderer == null)
			{
				return;
			}

			UpdateMaterialsState();
			UpdateMaterialsAlpha();
		}

		public void SetEffectAlpha(float currentEffectFade)
		{
			this.currentEffectFade = currentEffectFade;
			if (renderer == null)
			{
				return;
			}

			UpdateMaterialsState();
			UpdateMaterialsAlpha();

			if (colorizedEffectMaterials != null)
			{
				colorizedEffectMaterials.ColorizeFade = this.currentEffectFade;
			}
		}
		
		private readonly bool isParticle;
		private IManualColorShift manualShift;

		public void SetHueShift(Vector3 shift)
		{
			// An IManualColorShift on the same object overrides the requested shift.
			currentHueShift = manualShift?.GetColorShift ?? shift;
			
			if (renderer == null)
			{
				return;
			}
			// No null checks are needed here, because a non-null renderer means the constructor
			// built these sets.
			commonMaterials.HueShift = currentHueShift;
			transparentMaterials.HueShift = currentHueShift;
			if (colorizedEffectMaterials != null)
			{
				colorizedEffectMaterials.HueShift = currentHueShift;
			}
		}

		private void CreateMaterialSets(EffectOptionConfig.ShaderEffectInstance effectOption)
		{
			// Hidden indexes from RendererParts, if any, are passed to each set.
			commonMaterials = new MaterialsSet(savedMaterials, renderParts?.GetHidedIndexes());
			commonMaterials.HueShift = currentHueShift;

			transparentMaterials = new TransparentMaterialsSet(savedMaterials, renderParts?.GetHidedIndexes());
			transparentMaterials.HueShift = currentHueShift;

			// The colorized set is built lazily, the first time the Colorized state is entered.
			colorizedEffectMaterials = null;
			CurrentEffectOption = effectOption;
		}

		private void CreateMovingColorizedMaterials()
		{
			if (colorizedEffectMaterials != null)
				return;

			colorizedEffectMaterials = new ColorizedEffectMaterialsSet(savedMaterials, renderParts?.GetHidedIndexes());
			colorizedEffectMaterials.HueShift = currentHueShift;
		}

		private MaterialsState materialsState;

		private void UpdateMaterialsState()
		{
			// Any effect or a visible fill colour wins first; then full alpha gives Common and
			// anything below 1 gives Transparent. Example: alpha 1 with fill alpha 0.2 is
			// Colorized, and alpha 0.7 with no effect is Transparent.
			if (CurrentEffectOption != null || fillColor.a >= 0.01f)
			{
				SetMaterialsState(MaterialsState.Colorized);
				return;
			}

			if (currentAlpha >= 1)
			{
				SetMaterialsState(MaterialsState.Common);
				return;
			}

			SetMaterialsState(MaterialsState.Transparent);
		}

		private void SetMaterialsState(MaterialsState newState, bool force = false)
		{
			if (renderer == null)
			{
				return;
			}

			// Repeated requests are ignored unless forced. UpdateRendererParts needs the force
			// because its rebuilt sets leave the state value unchanged.
			if (materialsState == newState && !force)
			{
				return;
			}

			switch (newState)
			{
				case MaterialsState.Default:
					renderer.materials = savedMaterials;
					break;
				case MaterialsState.Common:
					renderer.materials = commonMaterials.Materials;
					break;
				case MaterialsState.Transparent:
					renderer.materials = transparentMaterials.Materials;
					break;
				case MaterialsState.Colorized:
					CreateMovingColorizedMaterials();
					renderer.materials = colorizedEffectMaterials.Materials;
					break;
			}

			materialsState = newState;
		}

		private void UpdateMaterialsAlpha()
		{
			// The Default and Common states take no alpha.
			switch (materialsState)
			{
				case MaterialsState.Transparent:
					if (transparentMaterials != null)
					{
						transparentMaterials.Alpha = currentAlpha;
					}
					break;
				case MaterialsState.Colorized:
					if (colorizedEffectMaterials != null)
					{
						colorizedEffectMaterials.Alpha = currentAlpha;
					}
					break;
			}
		}

		private void UpdateRendererParts()
		{
			if (renderParts == null)
			{
				return;
			}

			// Rebuilding nulls the colorized set, and the nested state update stops at the
			// unchanged state, so the forced switch recreates it. Fill colour, fade and alpha are
			// then restored.
			CreateMaterialSets(CurrentEffectOption);
			SetMaterialsState(materialsState, true);
			if (colorizedEffectMaterials != null)
			{
				colorizedEffectMaterials.SwitchCacheToColorized(CurrentEffectOption);
				colorizedEffectMaterials.FillColor = fillColor;
				colorizedEffectMaterials.ColorizeFade = currentEffectFade;
			}
			UpdateMaterialsAlpha();
		}
	}
}
