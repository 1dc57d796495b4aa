/*
 * Runs the in-app store pop-up with three tabs: coin packs, diamond packs and character packs.
 * SetUp must be called before anything else, because it widens the panel to the screen's aspect,
 * stores the static BPM, wires every button and then hides the object. Awake fills the price
 * labels from Money.InAppPrices. A buy button subscribes the billing success and failure handlers
 * through PutEvents and then passes the product id to ParentalControl.Show. The first result to
 * arrive unsubscribes both handlers through QuitEvents, and the PuttedEvents flag stops them being
 * added twice.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class BuyPopUpManager : MonoBehaviour {
	/// <summary>
	/// Set in SetUp; OnShow, OnHide and the end of SetUp switch the pop-up on and off through this
	/// reference.
	/// </summary>
	public static BuyPopUpManager BPM;
	enum Area{Coins, Diamonds, Packs};
	public SwipeCupControl packsSwipe;
	//References
	public GameObject AreaDiamonds;
	public GameObject AreaCoins;
	public GameObject AreaPacks;
	public GameObject CamPacks;
	public Camera PacksCam;
	public BasicButton buttonClose;
	public BasicButton btnDiamonds;
	public BasicButton btnCoins;
	public BasicButton btnPacks;
	public BasicButton Coins01;
	public BasicButton Coins02;
	public BasicButton Coins03;
	public BasicButton Diamonds01;
	public BasicButton Diamonds02;
	public BasicButton Diamonds03;
	public BasicButton btnPressPacks;
	/// <summary>
	/// Indices 0 to 3 are the four pack buy buttons and index 4 restores earlier purchases;
	/// btnPressPacks indexes this list by the swipe position, so the order here must match the
	/// swipe order.
	/// </summary>
	public List<BasicButton> CameraButtons = new List<BasicButton>();
	/// <summary>
	/// Starts as Diamonds, but SetUp changes it to Coins and enlarges btnCoins, so the Coins tab is
	/// the one marked as selected.
	/// </summary>
	private Area StoreArea = Area.Diamonds;
	/// <summary>
	/// Base local scales of the three tab buttons; the selected tab is tweened to 1.25 times its
	/// base and the others back to their base.
	/// </summary>
	private Vector3 oDiamonds, oCoins, oPacks;
	//Scale calc
	Vector3 scale;
	/// <summary>
	/// True while the billing handlers are subscribed; adding them a second time would run each
	/// handler twice per purchase and credit the product twice.
	/// </summary>
	private bool PuttedEvents;
	// Transition Refs
	public Transform center;
	public Transform bg;

	public void SetUp () {
		scale = center.transform.localScale;
		
		// In landscape, scale.x follows height/width against 2/3, e.g. 1280x720 gives
		// 0.5625/0.6667 ≈ 0.844; in portrait it is 0.75 over width/height, e.g. 720x1280 gives
		// 0.75/0.5625 ≈ 1.333.
		if (Screen.height <= Screen.width)
		{
			float _normalValue = .66666666f;
			float _actualValue = (float)Screen.height/((float)Screen.width);
			
			scale.x *= _actualValue/_normalValue;
		}
		else
		{
			float _normalValue = .75f;
			float _actualValue = (float)Screen.width/((float)Screen.height);
			
			scale.x *= _normalValue/_actualValue;
		}
		
		center.transform.localScale = scale;
		
		
		BPM = this;
		IM.ShowBuyPopUp += OnShow;
		buttonClose.onClick += OnClickClose;
		btnCoins.onClick += CoinsMenu;
		btnDiamonds.onClick += DiamondsMenu;
		btnPacks.onClick += PacksMenu;
		Coins01.onClick += OnClickPK01;
		Coins02.onClick += OnClickPK02;
		Coins03.onClick += OnClickPK03;
		Diamonds01.onClick += OnClickDM01;
		Diamonds02.onClick += OnClickDM02;
		Diamonds03.onClick += OnClickDM03;

		// Returns at once if the pack's GhostPrefs flag is nonzero, so a pack that is already
		// owned is never sent to purchase again; the same guard applies to buttons 1 to 3.
		CameraButtons[0].onClick += delegate{
			if(Convert.ToBoolean(GhostPrefs.GetInt("GumballPackStore", 0)))
				return;
			if(!PuttedEvents)
				PutEvents ();

			ParentalControl.Show("com.elrador.cnrace.gumballpack");


		};
		
		CameraButtons[1].onClick += delegate{
			if(Convert.ToBoolean(GhostPrefs.GetInt("AdventureTimePackStore", 0)))
				return;
			
			if(!PuttedEvents)
				PutEvents ();

			ParentalControl.Show("com.elrador.cnrace.adventuretimepack");

		};
		
		CameraButtons[2].onClick += delegate{
			if(Convert.ToBoolean(GhostPrefs.GetInt("RegularShowPackStore", 0)))
				return;

			if(!PuttedEvents)
				PutEvents ();

			ParentalControl.Show ("com.elrador.cnrace.regularshowpack");
			
			
		};
		
		CameraButtons[3].onClick += delegate{
			if(Convert.ToBoolean(GhostPrefs.GetInt("Ben10PackStore", 0)))
				return;

			if(!PuttedEvents)
				PutEvents ();

			ParentalControl.Show("com.elrador.cnrace.ben10pack");

		};



		// Restore: each product in Money.ExistingPurchases sets its flag again or calls its pack
		// method, and unknown ids are ignored; with an empty list nothing happens and no pop-up is
		// shown.
		CameraButtons[4].onClick += delegate{
			if(Money.ExistingPurchases.Count > 0)
			{
				foreach(KeyValuePair<string, string> purchase in Money.ExistingPurchases) 
				{
					switch (purchase.Key) 
					{
					case "com.elrador.cnrace.doublecoinspack":
						GhostPrefs.SetInt("DoubleCoins",1);
						Money.DoubleCoins = true;
						
						break;
					case "com.elrador.cnrace.doublediamondspack":
						GhostPrefs.SetInt("DoubleDiamonds", 1);
						Money.DoubleDiamonds = true;
						
						break;
					case "com.elrador.cnrace.adventuretimepack":
						if(Money.AdventureTimePackStore())
							Debug.Log("Adventure Time Pack Restored");
						
						break;
					case "com.elrador.cnrace.ben10pack":
						if(Money.Ben10PackStore())
							Debug.Log("Ben 10 Pack Restored");
						
						break;
					case "com.elrador.cnrace.gumballpack":
						if(Money.GumballPackStore())
							Debug.Log("Gumball Pack Restored");
						
						break;
					case "com.elrador.cnrace.regularshowpack":
						if(Money.RegularShowPackStore())
							Debug.Log("Regular Show Pack Restored");
						
						break;
					default:
						break;
					}
				}
				
				//Recalc frame values
				if(IM.Manager != null)
				{
					// Runs only when IM.Manager is non-null: each CustomPart's UnchaseItems and
					// then the character manager's UnchaseCharacters run before the money and
					// diamond headers are redrawn.
					foreach(CustomPart CP in IM.Manager.partsManager)
						CP.UnchaseItems();
					
					IM.Manager.charsManager.UnchaseCharacters();
					
					Money.HeaderMoney(IM.Manager.money);
					Money.HeaderDiamonds(IM.Manager.diamonds);
					
				}
				//Show Succefull Buy
				IM.ShowPopUp(PopUpBasic.PredefMessage.BuySuccefull);
			}
			
			
		};
		// Passes the tap to the CameraButtons entry at packsSwipe.currentValue, so an index of 4
		// triggers the restore; the index must stay within the list.
		btnPressPacks.onClick += delegate{
			CameraButtons[packsSwipe.currentValue].onClick ();
		};

		// Base scales are read before btnCoins is enlarged, otherwise oCoins would already include
		// the 1.25 factor.
		oDiamonds = btnDiamonds.transform.localScale;
		oCoins = btnCoins.transform.localScale;
		oPacks = btnPacks.transform.localScale;
		btnCoins.transform.localScale *= 1.25f;

		StoreArea = Area.Coins;

		// Stays hidden until OnShow activates it.
		BPM.gameObject.SetActive(false);
	}

	void Awake()
	{
		// For each known product id, the price string is written to the child "txPrice" TextMesh
		// of the matching button; ids with no case are skipped, and if the list is empty the
		// labels keep their scene text.
		if(Money.InAppPrices.Count > 0)
		{
			foreach(KeyValuePair<string, string> price in Money.InAppPrices)
			{
				switch (price.Key) 
				{
				case "com.elrador.cnrace.coinspack1":
					Coins01.transform.FindChild("txPrice").GetComponent<TextMesh>().text = price.Value;
					
					break;
				case "com.elrador.cnrace.coinspack2":
					Coins02.transform.FindChild("txPrice").GetComponent<TextMesh>().text = price.Value;
					
					break;
				case "com.elrador.cnrace.coinspack3":
					Coins03.transform.FindChild("txPrice").GetComponent<TextMesh>().text = price.Value;
					
					break;
				case "com.elrador.cnrace.diamondspack1":
					Diamonds01.transform.FindChild("txPrice").GetComponent<TextMesh>().text = price.Value;
					
					break;
				case "com.elrador.cnrace.diamondspack2":
					Diamonds02.transform.FindChild("txPrice").GetComponent<TextMesh>().text = price.Value;
					
					break;
				case "com.elrador.cnrace.diamondspack3":
					Diamonds03.transform.FindChild("txPrice").GetComponent<TextMesh>().text = price.Value;
					
					break;
					//Packs
				case "com.elrador.cnrace.gumballpack":
					CameraButtons[0].transform.FindChild("txPrice").GetComponent<TextMesh>().text = price.Value;					
					
					break;

				case "com.elrador.cnrace.adventuretimepack":
					CameraButtons[1].transform.FindChild("txPrice").GetComponent<TextMesh>().text = price.Value;					
					
					break;

				case "com.elrador.cnrace.regularshowpack":
					CameraButtons[2].transform.FindChild("txPrice").GetComponent<TextMesh>().text = price.Value;					
					
					break;

				case "com.elrador.cnrace.ben10pack":
					CameraButtons[3].transform.FindChild("txPrice").GetComponent<TextMesh>().text = price.Value;					
					
					break;



				}
			}
		}
	}

	/// <summary>
	/// Detaches the named handlers added in SetUp and empties the camera button list.
	/// </summary>
	void OnDestroy () {
		buttonClose.onClick -= OnClickClose;
		
		btnCoins.onClick -= CoinsMenu;
		btnDiamonds.onClick -= DiamondsMenu;
		btnPacks.onClick -= PacksMenu;
		
		Coins01.onClick -= OnClickPK01;
		Coins02.onClick -= OnClickPK02;
		Coins03.onClick -= OnClickPK03;
		
		Diamonds01.onClick -= OnClickDM01;
		Diamonds02.onClick -= OnClickDM02;
		Diamonds03.onClick -= OnClickDM03;
		
		CameraButtons.Clear();
		
	}	

	/// <summary>
	/// Redraws both currency headers each time the pop-up becomes active, including the activation
	/// done in OnShow.
	/// </summary>
	void OnEnable()
	{		
		//Get money header
		Money.HeaderMoney(IM.Manager.money);
		Money.HeaderDiamonds(IM.Manager.diamonds);
	}
	
	
	#region Menu BLA BLA

	/// <summary>
	/// Shows only the coin area and switches off CamPacks, then tweens the coin tab to 1.25 times
	/// its base and the other tabs to their base over 0.25 s; it does nothing if Coins is already
	/// selected.
	/// </summary>
	void CoinsMenu()
	{
		if(StoreArea.Equals(Area.Coins))
		{
			return;
		}

		if(!AreaCoins.activeSelf)
		{
			AreaCoins.SetActive(true);
		}
		if(AreaDiamonds.activeSelf)
		{
			AreaDiamonds.SetActive(false);
		}
		if(AreaPacks.activeSelf)
		{
			AreaPacks.SetActive(false);
		}

		if(CamPacks.activeSelf)
		{
			CamPacks.SetActive(false);
		}

		iTween.ScaleTo (btnCoins.gameObject, iTween.Hash("scale",oCoins * 1.25f, "islocal",true,"time", .25f));
		iTween.ScaleTo (btnDiamonds.gameObject, iTween.Hash("scale", oDiamonds, "islocal",true, "time", .25f));
		iTween.ScaleTo (btnPacks.gameObject, iTween.Hash("scale", oPacks,"islocal",true, "time", .25f));
		

		StoreArea = Area.Coins;
	}

	/// <summary>
	/// Same pattern as CoinsMenu, with the diamond area and the diamond tab enlarged.
	/// </summary>
	void DiamondsMenu()
	{
		if(StoreArea.Equals(Area.Diamonds))
		{
			return;
		}

		if(AreaCoins.activeSelf)
		{
			AreaCoins.SetActive(false);
		}
		if(!AreaDiamonds.activeSelf)
		{
			AreaDiamonds.SetActive(true);
		}
		if(AreaPacks.activeSelf)
		{
			AreaPacks.SetActive(false);
		}

		if(CamPacks.activeSelf)
		{
			CamPacks.SetActive(false);
		}

		iTween.ScaleTo (btnCoins.gameObject, iTween.Hash("scale",oCoins, "islocal",true, "time", .25f));
		iTween.ScaleTo (btnDiamonds.gameObject, iTween.Hash("scale",oDiamonds * 1.25f,"islocal", true, "time", .25f));
		iTween.ScaleTo (btnPacks.gameObject, iTween.Hash("scale",oPacks, "islocal",true, "time", .25f));

		StoreArea = Area.Diamonds;
	}

	/// <summary>
	/// Same pattern, but it is the only tab handler that turns CamPacks on.
	/// </summary>
	void PacksMenu()
	{
		if(StoreArea.Equals(Area.Packs))
		{
			return;
		}

		if(AreaCoins.activeSelf)
		{
			AreaCoins.SetActive(false);
		}
		if(AreaDiamonds.activeSelf)
		{
			AreaDiamonds.SetActive(false);
		}
		if(!AreaPacks.activeSelf)
		{
			AreaPacks.SetActive(true);
		}

		if(!CamPacks.activeSelf)
		{
			CamPacks.SetActive(true);
		}

		iTween.ScaleTo (btnCoins.gameObject, iTween.Hash("scale",oCoins, "islocal",true, "time", .25f));
		iTween.ScaleTo (btnDiamonds.gameObject, iTween.Hash("scale",oDiamonds, "islocal",true, "time", .25f));
		iTween.ScaleTo (btnPacks.gameObject, iTween.Hash("scale",oPacks* 1.25f, "islocal",true, "time", .25f));

		StoreArea = Area.Packs;
	}



	#endregion
	// Intent to simula an event
	void PutEvents()
	{
		// The flag is set before subscribing so that later buy clicks skip this call until
		// QuitEvents clears it.
		PuttedEvents = true;
		
		GoogleIABManager.purchaseSucceededEvent += CatchTransactionValue;
		GoogleIABManager.purchaseFailedEvent += Fail;
	}
	// Remove the event
	void QuitEvents()
	{
		// Called from both the success and the failure handler, so each purchase attempt
		// subscribes once and unsubscribes once.
		PuttedEvents = false;
		
		GoogleIABManager.purchaseSucceededEvent -= CatchTransactionValue;
		GoogleIABManager.purchaseFailedEvent -= Fail;
	}

	#region Transition
	// Controls the show of this pop up
	void OnShow()
	{
		// The panel is set to zero scale and the background to full transparency before the
		// tweens, so the pop-up grows in over 0.5 s while the background fades to half alpha;
		// BlockSwipe keeps the cup swipe underneath still.
		BPM.gameObject.SetActive(true);
		
		center.transform.localScale = Vector3.zero;
		bg.renderer.material.color = new Color(0f,0f,0f,0f);
		
		iTween.ScaleTo(center.gameObject, iTween.Hash("scale", scale, "time", .5f, "easetype", iTween.EaseType.easeInCubic, "islocal", true));
		iTween.ColorTo(bg.gameObject, iTween.Hash("a",.5f, "time", .5f)); 
		
		SwipeCupControl.BlockSwipe = true; 
	}
	// Controls the hide of this pop up
	void OnHide()
	{
		BPM.gameObject.SetActive(false);
		SwipeCupControl.BlockSwipe = false; 
	}
	// Close request
	void OnClickClose()
	{
		// Ignored while ParentalControl.interactuate is true; otherwise the panel shrinks over
		// 0.25 s and OnHide runs after the same delay, and the IsInvoking check stops repeated
		// taps from queuing more hides.
		if(ParentalControl.interactuate) { return; }
		
		iTween.ScaleTo(center.gameObject, iTween.Hash("scale", Vector3.zero, "time", .25f, "easetype", iTween.EaseType.easeInCubic, "islocal", true));
		iTween.ColorTo(bg.gameObject, iTween.Hash("a", 0, "time", .25f));
		
		if(!IsInvoking("OnHide"))
			Invoke("OnHide", .25f);
	}
	#endregion
	
	#region Buy Events
	//Coins Packs
	
	void OnClickPK01()
	{
		// Each of the six buy handlers ignores the tap while the parental check is active, ensures
		// the billing handlers are subscribed, then starts the check for its own product id.
		if(ParentalControl.interactuate) { return; }

		if(!PuttedEvents)
			PutEvents ();
		
		ParentalControl.Show("com.elrador.cnrace.coinspack1");
	}
	
	void OnClickPK02()
	{
		if(ParentalControl.interactuate) { return; }

		if(!PuttedEvents)
			PutEvents ();
		
		ParentalControl.Show("com.elrador.cnrace.coinspack2");
	}
	
	void OnClickPK03()
	{
		if(ParentalControl.interactuate) { return; }

		if(!PuttedEvents)
			PutEvents ();
		
		ParentalControl.Show("com.elrador.cnrace.coinspack3");
	}
	
	//Diamonds Packs
	
	void OnClickDM01()
	{
		if(ParentalControl.interactuate) { return; }

		if(!PuttedEvents)
			PutEvents ();
		
		ParentalControl.Show("com.elrador.cnrace.diamondspack1");
	}
	
	void OnClickDM02()
	{
		if(ParentalControl.interactuate) { return; }

		if(!PuttedEvents)
			PutEvents ();
		
		ParentalControl.Show("com.elrador.cnrace.diamondspack2");
	}
	
	void OnClickDM03()
	{
		if(ParentalControl.interactuate) { return; }

		if(!PuttedEvents)
			PutEvents ();
		
		ParentalControl.Show("com.elrador.cnrace.diamondspack3");
	}
	
	#endregion
	
	/// <summary>
	/// Sets block on the six currency buy buttons and the close button only; the tab buttons and
	/// the pack buttons are left unchanged.
	/// </summary>
	void SokiFire(bool blocked)
	{
		Coins01.block = blocked;
		Coins02.block = blocked;
		Coins03.block = blocked;
		
		Diamonds01.block = blocked;
		Diamonds02.block = blocked;
		Diamonds03.block = blocked;

		buttonClose.block = blocked;

		
	}
	
	#region Transactions
	
	/// <summary>
	/// Unsubscribes first, so the next purchase registers again, then credits the product through
	/// Money.AddQuantity and redraws the headers.
	/// </summary>
	void CatchTransactionValue(GooglePurchase Transaction)
	{
		QuitEvents ();

		Money.AddQuantity(Transaction.productId);
		
		Money.HeaderMoney(IM.Manager.money);
		Money.HeaderDiamonds(IM.Manager.diamonds);
	}
	
	/// <summary>
	/// Unsubscribes just as the success path does, so a failed attempt leaves no handler attached,
	/// and shows the failure pop-up.
	/// </summary>
	void Fail(string error, int fire = 0)
	{
		QuitEvents ();
		IM.ShowPopUp (PopUpBasic.PredefMessage.BuyFailed);
	}
	
	#endregion
}
