/*
 * Manages the player's equipped cosmetic items: CurrentClothes is a working copy of
 * EquipmentManager.Clothes that UpdateClothes loads, TakeOn and TakeOff edit, and SaveClothes
 * filters and writes back. Hat and weapon-skin ids are indexed lazily from
 * SharedSingletons.ConfigsContainer the first time IsHat or IsWeapon runs. Those indexes decide
 * which ids are valid and which items replace each other on equip.
 */
using System;
using System.Collections.Generic;
using Core;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.Guns;
using Core.Visual;
using PlayFab.ClientModels;
using UnityEngine;

namespace SolleTia.BackEnd
{
    public static class PlayFabClothesCtrl
    {
        private static Dictionary<string, HatSkinData> _hatsHash;
        private static Dictionary<string, WeaponSkinData> _weaponsHash;
        /// <summary>
        /// Weapon skins grouped by gun PlayFab id, then by skin id.
        /// </summary>
        private static Dictionary<string, Dictionary<string, WeaponSkinData>> _weaponsSortedByClassHash;
        private static List<string> CurrentClothes { get; set; } = new List<string>();

        public class HatSkinData
        {
            public string HatPlayFabId;
            public HatConfig HatConfig;
        }

        public class WeaponSkinData
        {
            public string GunSkinPlayFabId;
            public string GunPlayFabId;
        }

        public static bool HasAnyClothes
        {
            get { return CurrentClothes.Count > 0; }
        }

        public static void UpdateClothes()
        {
            CurrentClothes = new List<string>(EquipmentManager.Clothes);
        }

        public static void SaveClothes()
        {
            // Unknown ids are stripped before saving, so only hats and weapon skins reach
            // EquipmentManager.
            EquipmentManager.SetNewClothes(ValidateAndClearClothesArray(CurrentClothes.ToArray()));
            EquipmentManager.Save(null);
        }

        public static bool IsHat(string itemId)
        {
            // Builds the hat index on first use; the call sites below depend on this before
            // reading _hatsHash.
            InitHats();
            return _hatsHash.ContainsKey(itemId);
        }

        public static bool IsHat(ClothesConfig cloth)
        {
            InitHats();
            if (cloth == null)
                return false;
            return _hatsHash.ContainsKey(cloth.PlayFabId);
        }

        public static bool IsWeapon(string itemId)
        {
            InitWeapons();
            return _weaponsHash.ContainsKey(itemId);
        }

        public static bool IsTaked(string itemId)
        {
            foreach (var id in CurrentClothes)
                if (id == itemId)
                    return true;
            return false;
        }

        public static void TakeOn(string itemId)
        {
            if (IsHat(itemId))
                CurrentClothes.RemoveAll(obj => _hatsHash.ContainsKey(obj));
            if (IsWeapon(itemId))
                CurrentClothes.RemoveAll(obj => IsWeapon(obj) && _weaponsHash[itemId].GunPlayFabId == _weaponsHash[obj].GunPlayFabId);

            // An id that is neither hat nor weapon skin is added with nothing removed, so repeated
            // calls can list it twice.
            CurrentClothes.Add(itemId);
        }

        public static void TakeOff(string itemId)
        {
            // Removes every occurrence, not just the first one.
            CurrentClothes.RemoveAll(obj =>
            {
                if (obj == itemId)
                    return true;
                return false;
            });
        }

        [Obsolete]
        public static void CreateItem(string partsItemId, Action<bool> callBack)
        {
            PlayFabInventoryCtrl.CreateCollectibleItem(partsItemId, callBack);
        }

        public static string[] ValidateAndClearClothesArray(string[] array, bool validateExisting = true,
                                                            bool validateForUser = true)
        {
            // Returns the same array instance when it is already valid, including when it is null
            // or empty.
            if (ValidateClothesArray(array, validateExisting, validateForUser))
                return array;

            var result = new List<string>();
            for (var i = 0; i < array.Length; i++)
            {
                // With validateExisting false, nothing is kept, so the result is empty;
                // validateForUser is not read.
                if (validateExisting)
                    if (IsHat(array[i]) || IsWeapon(array[i]))
                        result.Add(array[i]);
            }

            return result.ToArray();
        }

        private static bool ValidateClothesArray(string[] array, bool validateExisting = true,
                                                 bool validateForUser = true)
        {
            if (array == null || array.Length == 0)
                return true;

            for (var i = 0; i < array.Length; i++)
            {
                // A non-empty array fails when validateExisting is false or any id is neither a
                // hat nor a weapon skin.
                if (!validateExisting || !IsHat(array[i]) && !IsWeapon(array[i]))
                    return false;
            }

            return true;
        }

        private static void InitWeapons()
        {
            if (_weaponsHash != null)
                return;

            _weaponsHash = new Dictionary<string, WeaponSkinData>();
            _weaponsSortedByClassHash = new Dictionary<string, Dictionary<string, WeaponSkinData>>();
            SharedSingletons.ConfigsContainer.ForEach<GunConfig>(AddWeaponSkinn);
        }

        private static void AddWeaponSkinn(GunConfig gunConfig)
        {
            // Guns without a PlayFab id or with no skins add nothing.
            if (gunConfig?.GunVisualConfig?.Skins == null ||
                string.IsNullOrEmpty(gunConfig.PlayFabId) || gunConfig.GunVisualConfig.Skins.Length == 0)
                return;
            foreach (var skin in gunConfig.GunVisualConfig.Skins)
            {
                if (skin == null || string.IsNullOrEmpty(skin.PlayFabId)) continue;

                var weaponSkin = new WeaponSkinData
                {
                    GunSkinPlayFabId = skin.PlayFabId,
                    GunPlayFabId = gunConfig.PlayFabId
                };

                // A later gun with the same skin id overwrites the earlier entry.
                _weaponsHash[weaponSkin.GunSkinPlayFabId] = weaponSkin;

                if (!_weaponsSortedByClassHash.ContainsKey(weaponSkin.GunPlayFabId))
                    _weaponsSortedByClassHash[weaponSkin.GunPlayFabId] = new Dictionary<string, WeaponSkinData>();

                _weaponsSortedByClassHash[weaponSkin.GunPlayFabId][weaponSkin.GunSkinPlayFabId] = weaponSkin;
            }
        }


        private static void InitHats()
        {
            if (_hatsHash != null)
                return;

            _hatsHash = new Dictionary<string, HatSkinData>();
            SharedSingletons.ConfigsContainer.ForEach<HatConfig>(AddHatConfig);
        }

        private static void AddHatConfig(HatConfig hatConfig)
        {
            // Hats without a default hat or a PlayFab id are logged and left out, so IsHat reports
            // them as false.
            if (hatConfig == null || (hatConfig.DefaultHat == null) || string.IsNullOrEmpty(hatConfig.PlayFabId))
            {
                Core.Debug.LogErrorVisuals("null any part of hat in: " + hatConfig?.name);
                return;
            }

            var hatSkin = new HatSkinData
            {
                HatConfig = hatConfig,
                HatPlayFabId = hatConfig.PlayFabId
            };
            _hatsHash[hatConfig.PlayFabId] = hatSkin;
        }

        private static string ClothesAsOneString()
        {
            // Each id gets a leading space, so ["a","b"] becomes " a b".
            var str = "";
            if (CurrentClothes != null && CurrentClothes.Count > 0)
                foreach (var o in CurrentClothes)
                    str += " " + o;

            return str;
        }
    }
}
