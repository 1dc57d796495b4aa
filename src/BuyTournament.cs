/*
 * Pop-up that unlocks a tournament cup for diamonds and offers diamond packs when the player has
 * too few. Setup stores the static instance and applies the same aspect correction to the panel;
 * the static Show depends on it and records the cup, sets the banner image and animates the panel
 * in. Button and billing handlers are attached in OnEnable and removed in OnDisable, so they are
 * active only while the pop-up is shown.
 */
using UnityEngine;

public class BuyTournament : MonoBehaviour {
	/// <summary>
	/// Set in Setup; the static Show reaches the scene object only through this field, so calling
	/// Show before Setup has no instance to use.
	/// </summary>
	private static BuyTournament inst;
	// Callback
	private CupFrame CurrentCup;
	// Ui Refs
	public BasicButton btnClose;
	public BasicButton btnDiamonds1;
	public BasicButton btnDiamonds2;
	public BasicButton btnDiamonds3;
	public BasicButton btnBuy;
	public Renderer imageTournament;
	public TextMesh value;
	// Transition Refs
	public Transform center;
	public Transform bg;
	Vector3 scale;
	/// <summary>
	/// Read from the value label at the moment of purchase, not stored in advance.
	/// </summary>
	int price;
	
	#region Transition
	
	public void Setup()
	{
		inst = this;
		
		// Same formula as the store pop-up, e.g. an 800x600 screen gives 0.75/0.6667 = 1.125 for
		// scale.x.
		inst.scale = inst.center.transform.localScale;

		if (Screen.height <= Screen.width)
		{
			float _normalValue = .66666666f;
			float _actualValue = (float)Screen.height/((float)Screen.width);
			
			inst.scale.x *= _actualValue/_normalValue;
		}
		else
		{
			float _normalValue = .75f;
			float _actualValue = (float)Screen.width/((float)Screen.height);
			
			inst.scale.x *= _normalValue/_actualValue;
		}
		
		center.transform.localScale = scale;
	}

	void OnEnable()
	{
		btnBuy.onClick += BuyNewTournament;
		
		btnDiamonds1.onClick += BuyDiamonds1;
		btnDiamonds2.onClick += BuyDiamonds2;
		btnDiamonds3.onClick += BuyDiamonds3;

		btnClose.onClick += Hide;
		
		// Purchases completed while this pop-up is enabled credit the player and send analytics
		// through CatchTransactionValue.
		GoogleIABManager.purchaseSucceededEvent += CatchTransactionValue;
		GoogleIABManager.purchaseFailedEvent += Fail;
	}

	void OnDisable()
	{
		btnBuy.onClick -= BuyNewTournament;
		
		btnDiamonds1.onClick -= BuyDiamonds1;
		btnDiamonds2.onClick -= BuyDiamonds2;
		btnDiamonds3.onClick -= BuyDiamonds3;

		btnClose.onClick -= Hide;
		
		GoogleIABManager.purchaseSucceededEvent -= CatchTransactionValue;
		GoogleIABManager.purchaseFailedEvent -= Fail;
	}
	
	public static void Show(CupFrame NewCup, Texture image)
	{
		inst.CurrentCup = NewCup;
		
		inst.gameObject.SetActive(true);
		
		inst.center.transform.localScale = Vector3.zero;
		inst.bg.renderer.material.color = new Color(0f,0f,0f,0f);

		inst.imageTournament.material.mainTexture = image;

		// The banner is sized at 125 pixels per unit, e.g. a 250x125 texture gives a quad 2 by 1.
		inst.imageTournament.transform.localScale = new Vector3(image.width/125f,image.height/125f,1f);

		iTween.ScaleTo(inst.center.gameObject, iTween.Hash("scale", inst.scale, "time", .5f, "easetype", iTween.EaseType.easeInCubic, "islocal", true));
		iTween.ColorTo(inst.bg.gameObject, iTween.Hash("a",.5f, "time", .5f)); 
		
		SwipeCupControl.BlockSwipe = true; 

	}
	#endregion
	
	
	#region Actions
	void BuyNewTournament()
	{
		// int.Parse throws if the label is not a plain integer.
		price = int.Parse(inst.value.text);

		// An equal balance is enough: 100 diamonds with a price of 100 leaves 0; the cup is then
		// marked by the GhostPrefs key made from its id plus "-Unlocked", and the pop-up hides
		// after 1.5 s.
		if(Money.GameDiamonds >= price)
		{
			Money.GameDiamonds -= price;
			Money.HeaderDiamonds(IM.Manager.diamonds);

			GhostPrefs.SetInt(inst.CurrentCup.Data.id+"-Unlocked", 1);

			IM.ShowPopUp (PopUpBasic.PredefMessage.Congratulations);
			Invoke("Hide", 1.5f);
		}
		else
		{
			IM.ShowPopUp (PopUpBasic.PredefMessage.NoDiamonds);
		}
	}
	
