using System;
using System.Collections.Generic;
using System.Linq;
using Core.GameLogic.Behaviours;
using UI.Configs;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs
{
    /// <summary>
    /// The scene's holder of the game's configs. Each config has a number, its place in one list of
    /// all of them, which is what the network sends instead of the config; the client and the
    /// match server build the list from the same assets, so the numbers agree.
    /// </summary>
    public class ConfigsContainer : MonoBehaviour
    {
        [SerializeField] private GameConfigsContainer configs;
        [SerializeField] private UIConfigBase uiConfig;

        private List<UnionConfig> numbered;

        public GameConfigsContainer Configs => configs;

        public UIConfigBase UIConfig => uiConfig;

        private List<UnionConfig> Numbered
        {
            get
            {
                if (numbered == null)
                {
                    numbered = new IEnumerable<UnionConfig>[]
                        {
                            configs.GameObjectConfigs, configs.AffectorsConfigs, configs.SkillsConfigs, configs.UpgradesConfigs,
                            configs.GunConfigs, configs.PerkConfigs, configs.ParticleConfigs, configs.HatConfigs, configs.GunSkinConfigs,
                        }
                        .SelectMany(list => list ?? Enumerable.Empty<UnionConfig>())
                        .ToList();
                }

                return numbered;
            }
        }

        public short GetConfigNumber(UnionConfig config)
        {
            return (short)Numbered.IndexOf(config);
        }

        public short GetConfigNumber(string playFabId)
        {
            return (short)Numbered.FindIndex(config => IsConfigWithId(config, playFabId));
        }

        /// <summary>The config with this number, if it is a <typeparamref name="T"/>; else null.</summary>
        public T GetConfig<T>(int number) where T : UnionConfig
        {
            return number >= 0 && number < Numbered.Count ? Numbered[number] as T : null;
        }

        /// <summary>The <typeparamref name="T"/> with this PlayFab id (or, for configs without one, this name).</summary>
        public T GetConfig<T>(string id) where T : UnionConfig
        {
            return Numbered.OfType<T>().FirstOrDefault(config => IsConfigWithId(config, id));
        }

        public void ForEach<T>(Action<T> action) where T : UnionConfig
        {
            foreach (T config in Numbered.OfType<T>())
            {
                action(config);
            }
        }

        private static bool IsConfigWithId(UnionConfig config, string id)
        {
            return config is IPlayfabIdConfig withId ? withId.PlayFabId == id : config.name == id;
        }
    }
}
