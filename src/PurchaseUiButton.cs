/*
 * Button handler that asks the referenced Purchaser to buy the chapter unlock product.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseUiButton : MonoBehaviour
{
    public Purchaser purchaser;
    void Start()
    {
    }

    public void OnButtonBuyChapterClicked()
    {
        purchaser.BuyNonConsumable(Purchaser.chapter_unlock_ProductIDNonConsumable);
    }

}
