/*
 * Static shortcuts that look up battle UI icons by id in the "BattleUI" collection of
 * UISpriteManager.Instance. Every icon kind shares that one collection, so ids of different kinds
 * must not clash. An unknown id gives null.
 */
using System.Linq;
using Assets.Scripts.UI.Patterns;
using Core.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Assets.Scripts.UI.Common
{
    public static class UIResourceLoader
    {
        private const string BattleSpriteCollectionName = "BattleUI";

        public static Sprite LoadAffectorIcon(string affectorId)
        {
            return LoadSprite(BattleSpriteCollectionName, affectorId);
        }

        public static Sprite LoadEmoticoneIcon(string emoticoneId)
        {
            return LoadSprite(BattleSpriteCollectionName, emoticoneId);
        }

        public static Sprite LoadTowerIcon(GameObjectConfig towerType)
        {
            // The tower config's PlayFabId is used as the sprite name.
            return LoadSprite(BattleSpriteCollectionName, towerType.PlayFabId);
        }

        public static Sprite LoadReinforcmentIcon(string reinforcmentId)
        {
            return LoadSprite(BattleSpriteCollectionName, reinforcmentId);
        }

        public static Sprite LoadWeaponPerkIcon(string perkId)
        {
            // Only the text after the last '-' is used; for example, "a-b-c" looks up "c", and an
            // id with no '-' is used whole.
            return LoadSprite(BattleSpriteCollectionName, perkId.Split('-').Last());
        }

        public static Sprite LoadWeaponIcon(string weaponId)
        {
            return LoadSprite(BattleSpriteCollectionName, weaponId);
        }

        public static Sprite LoadAbilityIcon(string abilityId)
        {
            return LoadSprite(BattleSpriteCollectionName, abilityId);
        }

        private static Sprite LoadSprite(string collectionName, string fileName)
        {
            return UISpriteManager.Instance.GetSprite(collectionName, fileName);
        }
    }
}
