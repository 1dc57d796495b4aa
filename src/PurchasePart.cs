/*
 * Shows a pop-up for buying a vehicle part with coins and equips the part once it is paid for.
 * Show stores the item, its UICustomMoto selector and its list entry. OnClickPurchase and the
 * delayed PutNewPart then use these to deduct the price, count the collection, check two
 * achievements and apply the part to the vehicle. Coin packs are bought through UIParentalControl.
 * Billing events, subscribed only while the object is active, credit the product and log an
 * analytics event tagged with the part type and currency.
 */
using UnityEngine;
[RequireComponent(typeof(UIPopUp))]
public class PurchasePart : MonoBehaviour
{
	[SerializeField] private UIPopUp popUp;
	[SerializeField] private UI2DSprite iconItem;
	[SerializeField] private UILabel itemPrice;
	[SerializeField] private UILabel txPack1;
	[SerializeField] private UILabel txPack2;
	[SerializeField] private UILabel txPack3;
	private UICustomMoto part;
	private Transform presentItem;
	private UICustomize.ItemGame item;
	
	public void Show (UICustomize.ItemGame currentItem, UICustomMoto currentPart, Transform pItem)
	{
		item = currentItem;
		part = currentPart;
		presentItem = pItem;
		Store.SetInAppPrice(txPack1, "com.elrador.cnrace.coinspack1");
		Store.SetInAppPrice(txPack2, "com.elrador.cnrace.coinspack2");
		Store.SetInAppPrice(txPack3, "com.elrador.cnrace.coinspack3");
		Sprite sprtIcon = Resources.Load("Items/"+item.id, typeof(Sprite)) as Sprite; 
		iconItem.sprite2D = sprtIcon;
		// The icon is drawn at half its texture size; for example, a 256x128 texture gives 128x64.
		int w = (int)(sprtIcon.texture.width *0.5f);
		int h = (int)(sprtIcon.texture.height *0.5f);
		iconItem.SetDimensions(w,h);
		
		itemPrice.text = item.price.ToString();
		popUp.Show();
	}
	
	public void OnClickPurchase()
	{
		if(Money.GameMoney >= item.price)
		{
			Money.GameMoney -= item.price;
			item.unlocked = true;
			// The collection counter in CryptoPlayerPrefs starts at 9 when unset, so the first
			// purchase stores 10.
			int collec = CryptoPlayerPrefs.GetInt("Collected", 9);
			collec++;
			CryptoPlayerPrefs.SetInt("Collected", collec);
			// The first achievement is reported only when none of the three equipped-part keys
			// holds the id listed for it.
			if(GhostPrefs.GetString("MyWheels", null)!="WHL-001" && 
				GhostPrefs.GetString("MyChasis", null)!="CHS-001"&& 
				GhostPrefs.GetString("MyEscape", null)!="ESC-001")
			{
				GooglePlayAchievements.ReportAchievement("YOUR_ACHIEVEMENT_ID_1", 100.0f);
			}
			// The second achievement compares a count read from GhostPrefs, which also defaults to
			// 9, against 96.
			if(GhostPrefs.GetInt("Collected", 9) == 96)
			{
				GooglePlayAchievements.ReportAchievement("YOUR_ACHIEVEMENT_ID_2", 100.0f);
			}
			part.SetSelectedItem(presentItem);
			// Applying the part waits 1.5 seconds, so the vehicle changes while the pop-up is
			// closing. item and part must still hold this purchase when the call fires.
			Invoke("PutNewPart", 1.5f);
			UIMessagePopUp.Show(UIMessagePopUp.PredefMessage.Congratulations);
			UIManager.uiManager.ShowEconomy();
			popUp.Hide();
		}
		else
		{
			UIMessagePopUp.Show(UIMessagePopUp.PredefMessage.NoMoney);
		}
	}
	void PutNewPart()
	{
		switch(part.MotoPart)
		{
		case UICustomMoto.Part.Wheels: CustomizeVehicle.Wheels(UICustomMoto.Moto, item.id, true);break;
		case UICustomMoto.Part.Chasis: CustomizeVehicle.Chasis(UICustomMoto.Moto, item.id, true);break;
		case UICustomMoto.Part.Escape: CustomizeVehicle.Escape(UICustomMoto.Moto, item.id, true);break;
		}
        // Logs Part:, the part type, a colon and the item id; for example, Part:Wheels: followed
        // by the id.
        Omniture.SendData("Part:" + part.MotoPart.ToString() + ":" + item.id);
	}
	public void OnClickPack1()
	{
		UIParentalControl.Show("com.elrador.cnrace.coinspack1");
	}
	public void OnClickPack2()
	{
		UIParentalControl.Show("com.elrador.cnrace.coinspack2");
	}
	public void OnClickPack3()
	{
		UIParentalControl.Show("com.elrador.cnrace.coinspack3");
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
	void OnTransactionSucces (string id)
	{
		// The amounts and currency names below only tag the analytics event; the credit itself
		// comes from Money.AddQuantity. An unlisted id leaves them at 0 and empty.
		int p = 0;
		string curr = string.Empty;
		switch(id)
		{
				case "com.elrador.cnrace.coinspack1":
			curr = "Coins";
					p =  5000;
					break;
				case "com.elrador.cnrace.coinspack2":
			curr = "Coins";
					p =  12000;
					break;
				case "com.elrador.cnrace.coinspack3":
			curr = "Coins";
					p =  25000;
					break;
				case "com.elrador.cnrace.diamondspack1":
			curr = "Diamonds";
					p =  1000;
					break;
				case "com.elrador.cnrace.diamondspack2":
			curr = "Diamonds";
					p =  2000;
					break;
				case "com.elrador.cnrace.diamondspack3":
			curr = "Diamonds";
					p =  3000;
					break;
		}
		Money.AddQuantity(id);
		UIManager.uiManager.ShowEconomy();
		UIMessagePopUp.Show(UIMessagePopUp.PredefMessage.BuySuccefull);
		// Uses the part from the last Show. For example, buying the second coins pack while a
		// chassis is shown logs the Chasis event with currency Coins and value 12000.
		switch(part.MotoPart)
		{
		case UICustomMoto.Part.Chasis: GA.API.Design.NewEvent("Torneo:Customizar:Chasis:"+item.id+":Store:"+curr, p);break;
		case UICustomMoto.Part.Escape: GA.API.Design.NewEvent("Torneo:Customizar:Mofles:"+item.id+":Store:"+curr, p);break;
		case UICustomMoto.Part.Wheels: GA.API.Design.NewEvent("Torneo:Customizar:Ruedas:"+item.id+":Store:"+curr, p);break;
		}
	}
	void FailTransaction(string error, int fire =0)
	{
		UIManager.Loader(false);
		UIMessagePopUp.Show(UIMessagePopUp.PredefMessage.BuyFailed);
	}
}
