/*
 * Drives a pop-up for buying the selected character with diamonds, or buying diamond and pack
 * products through in-app purchases. Setup must run first: it stores the static instance,
 * stretches the center panel's x scale to the screen aspect and wires the click handler of each
 * button. Each OnEnable refills the money, price and portrait from CharSelect, animates the panel
 * in, picks the character or pack area from the static currentPackage, and subscribes to the
 * purchase success and failure events that OnDisable removes. Purchases go through
 * ParentalControl.Show, and purchasesBg stays visible until blackApear hides it when the gate
 * hides, a purchase fails or a purchase succeeds.
 */
using UnityEngine;

public class BuyCharracter : MonoBehaviour {
	/// <summary>
	/// Which tab is shown: the character purchase area or the suggested pack area, switched by
	/// ChangeArea.
	/// </summary>
	public enum PopupArea {
		Char,
		Pack
	}
	
	//Other's scripts accessing to this one
	public static BuyCharracter inst;
	
	//Pop Ups elements that we are going to control
	public CharracterSelection CharSelect;
	public BasicButton 	CloseButton;
	public BasicButton	BuyItemButton,
						BuyMinButton,
						BuyMedButton,
						BuyMaxButton,
						btnChar,
						btnPack,
						btnBuyPack;
	
	//It can interactuate with the player?
	[HideInInspector]
	public bool CanInteractuate;
	/// <summary>
	/// Set when the pop-up closes through the close button or a finished purchase; OnDisable gives
	/// input back to OptionsController only when it is true.
	/// </summary>
	private bool closedButton;
	
	//For the tutorial, return it to the Base Dialog Module
	[HideInInspector]
	public bool ReturnToModule;
	
	//Private references that we need in Setup()
	public GameObject center,
					bg,
					purchasesBg,
					charArea,
					packArea;

	/// <summary>
	/// Parent of the MyMoney, Price and CharIMG children that CatchAllValues fills; OnEnable raises
	/// it by 0.25 when no pack is offered.
	/// </summary>
	public Transform areaCenter;
	public TextMesh pricePack;
	
	//Scale that we are to use in the pop animation
	private Vector3 scale;

//-------------------------------

	private string PackID = string.Empty;

	/// <summary>
	/// Index of the suggested pack, or -1 for none; values 0 to 3 choose PackID in OnEnable and
	/// which SugeredPacks child stays active.
	/// </summary>
	public static int currentPackage = -1;
	/// <summary>
	/// Compared by IsInPackage against each pack's content list to decide whether a pack purchase
	/// also unlocks the character.
	/// </summary>
	public static string megatron = string.Empty;
	
	/// <summary>
	/// OnEnable reads scale, and the click handlers exist only once this has run, so it has to come
	/// before the pop-up is first shown; each call adds every click handler again.
	/// </summary>
	public void Setup(){
		inst = this;
		scale = center.transform.localScale;
		//------
		if(Screen.height<Screen.width){
			float heightBase = 2f/3;
			float heightCur = (float)Screen.height/((float)Screen.width);
			scale.x *= heightCur/heightBase;
		}
		else{
			// Portrait example: at 1080×1920, heightCur is 0.5625, so scale.x is multiplied by
			// 0.75 / 0.5625 ≈ 1.33.
			float heightBase = 3f/4;
			float heightCur = (float)Screen.width/((float)Screen.height);
			scale.x *= heightBase/heightCur;
		}
		//------
		center.transform.localScale = scale;//Scale adaptation
		
		btnChar.onClick += () => {
			ChangeArea(PopupArea.Char);
		};
		
		btnPack.onClick += () => {
			ChangeArea(PopupArea.Pack);
		};
		
		CloseButton.onClick += () => {
			// Clicks are ignored while the parental gate is open or once the pop-up has stopped
			// accepting input.
			if(ParentalControl.interactuate || !CanInteractuate){
				return;
			}
			closedButton = true;
			CanInteractuate = false;
			ExitBuy();
			GA.API.Design.NewEvent("Torneo:Personajes:"+GhostPrefs.GetString("SelectedChar", "Jake")+":Cerrar");
			//----
			if(GoogleAnalytics.instance!=null){
				GoogleAnalytics.instance.LogScreen("Torneo:Personajes:"+GhostPrefs.GetString("SelectedChar", "Jake")+":AbrioCompra");
			}
		};
		
		BuyItemButton.onClick += () => {
			if(ParentalControl.interactuate || !CanInteractuate){
				return;
			}
			CongratulationsAppears();
		};
		
		BuyMinButton.onClick += () => {
			if(ParentalControl.interactuate || !CanInteractuate){
				return;
			}
			// Subscribing blackApear means the purchasesBg overlay shown next is hidden again when
			// the gate hides.
			ParentalControl.OnHiding += blackApear;
			purchasesBg.SetActive(true);
			ParentalControl.Show("com.elrador.cnrace.diamondspack1");
		};

		BuyMedButton.onClick += () => {
			if(ParentalControl.interactuate || !CanInteractuate){
				return;
			}
			ParentalControl.OnHiding += blackApear;
			purchasesBg.SetActive(true);
			ParentalControl.Show("com.elrador.cnrace.diamondspack2");
		};

		BuyMaxButton.onClick += () => {
			if(ParentalControl.interactuate || !CanInteractuate){
				return;
			}
			ParentalControl.OnHiding += blackApear;
			purchasesBg.SetActive(true);
			ParentalControl.Show("com.elrador.cnrace.diamondspack3");
		};

		btnBuyPack.onClick += () => {
			ParentalControl.OnHiding += blackApear;
			purchasesBg.SetActive(true);
			// PackID is filled in OnEnable from currentPackage; with no index from 0 to 3 it keeps
			// its previous value, initially empty.
			ParentalControl.Show(PackID);
		};

		ChangeArea(PopupArea.Char);
	}
	
