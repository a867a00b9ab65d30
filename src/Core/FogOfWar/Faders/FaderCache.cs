/*
 * Holds the CachedRenderer wrappers for one object, together with the alpha, effect alpha, fill
 * colour, hue shift and active effect last set for them. Each setter stores its value and pushes
 * it to every cached wrapper. Newly added renderers receive the stored values, so late arrivals
 * match the rest.
 */
using System.Collections.Generic;
using Core.Visual.Particles;
using UnityEngine;

namespace Core.FogOfWar.Faders
{
	public partial class FaderCache
	{
		private EffectOptionConfig.ShaderEffectInstance currentEffectOption;

		private Color currentFillColor = Color.clear;

		public Color CurrentFillColor
		{
			get { return currentFillColor; }
			set
			{
				currentFillColor = value;
				foreach (var rend in cache)
				{
					rend.FillColor = value;
				}
			}
		}

		public Vector3 HueShift
		{
			get { return currentHueShift; }
			set
			{
				currentHueShift = value;
				foreach (var rend in cache)
				{
					rend.SetHueShift(value);
				}
			}
		}

		private List<CachedRenderer> cache = new List<CachedRenderer>();

		private float currentAlpha = 1;

		private float currentEffectAlpha = 0;

		public float CurrentAlpha
		{
			get { return currentAlpha; }
			set
			{
				currentAlpha = value;
				foreach (var rend in cache)
				{
					rend.SetAlpha(value);
				}
			}
		}

		public float CurrentEffectAlpha
		{
			get { return currentEffectAlpha; }
			set
			{
				currentEffectAlpha = value;
				foreach (var rend in cache)
				{
					rend.SetEffectAlpha(value);
				}
			}
		}

		public CachedRenderer AddRenToCash(Renderer ren)
		{
			if (CacheHasRenderer(ren))
			{
				// A renderer that is already wrapped yields null, and so does one whose wrapper is
				// not valid; callers get a wrapper only for new, valid entries.
				return null;
			}
			
			// The constructor receives alpha and effect so its first material state is right; the
			// calls below then apply fill colour, hue and effect fade.
			var newCach = new CachedRenderer(ren, currentAlpha, currentEffectOption);
			if (!newCach.IsValid())
			{
				return null;
			}
			
			cache.Add(newCach);
			newCach.FillColor = currentFillColor;
			newCach.SetHueShift(currentHueShift);
			newCach.SetAlpha(currentAlpha);
			newCach.SetEffectAlpha(currentEffectAlpha);
			return newCach;
		}

		public void ValidateCache()
		{
			for (var i = 0; i < cache.Count; i++)
			{
				if (cache[i].IsValid())
				{
					continue;
				}

				// Steps back so the element shifted into index i is checked too.
				cache.RemoveAt(i);
				i--;
			}
		}

		public void ResetCache()
		{
			// Stored values other than the effect are kept. Each wrapper restores its saved
			// materials but stays in the list, unlike in ClearCache.
			SetActiveEffect(null);
			foreach (var el in cache)
			{
				el.Reset();
			}
		}

		public void ClearCache()
		{
			ResetCache();
			cache.Clear();
		}

		public void SetActiveEffect(EffectOptionConfig.ShaderEffectInstance effectOption)
		{
			currentEffectOption = effectOption;
			foreach (var el in cache)
			{
				el.CurrentEffectOption = effectOption;
			}
		}

		private bool CacheHasRenderer(Renderer r)
		{
			foreach (var renderer in cache)
			{
				if (renderer.IsMyRender(r))
				{
					return true;
				}
			}

			return false;
		}
	}
}
