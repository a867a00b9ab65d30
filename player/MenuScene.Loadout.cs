// The start's copy of the "menu" scene: the objects and values of the hero's clothes shop and consumables.
using System.Collections.Generic;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class MenuScene
    {
        /// <summary>
        /// The clothes shop opens on its wardrobe, its one category, which lists the catalog's clothes in its own
        /// carousel as cloth tiles, and shows the hero in the chosen one; its buy, put-on and take-off buttons are the
        /// ones wired to its handlers.
        /// </summary>
        private static void ClothesShop(GameObject shop)
        {
            var panel = shop.GetComponent<ShopClothesPanel>();
            Carousel(panel);
            panel.btnTakeOn = Handler(panel, nameof(ShopPanel.OnTakeOn));
            panel.btnTakeOff = Handler(panel, nameof(ShopPanel.OnTakeOff));
            foreach ((GameObject button, string label) in new[] { (panel.btnBuy, "buy"), (panel.btnTakeOn, "take on"), (panel.btnTakeOff, "take off") })
            {
                Label(button, "label").text = label;
            }

            panel.defaultCategoryName = "Wardrobe";
            // The hero's preview in the chosen cloth, shot by the camera of its prefab.
            var preview = NewObject(nameof(LobbyPlayerModelController), shop.transform, true, typeof(RectTransform), typeof(LobbyPlayerModelController));
            BootScenes.Set(preview.GetComponent<LobbyPlayerModelController>(), "characterCameraPrefab", Prefab("CharacterCamera", typeof(Camera), typeof(MenuCharacterAnimCtrl)));
            BootScenes.Set(panel, "lobbyPlayerModelController", preview.GetComponent<LobbyPlayerModelController>());
            var container = NewObject(nameof(ShopInfoContainer), shop.transform, true, typeof(ShopInfoContainer)).GetComponent<ShopInfoContainer>();
            container.categories.Add(new ShopCategory
            {
                Name = "Wardrobe", ClothesCategory = true, DisplayItemsWithTags = new List<string> { "clothes" },
                Button = NewObject("Wardrobe", shop.transform, true, typeof(RectTransform), typeof(Button), typeof(ButtonSelector)),
            });
            panel.shopInfoContainer = container;
            panel.tagedPrefabs = new List<TypedPrefab> { new TypedPrefab { handlerType = "clothes", prefab = ProductPrefab("ClothesProduct", typeof(ShopClothesUIHandler)) } };
        }

        /// <summary>The lobby shows the consumables' two slots, and the grid of the player's consumables, in the area that their buttons are dragged in.</summary>
        private static void Consumables(GameObject panel)
        {
            GameObject area = NewObject(nameof(DragAndDropArea), panel.transform, true, typeof(RectTransform), typeof(DragAndDropArea));
            BootScenes.Set(panel.GetComponent<ConsumableItemsPanel>(), "slots", Slots(area.transform, "slot", 2));
            var grid = NewObject("selector", area.transform, true, typeof(RectTransform), typeof(EquipmentSelectorGrid), typeof(EquipmentSelectorGridSelection), typeof(EquipmentDescriptionCtrl))
                .GetComponent<EquipmentSelectorGrid>();
            grid.SelectionCtrl = grid.GetComponent<EquipmentSelectorGridSelection>();
            BootScenes.Set(panel.GetComponent<ConsumableItemsPanel>(), "selector", grid);
            panel.SetActive(true);
        }
    }
}