	private void blackApear(){
		purchasesBg.SetActive(false);
	}
	
	/// <summary>
	/// Shows one area and hides the other, then tweens both tab buttons over 0.25 s: on the Char
	/// tab btnChar grows to 0.88 × 1.25 = 1.1 and btnPack returns to 1; on the Pack tab btnChar
	/// shrinks to 0.88 and btnPack grows to 1.25.
	/// </summary>
	public void ChangeArea(PopupArea zone){
		if(zone.Equals(PopupArea.Char)){
			charArea.SetActive(true);
			packArea.SetActive(false);
			iTween.ScaleTo(btnChar.gameObject, iTween.Hash("scale", Vector3.one * 0.88f * 1.25f, "time", 0.25f));
			iTween.ScaleTo(btnPack.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.25f));
		}
		else{
			charArea.SetActive(false);
			packArea.SetActive(true);
			iTween.ScaleTo(btnChar.gameObject, iTween.Hash("scale", Vector3.one * 0.88f, "time", 0.25f));
			iTween.ScaleTo(btnPack.gameObject, iTween.Hash("scale", Vector3.one * 1.25f, "time", 0.25f));
		}
	}
	
	
	/// <summary>
	/// Runs on every show: blocks options input, refreshes the displayed values, starts the panel
	/// at zero scale so it pops to the Setup scale with an overshoot ease, and fades the backdrop
	/// from clear to 0.75 alpha.
	/// </summary>
	void OnEnable(){
		OptionsController.canInteractuate = false;
		closedButton = false;
		//------
		CatchAllValues();//Transfers the money and character price to the pop up
		//Preparation for the pop out
		center.transform.localScale = Vector3.zero;
		bg.renderer.material.color = new Color(0,0,0,0);
		iTween.ColorTo(bg, iTween.Hash("a", 0.75f, "time", 0.25f));
		iTween.ScaleTo(center, 
							iTween.Hash(
							"scale", scale,
							"islocal", true,
							"easetype", iTween.EaseType.easeOutBack,
							"time", 0.25f));
		CanInteractuate = true;
		GA.API.Design.NewEvent("Torneo:Personajes:"+GhostPrefs.GetString("SelectedChar", "Jake")+":AbrioCompra");
		//----
		if(GoogleAnalytics.instance!=null){
			GoogleAnalytics.instance.LogScreen("Torneo:Personajes:"+GhostPrefs.GetString("SelectedChar", "Jake")+":AbrioCompra");
		}
		//-------
		btnChar.gameObject.SetActive(currentPackage>-1 ? true : false);
		btnPack.gameObject.SetActive(currentPackage>-1 ? true : false);

		if(currentPackage > -1){
			// Only the child at index currentPackage stays active; for currentPackage 2 with four
			// children, children 0, 1 and 3 are hidden.
			Transform sugeretlist = packArea.transform.FindChild("SugeredPacks");
			for(int i=0; i<sugeretlist.childCount; i++){
				if(i == currentPackage){
					sugeretlist.GetChild(i).gameObject.SetActive(true);
				}
				else{
					sugeretlist.GetChild(i).gameObject.SetActive(false);
				}
			}

			switch(currentPackage){
				case 0:
					PackID = "com.elrador.cnrace.adventuretimepack";
					break;
				case 1:
					PackID = "com.elrador.cnrace.ben10pack";
					break;
				case 2:
					PackID = "com.elrador.cnrace.gumballpack";
					break;
				case 3:
					PackID = "com.elrador.cnrace.regularshowpack";
					break;
			}

			// If no price is stored under the pack key plus "-Price", the price text keeps
			// whatever it showed before.
			if(CryptoPlayerPrefs.HasKey(PackID+"-Price")){
				pricePack.text = CryptoPlayerPrefs.GetString(PackID+"-Price");
			}

			areaCenter.localPosition = Vector3.zero;
			ChangeArea(PopupArea.Pack);
		}
		else{
			areaCenter.localPosition = Vector3.up * 0.25f;
			ChangeArea(PopupArea.Char);
		}

		// Added on every enable and removed in OnDisable, so these handlers only react while the
		// pop-up is shown.
		GoogleIABManager.purchaseSucceededEvent += CatchTransactionValue;
		GoogleIABManager.purchaseFailedEvent += Fail;
	}
	
	void OnDisable(){
		if(closedButton){
			OptionsController.canInteractuate = true;
		}
		GoogleIABManager.purchaseSucceededEvent -= CatchTransactionValue;
		GoogleIABManager.purchaseFailedEvent -= Fail;
	}
	
	//Fail Player's Input or Transaction
	private void Fail(string error, int fire = 0){
		// Hides the purchase overlay first so the failure pop-up is not left behind it; the second
		// parameter is not read.
		blackApear();
		
		IM.ShowPopUp(PopUpBasic.PredefMessage.BuyFailed);
	}

	//Transfer all values into the pop up
	private void CatchAllValues(){
		// Matches direct children of areaCenter by name; children with any other name are left
		// untouched.
		foreach(Transform child in areaCenter){
			if(child.name == "MyMoney"){
				//Money from the player
				child.FindChild("Money").GetComponent<TextMesh>().text = 
					Money.GameMoney.ToString();		
			}
			else if(child.name == "Price"){
				//Price of the character
				child.GetComponent<TextMesh>().text = CharSelect.lastChar.price;
			}
			else if(child.name == "CharIMG"){
				SpriteRenderer miRender = child.GetComponent<SpriteRenderer>();
				
				// Unloads the portrait shown last time before loading the one for
				// CharSelect.lastChar; if no sprite exists at that path, the renderer ends up with
				// no sprite.
				if(miRender.sprite!=null){
					Resources.UnloadAsset(miRender.sprite);
				}
				
				miRender.sprite = 
						Resources.Load("Textures/CharactersInterface/"+CharSelect.lastChar.name+"_3", typeof(Sprite)) as Sprite;
			}
		}
	}

	/// <summary>
	/// Checks the four pack content lists in order and returns true at the first entry equal to
	/// megatron, false if none matches.
	/// </summary>
	private bool IsInPackage(){
		foreach(string it in Money.AdventureTimeContent){
			if(it.Equals(megatron)){
				return true;
			}
		}

		foreach(string it in Money.Ben10Content){
			if(it.Equals(megatron)){
				return true;
			}
		}

		foreach(string it in Money.GumballContent){
			if(it.Equals(megatron)){
				return true;
			}
		}

		foreach(string it in Money.RegularShowContent){
			if(it.Equals(megatron)){
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The six coin and diamond product IDs each set an amount and show the success pop-up; any
	/// other ID counts as a pack, unlocking the character when megatron belongs to a pack and
	/// closing the pop-up after 0.25 s. In every case the ID goes to Money.AddQuantity, the headers
	/// are refreshed and the overlay is hidden.
	/// </summary>
	private void CatchTransactionValue(GooglePurchase Transaction){
		// Coins is the amount reported with the analytics event, such as 2000 for the second
		// diamond product; it stays 0 for pack IDs.
		int Coins = 0;
		string Currency = string.Empty;

		switch(Transaction.productId){
		case "com.elrador.cnrace.coinspack1":
			Currency = "Coins";
			Coins = 5000;
			IM.ShowPopUp(PopUpBasic.PredefMessage.BuySuccefull);
			break;
		case "com.elrador.cnrace.coinspack2":
			Currency = "Coins";
			Coins = 12000;
			IM.ShowPopUp(PopUpBasic.PredefMessage.BuySuccefull);
			break;
		case "com.elrador.cnrace.coinspack3":
			Currency = "Coins";
			Coins = 25000;
			IM.ShowPopUp(PopUpBasic.PredefMessage.BuySuccefull);
			break;
		case "com.elrador.cnrace.diamondspack1":
			Currency = "Diamonds";
			Coins = 1000;
			IM.ShowPopUp(PopUpBasic.PredefMessage.BuySuccefull);
			break;
		case "com.elrador.cnrace.diamondspack2":
			Currency = "Diamonds";
			Coins = 2000;
			IM.ShowPopUp(PopUpBasic.PredefMessage.BuySuccefull);
			break;
		case "com.elrador.cnrace.diamondspack3":
			Currency = "Diamonds";
			Coins = 3000;
			IM.ShowPopUp(PopUpBasic.PredefMessage.BuySuccefull);
			break;
		default:
			if(IsInPackage()){
				CharSelect.UnlockCharacterSeed();
			}
			closedButton = true;
			Invoke("ExitBuy", 0.25f);
			break;
		}

		CanInteractuate = false;

		Money.AddQuantity(Transaction.productId);
		
		GA.API.Design.NewEvent("Torneo:Personajes:"+GhostPrefs.GetString("SelectedChar", "Jake")+":Store", Coins);
		GoogleAnalytics.instance.LogScreen("Torneo:Personajes:"+GhostPrefs.GetString("SelectedChar", "Jake")+":AbrioCompra");
		Money.HeaderMoney(IM.Manager.money);
		Money.HeaderDiamonds(IM.Manager.diamonds);
		
		blackApear();
	}

	private void CongratulationsAppears(){
		// The Price text must hold a plain integer for int.Parse. With 150 diamonds and a price of
		// 100, 100 is taken, leaving 50; with only 80, just the no-diamonds pop-up shows and input
		// stays enabled.
		int qkbalnce = int.Parse(
			areaCenter.FindChild("Price").GetComponent<TextMesh>().text);

		if(Money.GameDiamonds >= qkbalnce){
			CanInteractuate = false;
			Money.GameDiamonds -= qkbalnce;
			Money.HeaderDiamonds(IM.Manager.diamonds);
			
			IM.ShowPopUp(PopUpBasic.PredefMessage.Congratulations);
			
			// The count starts from 9 when nothing is stored, and the collect-all achievement is
			// reported only when the stored value is exactly 96.
			int Collected = GhostPrefs.GetInt("Collected", 9);
			Collected++;
			GhostPrefs.SetInt("Collected", Collected);
			if(GhostPrefs.GetInt("Collected", 9) == 96){
				GooglePlayAchievements.ReportAchievement("ACHIEVEMENT_ID_COLLECT_ALL", 100.0f);
			}

			CharSelect.UnlockCharacterSeed();

			// Marks the close so OnDisable returns options input, and delays the exit by 0.25 s
			// after the congratulations pop-up.
			closedButton = true;
			Invoke("ExitBuy", 0.25f);

			GA.API.Design.NewEvent("Torneo:Personajes:"+GhostPrefs.GetString("SelectedChar", "Jake")+":Compro");
			//----
			if(GoogleAnalytics.instance!=null){
				GoogleAnalytics.instance.LogScreen("Torneo:Personajes:"+GhostPrefs.GetString("SelectedChar", "Jake")+":AbrioCompra");
			}
		}
		else{
			IM.ShowPopUp(PopUpBasic.PredefMessage.NoDiamonds);
		}
	}
	
	/// <summary>
	/// Shrinks the panel to zero and fades the backdrop over 0.25 s, then deactivates the object
	/// after the same delay, so OnDisable runs once the animation has finished.
	/// </summary>
	public void ExitBuy(){
		iTween.ScaleTo(center, 
							iTween.Hash(
							"scale", Vector3.zero,
							"islocal", true,
							"time", 0.25f));
		iTween.ColorTo(bg, iTween.Hash("a", 0, "time", 0.25f));
		Invoke("Unactivate", 0.25f);
	}
	
	/// <summary>
	/// Called by name through Invoke from ExitBuy, so renaming it breaks the close.
	/// </summary>
	private void Unactivate(){
		gameObject.SetActive(false);
	}
}
