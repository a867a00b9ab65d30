/*
 * Reads display texts for catalog items from their custom data and returns them localised.
 * ItemInfo stores four raw localisation keys. They come from a nested info object or, when that
 * key is absent, from older top-level fields. Each property localises its own key, or falls back
 * to its sibling key and then to a fixed placeholder. The constructors start every key as empty
 * and accept either an inventory item, looked up in the chests catalog, or a catalog item
 * directly.
 */
using PlayFab.ClientModels;
using UI.UGUI;

namespace SolleTia.BackEnd{
    
    public static class PlayFabItemInfoParcer
    {
        //new
        private const string DATA_CODE_INFO = "info";
        private const string DATA_CODE_INFO_TITLE = "title";
        private const string DATA_CODE_INFO_TITLE_CARD = "cardTitle";
        private const string DATA_CODE_INFO_DESCRIPTION = "desc";
        private const string DATA_CODE_INFO_DESCRIPTION_SHOT = "descShot";
        
        //old
        private const string OLD_DATA_CODE_INFO_TITLE = "TitleName";
        private const string OLD_DATA_CODE_INFO_DESCRIPTION_SHOT = "DescriptionShort";
        
        /// <summary>
        /// Holds only keys; Localization.Get runs on each property read, not at construction.
        /// </summary>
        public struct ItemInfo
        {
            private string title;
            private string cardTitle;
            private string description;
            private string descriptionShort;

            /// <summary>
            /// Falls back to cardTitle and then to the literal Title. Example: with only cardTitle
            /// set to k, this returns Localization.Get(k).
            /// </summary>
            public string Title
            {
                get
                {
                    if (!string.IsNullOrEmpty(title))
                    {
                        return Localization.Get(title);
                    }
                    if (!string.IsNullOrEmpty(cardTitle))
                    {
                        return Localization.Get(cardTitle);
                    }
                    return "Title";
                }
            }

            /// <summary>
            /// Mirror of Title, with cardTitle preferred.
            /// </summary>
            public string CardTitle
            {
                get
                {
                    if (!string.IsNullOrEmpty(cardTitle))
                    {
                        return Localization.Get(cardTitle);
                    }
                    if (!string.IsNullOrEmpty(title))
                    {
                        return Localization.Get(title);
                    }
                    
                    return "Title";
                }
            }

            /// <summary>
            /// Falls back to descriptionShort and then to the literal NoN; a key left null by a
            /// failed as-string cast counts as empty.
            /// </summary>
            public string Description
            {
                get
                {
                    if (!string.IsNullOrEmpty(description))
                    {
                        return Localization.Get(description);
                    }
                    if (!string.IsNullOrEmpty(descriptionShort))
                    {
                        return Localization.Get(descriptionShort);
                    }
                    return "NoN";
                }
            }

            /// <summary>
            /// Old-layout data fills only descriptionShort, so for such items both description
            /// properties return the same text.
            /// </summary>
            public string DescriptionShort
            {
                get
                {
                    if (!string.IsNullOrEmpty(descriptionShort))
                    {
                        return Localization.Get(descriptionShort);
                    }
                    if (!string.IsNullOrEmpty(description))
                    {
                        return Localization.Get(description);
                    }
                    
                    return "NoN";
                }
            }
            
            /// <summary>
            /// A struct constructor must assign every field before it calls an instance method,
            /// hence the empty defaults before InitFromCatalogItem; a null item keeps the
            /// placeholders.
            /// </summary>
            public ItemInfo(ItemInstance itemInstance)
            {
                title = "";
                cardTitle = "";
                description = "";
                descriptionShort = "";

                if (itemInstance != null)
                {
                    // The lookup is limited to the chests catalog; a null result leaves the
                    // defaults, because InitFromCatalogItem handles null.
                    var catalogItem = PlayFabCatalogsCtrl.FindCatalogItem(itemInstance.ItemId, "chests");
                    InitFromCatalogItem(catalogItem);
                }
            }
            
            
            public ItemInfo(CatalogItem catalogItem)
            {
                title = "";
                cardTitle = "";
                description = "";
                descriptionShort = "";
                InitFromCatalogItem(catalogItem);
            }
            
            
            private void InitFromCatalogItem(CatalogItem catalogItem)
            {
                // A null item, or an item without custom data, leaves every key empty.
                var dataObject = catalogItem?.GetCustomData();

                if (dataObject == null)
                {
                    return;
                }

                // The presence of the info key selects the newer layout; otherwise the old
                // top-level keys are read.
                if (dataObject.ContainsKey(DATA_CODE_INFO))
                {
                    // The as-cast gives null when info is not a JSON object, and ParceAsNew then
                    // returns without setting anything.
                    ParceAsNew(dataObject[DATA_CODE_INFO] as PlayFab.Json.JsonObject);
                }
                else
                {
                    ParceAsOld(dataObject);
                }
            }


            private void ParceAsNew(PlayFab.Json.JsonObject infoObject)
            {
                if (infoObject == null)
                    return;

                if (infoObject.ContainsKey(DATA_CODE_INFO_TITLE))
                {
                    // A non-string value becomes null through as; the properties treat that like
                    // an absent key.
                    title = infoObject[DATA_CODE_INFO_TITLE] as string;
                }
                
                if (infoObject.ContainsKey(DATA_CODE_INFO_TITLE_CARD))
                {
                    cardTitle = infoObject[DATA_CODE_INFO_TITLE_CARD] as string;
                }

                if (infoObject.ContainsKey(DATA_CODE_INFO_DESCRIPTION))
                {
                    description = infoObject[DATA_CODE_INFO_DESCRIPTION] as string;
                }
            
                if (infoObject.ContainsKey(DATA_CODE_INFO_DESCRIPTION_SHOT))
                {
                    descriptionShort = infoObject[DATA_CODE_INFO_DESCRIPTION_SHOT] as string;
                }
                
                return;
            }
        
        
            /// <summary>
            /// The old layout carries only a title and a short description, so CardTitle and
            /// Description reach them through their fallbacks.
            /// </summary>
            private void ParceAsOld(PlayFab.Json.JsonObject dataObject)
            {
                if (dataObject.ContainsKey(OLD_DATA_CODE_INFO_TITLE))
                {
                    title = dataObject[OLD_DATA_CODE_INFO_TITLE] as string;
                }
                if (dataObject.ContainsKey(OLD_DATA_CODE_INFO_DESCRIPTION_SHOT))
                {
                    descriptionShort = dataObject[OLD_DATA_CODE_INFO_DESCRIPTION_SHOT] as string;
                }
            }
        }
    }
}
