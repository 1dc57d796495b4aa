/*
 * Shows a pop-up for buying a stat upgrade priced in coins or diamonds. Show records the price,
 * the upgrade and the currency, then swaps every currency-dependent icon, pack quantity and store
 * price to match. OnClickPurchase spends through Transaction and reports success to UpgradeStats.
 * The pack buttons pick coin or diamond products from the same flag, so they follow the last Show.
 * Billing events, subscribed while the object is active, credit the product and refresh the
 * balance without closing the pop-up.
 */
using UnityEngine;
[RequireComponent(typeof(UIPopUp))]
public class PurchaseUpgrade : MonoBehaviour
{
	[SerializeField] public UIPopUp popUp;
	[SerializeField] private Sprite sprtCoin;
	[SerializeField] private Sprite sprtDiamond;
	[SerializeField] private Sprite sprtCoinPack1;
	[SerializeField] private Sprite sprtCoinPack2;
	[SerializeField] private Sprite sprtCoinPack3;
	[SerializeField] private Sprite sprtDiamondPack1;
	[SerializeField] private Sprite sprtDiamondPack2;
	[SerializeField] private Sprite sprtDiamondPack3;
	[SerializeField] private UI2DSprite iconPack1;
	[SerializeField] private UI2DSprite iconPack2;
	[SerializeField] private UI2DSprite iconPack3;
	[SerializeField] private UI2DSprite iconUpgrade;
	[SerializeField] private UI2DSprite iconMoney;
	[SerializeField] private UILabel txUpgradePrice;
	[SerializeField] private UILabel txPack1;
	[SerializeField] private UILabel txPack2;
	[SerializeField] private UILabel txPack3;
	[SerializeField] private UILabel txQuantityPack1;
	[SerializeField] private UILabel txQuantityPack2;
	[SerializeField] private UILabel txQuantityPack3;
	private int upgradePrice;
	/// <summary>
	/// Set on each Show. It decides which balance Transaction draws from, which failure message
	/// appears, and which products the pack buttons and price labels use.
	/// </summary>
	private bool InDiamonds;
	private UpgradeStats.Upgrade upgrade = UpgradeStats.Upgrade.Speed;

	public void Show (int price, Sprite icon, UpgradeStats.Upgrade upgrd, bool inDiamonds = false)
	{
		upgradePrice = price;
		txUpgradePrice.text = price.ToString();
		InDiamonds = inDiamonds;
		upgrade = upgrd;
		if(InDiamonds)
		{
			iconMoney.sprite2D = sprtDiamond;
			// The diamond icon is shrunk by a factor of 2.7, so a 270x135 texture becomes 100x50;
			// the coin icon below is halved instead.
			iconMoney.SetDimensions((int)(sprtDiamond.texture.width /2.7f), (int)(sprtDiamond.texture.height/2.7f));
			txQuantityPack1.text = "+100"; 
			txQuantityPack2.text = "+900"; 
			txQuantityPack3.text = "+3500"; 
			iconPack1.sprite2D = sprtDiamondPack1;
			iconPack2.sprite2D = sprtDiamondPack2;
			iconPack3.sprite2D = sprtDiamondPack3;
		}
		else
		{
			iconMoney.sprite2D = sprtCoin;
			iconMoney.SetDimensions(sprtCoin.texture.width /2, sprtCoin.texture.height/2);
			txQuantityPack1.text = "+1500"; 
			txQuantityPack2.text = "+4000"; 
			txQuantityPack3.text = "+10000"; 
			iconPack1.sprite2D = sprtCoinPack1;
			iconPack2.sprite2D = sprtCoinPack2;
			iconPack3.sprite2D = sprtCoinPack3;
		}
		
		iconUpgrade.sprite2D = icon;
		
		// The upgrade icon is enlarged by a quarter, so an 80 pixel wide icon becomes 100.
		iconUpgrade.SetDimensions((int)(icon.texture.width *1.25f), (int)(icon.texture.height *1.25f));
		Store.SetInAppPrice(txPack1,  InDiamonds?"com.elrador.cnrace.diamondspack1":"com.elrador.cnrace.coinspack1");
		Store.SetInAppPrice(txPack2,  InDiamonds?"com.elrador.cnrace.diamondspack2":"com.elrador.cnrace.coinspack2");
		Store.SetInAppPrice(txPack3,  InDiamonds?"com.elrador.cnrace.diamondspack3":"com.elrador.cnrace.coinspack3");
		popUp.Show();
	}
	
	public void OnClickPurchase()
	{
		if(Transaction())
		{
			UpgradeStats.PurchaseStatSuccess(upgrade);
			UIMessagePopUp.Show(UIMessagePopUp.PredefMessage.Congratulations);
			UIManager.uiManager.ShowEconomy();
			popUp.Hide();
		}
		else
		{
			// The failure message follows the currency flag, so a diamond upgrade reports missing
			// diamonds rather than coins.
			UIMessagePopUp.Show(InDiamonds? UIMessagePopUp.PredefMessage.NoDiamonds: UIMessagePopUp.PredefMessage.NoMoney);
		}
	}
	/// <summary>
	/// Deducts from the selected balance only when it covers the price, and returns whether it did.
	/// On false no balance changes; for example, 40 diamonds against a price of 50 leaves 40.
	/// </summary>
	bool Transaction()
	{
		if(InDiamonds)
		{
			if(Money.GameDiamonds >= upgradePrice)
			{
				Money.GameDiamonds -= upgradePrice;
				return true;
			}
		}
		else
		{
			if(Money.GameMoney >= upgradePrice)
			{
				Money.GameMoney -= upgradePrice;
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// The product depends on InDiamonds from the last Show, so the button buys the currency that
	/// the shown upgrade needs.
	/// </summary>
	public void OnClickPack1()
	{
		UIParentalControl.Show(InDiamonds? "com.elrador.cnrace.diamondspack1": "com.elrador.cnrace.coinspack1");
	}
	public void OnClickPack2()
	{
		UIParentalControl.Show(InDiamonds? "com.elrador.cnrace.diamondspack2" : "com.elrador.cnrace.coinspack2");
	}
	public void OnClickPack3()
	{
		UIParentalControl.Show(InDiamonds? "com.elrador.cnrace.diamondspack3" : "com.elrador.cnrace.coinspack3");
	}
	void OnEnable()
	{
		GoogleIABManager.purchaseSucceededEvent += SuccesTransaction;
		GoogleIABManager.purchaseFailedEvent += FailTransaction;
	}
	void OnDisable()
	{
		GoogleIABManager.purchaseSucceededEvent -= SuccesTransaction ;
		GoogleIABManager.purchaseFailedEvent -= FailTransaction;
	}
	void SuccesTransaction(GooglePurchase Transaction)
	{
		UIManager.Loader(false);
		OnTransactionSucces(Transaction.productId);
	}
	/// <summary>
	/// Credits the product and refreshes the balance but leaves the pop-up open, so the player can
	/// press purchase again with the new balance.
	/// </summary>
	void OnTransactionSucces (string id)
	{
		Money.AddQuantity(id);
		UIManager.uiManager.ShowEconomy();
		UIMessagePopUp.Show(UIMessagePopUp.PredefMessage.BuySuccefull);
    }
	void FailTransaction(string error, int fire =0)
	{
		UIManager.Loader(false);
		UIMessagePopUp.Show(UIMessagePopUp.PredefMessage.BuyFailed);
	}
}
