/*
 * Sets up a chip-pack purchase button: shows the pack size and discounted price, and on click buys
 * the chips or opens the bills window when currency falls short.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SolleTia.CharacterUpgrades.UI
{
    [Serializable]
    public class BuyChipPackButton : MonoBehaviour
    {
        [SerializeField] private Text priceText;
        [SerializeField] private Text countText;

        
        public void SetButton(int count, CharacterUpgradeBlock newCharUpgradeBlock)
        {
            Button buyingButton = GetComponent<Button>();
            // Clears earlier handlers so that calling SetButton again does not stack several
            // purchase actions.
            buyingButton.onClick.RemoveAllListeners();
            countText.text = count.ToString();
            // With a cost of 5 and a discount of 0.1, ten chips cost 10 * 5 * 0.9 = 45.
            float price = count * ChipsUpgradeSystem.ChipCost * (1 - ChipsUpgradeSystem.GetBuyingChipsDiscount(count));
            priceText.text = price.ToString();
            
            buyingButton.onClick.AddListener(() =>
            {
                // The price is fixed when the button is set up, but the balance is read on each
                // click.
                if (price > BackEnd.PlayFabUserInfoCtrl.GetCurrency("MO"))
                {
                    newCharUpgradeBlock.ShowBuyBillsWindow();
                    return;
                }
                newCharUpgradeBlock.BuyChips(count);
            });
        }
    }
}
