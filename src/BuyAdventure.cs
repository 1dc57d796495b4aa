/*
 * A popup panel that sells a tournament unlock for in-game diamonds and links to three diamond
 * packs. Setup must run before the static Show, because Setup stores the instance and the panel's
 * target scale that Show reads. Show pops the panel in with tweens and blocks swiping. Buying
 * deducts diamonds, unlocks the tournament and closes the panel after a delay. Hide shrinks the
 * panel and schedules Die, which either starts the tournament's unlock animation or re-enables
 * swiping. While the panel is active it also listens for store purchase results, credits the pack
 * through Money and logs analytics.
 */
using UnityEngine;


public class BuyAdventure : MonoBehaviour
{
	/// <summary>
	/// Single instance set by Setup; the static Show works only through this reference.
	/// </summary>
	private static BuyAdventure inst;

	//Panel
	public TournamentControl tournControl;
	public BasicButton btnClose;
	public BasicButton btnDiamonds1;
	public BasicButton btnDiamonds2;
	public BasicButton btnDiamonds3;
	public BasicButton btnBuy;
	public TextMesh value;
	public Transform center, bg;

	//Animations
	private Vector3 scale;
	/// <summary>
	/// Set false by Show and true only after a successful tournament purchase, so Die can tell a
	/// purchase from a plain close.
	/// </summary>
	private bool Showing;

	//Buying
	private int price;

	#region Responsive
	/// <summary>
	/// Only the x scale is adjusted. On 1920x1080 the ratio is 0.5625 against 2/3, so x shrinks to
	/// about 84%. On 1080x1920 it is 0.75/0.5625, so x grows to about 133%. At exactly 3:4 portrait
	/// or 3:2 landscape the factor is 1.
	/// </summary>
	public void Setup()
	{
		inst = this;
		
		inst.scale = inst.center.transform.localScale;
		if(Screen.height <= Screen.width)
		{
			//WideScreen 
			float aspect              = 2f/3f;
			float current             = (float)Screen.height/(float)Screen.width;
			inst.scale.x = inst.scale.x * (current/aspect);
		}
		else
		{
			float aspect              = 3f/4f;
			float current             = (float)Screen.width/(float)Screen.height;
			inst.scale.x = inst.scale.x * (aspect/current);
		}
		// scale and inst.scale are the same field here because inst was just set to this; Show
		// later tweens back to this value.
		inst.center.transform.localScale = scale;
	}
	#endregion

	/// <summary>
	/// Show's SetActive(true) triggers this, so the button and store handlers are live only while
	/// the panel is open. OnDisable removes them again.
	/// </summary>
	void OnEnable() 
	{
		btnBuy.onClick += BuyNewTournament;
		btnDiamonds1.onClick += BuyDiamonds1;
		btnDiamonds2.onClick += BuyDiamonds2;
		btnDiamonds3.onClick += BuyDiamonds3;
		btnClose.onClick += Hide;

		//Listeners 
		GoogleIABManager.purchaseSucceededEvent		+= CatchTransactionValue;
		GoogleIABManager.purchaseFailedEvent		+= Fail;
	}

	void OnDisable()
	{
		btnBuy.onClick -= BuyNewTournament;
		btnDiamonds1.onClick -= BuyDiamonds1;
		btnDiamonds2.onClick -= BuyDiamonds2;
		btnDiamonds3.onClick -= BuyDiamonds3;
		btnClose.onClick -= Hide;
		
		//Remove Listeners 
		GoogleIABManager.purchaseSucceededEvent		-= CatchTransactionValue;
		GoogleIABManager.purchaseFailedEvent		-= Fail;
	}

	public static void Show(int price)
	{
		inst.gameObject.SetActive(true);
		inst.Showing = false;

		// The panel starts at zero size with a transparent background so the tweens below grow it
		// to the saved scale and fade the background to half alpha.
		inst.center.transform.localScale = Vector3.zero;
		inst.bg.renderer.material.color = new Color(0, 0, 0, 0);

		inst.value.text = price.ToString();

		iTween.ScaleTo(inst.center.gameObject,  iTween.Hash("scale", inst.scale, "time", 0.5f, "easetype", iTween.EaseType.spring, "islocal", true));
		iTween.ColorTo(inst.bg.gameObject,      iTween.Hash("a", 0.5f, "time", 0.5f));

		// Swiping stays blocked until Die releases it, and Die does so only when the panel closes
		// without a purchase.
		Swipe.BlockSwipe = true;
	}