	#region BUY
	/// <summary>
	/// Unlike the store's buy buttons, these do not check ParentalControl.interactuate before
	/// starting the check.
	/// </summary>
	void BuyDiamonds1()
	{
		ParentalControl.Show("com.elrador.cnrace.diamondspack1");
	}
	
	void BuyDiamonds2()
	{
		ParentalControl.Show("com.elrador.cnrace.diamondspack2");
	}
	
	void BuyDiamonds3()
	{
		ParentalControl.Show("com.elrador.cnrace.diamondspack3");
	}
	#endregion
	
	
	// Controls the hide of this pop up
	void Hide()
	{
		
		iTween.ScaleTo(center.gameObject, iTween.Hash("scale", Vector3.zero, "time", .25f, "easetype", iTween.EaseType.easeInCubic, "islocal", true));
		iTween.ColorTo(bg.gameObject, iTween.Hash("a", 0, "time", .25f));
		
		// The guard stops repeated close taps from queuing several disables.
		if(!IsInvoking("Die"))
			Invoke("Die", .25f);
		
	}
	// Disable
	void Die()
	{
		// Unblocks the cup swipe only after the closing tween has had its 0.25 s.
		SwipeCupControl.BlockSwipe = false; 
		inst.gameObject.SetActive(false);

	}
	#endregion
	// Do something when a transation fails
	void Fail(string error, int fire = 0)
	{
		IM.ShowPopUp (PopUpBasic.PredefMessage.BuyFailed);
	}
	// Do something when a transation succesful
	void CatchTransactionValue(GooglePurchase Transaction)
	{
		// value and currency feed only the two analytics calls, while the player is credited by
		// Money.AddQuantity; an unknown id leaves value at 0 and currency empty.
		int value = 0;
		string currency = string.Empty;
		
		switch (Transaction.productId) 
		{
		case "com.elrador.cnrace.coinspack1":
			currency = "Coins";
			value = 5000;
			break;
		case "com.elrador.cnrace.coinspack2":
			currency = "Coins";
			value = 12000;
			break;
		case "com.elrador.cnrace.coinspack3":
			currency = "Coins";
			value = 25000;
			break;
		case "com.elrador.cnrace.diamondspack1":
			currency = "Diamonds";
			value = 1000;
			break;
		case "com.elrador.cnrace.diamondspack2":
			currency = "Diamonds";
			value = 2000;
			break;
		case "com.elrador.cnrace.diamondspack3":
			currency = "Diamonds";
			value = 3000;
			break;
		}
		
		Money.AddQuantity(Transaction.productId);
		
		GA.API.Design.NewEvent("Torneo:Personajes:"+GhostPrefs.GetString("SelectedChar","Jake")+":Store", value);
		GoogleAnalytics.instance.LogScreen("Torneo:Personajes:"+GhostPrefs.GetString("SelectedChar","Jake")+":Store:"+currency);
		
		Money.HeaderMoney(IM.Manager.money);
		Money.HeaderDiamonds(IM.Manager.diamonds);
		
		IM.ShowPopUp(PopUpBasic.PredefMessage.BuySuccefull);
	}
}
