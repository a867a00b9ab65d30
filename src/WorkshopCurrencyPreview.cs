/*
 * Shows either a currency amount or a catalog item in the workshop preview. The currency overload
 * puts a visual under the currency holder and writes the amount. The catalog overload uses the
 * other holder and writes the item's description into the same text field. Either visual is
 * centred only when the factory returns one.
 */
using PlayFab.ClientModels;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

public class WorkshopCurrencyPreview : MonoBehaviour
{
    [SerializeField]
    private GameObject currencyGraphicHolder;
    [SerializeField]
    private GameObject otherGraphicHolder;
    [SerializeField]
    private Text currencyAmountText;
    
    public void CreateGraphic(string currency, int currencyAmount)
    {
        var go = UIFactory.CreateCurrencyVisual(currency, currencyAmount, currencyGraphicHolder);
        if (go != null)
        {
            go.SetImageOnCenter();
        }

        currencyAmountText.text = currencyAmount.ToString();
    }

    public void CreateGraphic(CatalogItem catalogItem)
    {
        var go = UIFactory.CreateItem(catalogItem, otherGraphicHolder, UIFactory.GraphicType.Workshop);
        if (go != null)
        {
            go.SetImageOnCenter();
        }

        UIHelper.SetItemDescription(catalogItem, currencyAmountText);
    }
}