	//Buying Button Listener
	private void BuyNewTournament()
	{
		// The price is read back from the label that Show filled, so the number the player sees is
		// the number charged.
		price = int.Parse(inst.value.text);
		// For example, with 50 diamonds and a price of 30, the player keeps 20 and the header is
		// refreshed. With fewer than 30, only the no-diamonds popup appears.
		if( Money.GameDiamonds >= price )
		{
			Money.GameDiamonds -= price;
			Money.HeaderDiamonds( IM.Manager.diamonds );
			//Unlock Avventure
			tournControl.UnlockAction();
			
			Showing = true;
			
			IM.ShowPopUp( PopUpBasic.PredefMessage.Congratulations );
		
			// The panel closes itself through the same Hide path as the close button; Showing is
			// already true, so Die takes the unlock branch.
			Invoke("Hide", 1.5f);
		}
		else
		{
			IM.ShowPopUp( PopUpBasic.PredefMessage.NoDiamonds );
		}
	}

	private void BuyDiamonds1()
	{
		// The pack's product id goes to ParentalControl. Any resulting purchase comes back through
		// purchaseSucceededEvent to CatchTransactionValue.
		ParentalControl.Show ("com.elrador.cnrace.diamondspack1");
	}
	private void BuyDiamonds2()
	{
		ParentalControl.Show ("com.elrador.cnrace.diamondspack2");
	}
	private void BuyDiamonds3()
	{
		ParentalControl.Show ("com.elrador.cnrace.diamondspack3");
	}

	//Close Button Listener
	private void Hide()
	{
		// The 0.25 s shrink matches the delay before Die deactivates the object.
		iTween.ScaleTo(center.gameObject,  iTween.Hash("scale", Vector3.zero, "time", 0.25f, "easetype", iTween.EaseType.spring, "islocal", true));
		iTween.ColorTo(bg.gameObject,      iTween.Hash("a", 0, "time", 0.25f));

		// If Hide is called again before Die runs, for example from the close button after the
		// automatic hide, Die is still scheduled only once.
		if(!IsInvoking("Die"))
		{
			Invoke("Die", 0.25f);
		}
	}

	//Die on time
	private void Die()
	{
		if(inst.Showing)
		{
			// In this branch swiping is not unblocked here; the tournament control's
			// UnlockAnimation runs 0.1 s later instead.
			tournControl.Invoke("UnlockAnimation", 0.1f);
		}
		else
		{
			Swipe.BlockSwipe = false;
		}
		// Deactivating the panel fires OnDisable, which removes every listener.
		inst.gameObject.SetActive(false);
	}

	//Transaction Fail Listener
	private void Fail(string error, int fire = 0)
	{
		// The error text and code are ignored; the player sees only the generic failure popup.
		IM.ShowPopUp( PopUpBasic.PredefMessage.BuyFailed );
	}

	//Transaction Success Listener
	private void CatchTransactionValue(GooglePurchase Transaction)
	{
		// The item name and quantity feed only the analytics calls. The credit itself goes through
		// Money.AddQuantity with the raw product id, and an unknown id leaves these at 0 and
		// empty.
		int quantityToAdd = 0;
		string itemToBuy = string.Empty;
		switch( Transaction.productId )
		{
		case "com.elrador.cnrace.coinspack1":
			itemToBuy = "Coins";
			quantityToAdd = 5000;
			break;
			
		case "com.elrador.cnrace.coinspack2":
			itemToBuy = "Coins";
			quantityToAdd = 12000;
			break;
			
		case "com.elrador.cnrace.coinspack3":
			itemToBuy = "Coins";
			quantityToAdd = 25000;
			break;
			
		case "com.elrador.cnrace.diamondspack1":
			itemToBuy = "Diamonds";
			quantityToAdd = 1000;
			break;
			
		case "com.elrador.cnrace.diamondspack2":
			itemToBuy = "Diamonds";
			quantityToAdd = 2000;
			break;
			
		case "com.elrador.cnrace.diamondspack3":
			itemToBuy = "Diamonds";
			quantityToAdd = 3000;
			break;	
		}
		
		Money.AddQuantity(Transaction.productId);
		// The event path embeds the selected character from GhostPrefs, with "Jake" as the
		// default, and carries the pack quantity as the value.
		GA.API.Design.NewEvent("Torneo:Personajes:" + GhostPrefs.GetString("SelectedChar", "Jake") + ":Store", quantityToAdd);
		GoogleAnalytics.instance.LogScreen("Torneo:Personajes:" + GhostPrefs.GetString("SelectedChar", "Jake") + ":Store:" + itemToBuy );
		
		// Both headers are refreshed because the switch covers coin packs as well as diamond
		// packs.
		Money.HeaderMoney( IM.Manager.money );
		Money.HeaderDiamonds( IM.Manager.diamonds );
		
		IM.ShowPopUp( PopUpBasic.PredefMessage.BuySuccefull );
	}
}
