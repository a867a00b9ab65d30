/*
 * Shows one pooled icon per distinct affector icon, keyed by the name of the config's icon sprite,
 * so affectors sharing a sprite share an icon. The dictionary counts extra occurrences beyond the
 * first: Show increments it for a known key, or else takes an icon and records 0. Hide decrements
 * while the count is above 0 and otherwise removes the icon and returns it to the pool. For
 * example, two Shows leave 1, the first Hide leaves 0, and the second removes the icon. Release
 * returns every icon and clears both collections.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI.Healthbars.Affectors;
using Assets.Scripts.UI.Patterns;
using Core.GameLogic.GameObjects;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Healthbars.AffectorsIcon
{
	public class UIPlayerAffectorIcon : MonoBehaviour
	{
		[SerializeField, UsedImplicitly]
		private UIAffectorIcon affectorIcon;


		private MonoBehaviourPool<UIAffectorIcon> affectorsPool;
		private Dictionary<string, int> currentAffectors = new Dictionary<string, int>();
		private List<UIAffectorIcon> uiAffectorIcons = new List<UIAffectorIcon>();


		[UsedImplicitly]
		private void Awake()
		{
			affectorsPool = new MonoBehaviourPool<UIAffectorIcon>(affectorIcon, transform, 2);
		}

		[UsedImplicitly]
		private void OnDestroy()
		{
		}

		public void Show(IAffector affectorShow)
		{
			if (affectorShow == null)
			{
				return;
			}

			AffectorConfig config = affectorShow.Config;
			AffectorConfig cc = config;

			if (currentAffectors.ContainsKey(config.IconAffector.IconAffector.name))
			{
				currentAffectors[affectorShow.Config.IconAffector.IconAffector.name] += 1;
			}
			else
			{
				UIAffectorIcon affector = affectorsPool.Take();

				bool isNegative = cc.AffectorTags.Contains(AffectorTag.Negative);
				affector.Show(config.IconAffector.IconAffector.name, isNegative, cc.IconAffector.IconAffector);

				uiAffectorIcons.Add(affector);

				// 0 means only the one shown instance, so a single Hide removes the icon.
				currentAffectors.Add(affector.AffectorId, 0);
			}
		}

		public void Hide(IAffector affectorHide)
		{
			string affectorIconUi = affectorHide.Config.IconAffector.IconAffector.name;

			// A count above 0 means other occurrences still use the icon, so it stays visible.
			if (currentAffectors.ContainsKey(affectorIconUi) && currentAffectors[affectorIconUi] > 0)
			{
				currentAffectors[affectorIconUi] -= 1;
			}
			else
			{
				UIAffectorIcon uiAffectorIcon = uiAffectorIcons.Find(a => a.AffectorId == affectorIconUi);
				uiAffectorIcons.Remove(uiAffectorIcon);

				currentAffectors.Remove(affectorIconUi);

				// The icon is taken out of the list and dictionary before it goes back to the
				// pool, so a later Show of the same key takes a fresh icon.
				affectorsPool.Release(uiAffectorIcon);
			}
		}

		public void Release()
		{
			foreach (UIAffectorIcon affector in uiAffectorIcons)
			{
				affectorsPool.Release(affector);
			}

			currentAffectors.Clear();
			uiAffectorIcons.Clear();
		}
	}
}
