/*
 * Shows one in-app product in whichever text and image fields are assigned, and starts its
 * purchase. InitSaleProduct only stores the product, without touching the display.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
#pragma warning disable 0067
public class BillingItem : MonoBehaviour {

	public static BillingItem itemToPurcase;

	[SerializeField]
	UM_InAppProduct _product;

	[SerializeField]
	Text nameText;

	[SerializeField]
	Text priceText;

	[SerializeField]
	Text description;

	[SerializeField]
	Image itemImage;

	private bool m_productRequestFinished = false;

	public void InitProduct(UM_InAppProduct product){

		_product = product;

		if (description != null) {
			description.text = product.Description;
		}
		if (nameText != null) {
			nameText.text = GALMEZA.Utils.RemoveBracketsInText(product.DisplayName);
		}
		if (priceText != null) {
			priceText.text = product.LocalizedPrice;
		}
		if (itemImage != null) {
			itemImage.sprite = product.Texture.ToSprite();
		}
	}

	public void InitSaleProduct(UM_InAppProduct product){
		_product = product;
	}

	public void Purcase(){

		// Does nothing while ShopManager reports no connection.
		if (!ShopManager.isConected) {
			return;
		}
		// Reads the product's id, so one of the Init methods must have set a product first.
		UM_InAppPurchaseManager.Client.Purchase (_product.id);
	}

	private static int GetValue(UM_InAppProduct product) {
		return int.Parse (new string (product.id.Where (char.IsDigit).ToArray ()));
	}
}
