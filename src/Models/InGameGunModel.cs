/*
 * Pairs a gun config with the perks applied to it and carries both over the network as config
 * numbers. It is built either locally, where perks are filtered against the gun, or from a reader,
 * where perks are taken as sent.
 */
using System;
using System.Collections.Generic;
using Core;
using Core.GameLogic.Guns;
using Core.GameLogic.Perks;
using static Core.SharedSingletons;
using UnityEngine.Networking;

namespace Models
{
    public class InGameGunModel
    {
        public GunConfig GunConfig { get; private set; }
        public List<BaseGunPerkConfig> Perks { get; } = new List<BaseGunPerkConfig>();
        public float DamageModificator { get; private set; } = 1.0f;

        public InGameGunModel(GunConfig gunConfig, IEnumerable<BaseGunPerkConfig> perks)
        {
            UpdateInGameUserGun(gunConfig, perks);
        }

        public InGameGunModel(NetworkReader reader)
        {
            Deserialize(reader);
        }

        public void UpdateInGameUserGun(GunConfig gunConfig, IEnumerable<BaseGunPerkConfig> perks)
        {
            GunConfig = gunConfig;
            Perks.Clear();
            // Keeps only perks listed in the gun's own GunPerks; every other perk, and every perk
            // when the config is null, is logged and dropped, so Perks can end up shorter than the
            // input.
            foreach (var perk in perks)
            {
                if (!ReferenceEquals(gunConfig, null) && gunConfig.GunPerks.Contains(perk))
                {
                    Perks.Add(perk);
                }
                else
                {
                    Debug.LogError("Can't find perk: " + perk?.name + " for Weapon: " + gunConfig?.name);
                }
            }
        }

        public void Serialize(NetworkWriter writer)
        {
            writer.Write(ConfigsContainer.GetConfigNumber(GunConfig));
            // The perk count goes out as one byte, followed by one config number per perk;
            // Deserialize reads this layout in the same order.
            writer.Write((byte) Perks.Count);
            foreach (var perk in Perks)
            {
                writer.Write(ConfigsContainer.GetConfigNumber(perk));
            }
        }

        public void Deserialize(NetworkReader reader)
        {
            GunConfig = ConfigsContainer.GetConfig<GunConfig>(reader.ReadInt16());
            var perksCount = reader.ReadByte();
            Perks.Clear();
            for (var i = 0; i < perksCount; i++)
            {
                Perks.Add(ConfigsContainer.GetConfig<BaseGunPerkConfig>(reader.ReadInt16()));
            }
        }
    }
}
