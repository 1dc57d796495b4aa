/*
 * Shows a pop-up for buying the currently presented vehicle part with in-game coins, plus three
 * coin products through in-app purchases. Awake stores the static instance and adapts the x scale
 * to the screen aspect; each OnEnable copies the money, price and image of CustomPart.PresentItem
 * into the pop-up, animates it in, logs an open event for the part type and subscribes to the
 * purchase events. Update reads mouse releases and tests the button colliders through RayImpact. A
 * coin purchase stores ownership, updates collection achievements and after a second calls
 * BuyAction, which applies the part to the vehicle according to the camera phase.
 */
using UnityEngine;

public class BuyElement : MonoBehaviour {
	public enum BuyPart{
		None,
		CHS,
		ESC,
		WHL
	}
	
	//Other's scripts accessing to this one
	public static BuyElement inst;
	[HideInInspector]
	public BuyPart ThisPart;
	
	//Useed for rayCasting with the created collider
	public Camera MyCam;
	
	//Pop Ups elements that we are going to control
	public Collider CloseButton;
	public Collider BuyItemButton,
			BuyMinButton,
			BuyMedButton,
			BuyMaxButton;
	
	//It can interactuate with the player?
	[HideInInspector]
	public bool CanInteractuate;
	/// <summary>
	/// Set when the pop-up closes through the close button or a coin purchase; OnDisable gives
	/// input back to OptionsController only when it is true.
	/// </summary>
	private bool closedButton;
	
	//For the tutorial, return it to the Base Dialog Module
	[HideInInspector]
	public bool ReturnToModule;

	/// <summary>
	/// Third underscore-separated field of PresentItem's name, set in CatchAllValues and placed in
	/// every analytics event name.
	/// </summary>
	private string partName;

	/// <summary>
	/// Uses the same aspect adaptation as the character pop-up: at 1280×800, heightCur is 0.625, so
	/// scale.x is multiplied by 0.625 / 0.667 ≈ 0.94.
	/// </summary>
	void Awake(){
		inst = this;
		//------Modifico la escala al hacer el Pop Up en nuevos dispositivos
		Vector3 scale = transform.localScale;
		if(Screen.height<Screen.width){
			float heightBase = 2f/3;
			float heightCur = (float)Screen.height/((float)Screen.width);
			scale.x *= heightCur/heightBase;
		}
		else{
			float heightBase = 3f/4;
			float heightCur = (float)Screen.width/((float)Screen.height);
			scale.x *= heightBase/heightCur;
		}
		//------
		transform.localScale = scale;//Scale adaptation
	}

	void OnEnable(){
		// Runs first so partName is filled before the open events below are logged.
		CatchAllValues();
		OptionsController.canInteractuate = false;
		closedButton = false;
		//------
		Vector3 prevScale = transform.localScale;//Preparation for the pop out
		transform.localScale = Vector3.zero;
		iTween.ColorTo(gameObject, iTween.Hash(
										"a", 1, 
										"time", 0.25f));
		// Stops any tween still running on BG, so an earlier fade cannot fight the new fade to 0.5
		// alpha.
		iTween.Stop(transform.FindChild("BG").gameObject);
		iTween.ColorTo(transform.FindChild("BG").gameObject, iTween.Hash(
											"a", 0.5f, 
											"time", 0.25f));
		iTween.ScaleTo(gameObject, 
							iTween.Hash(
							"scale", prevScale,
							"islocal", true,
							"easetype", iTween.EaseType.easeOutBack,
							"time", 0.25f));
		CanInteractuate = true;

		// Logs under one category per part type; any other type logs nothing.
		switch(CustomPart.PartType){
			case CustomPart.TypeOf.Chasis:
				GA.API.Design.NewEvent("Torneo:Customizar:Chasis:"+partName+":AbrioCompra");
				//--
				if(GoogleAnalytics.instance!=null){
					GoogleAnalytics.instance.LogScreen("Torneo:Customizar:Chasis:"+partName+":AbrioCompra");
				}
				break;
			case CustomPart.TypeOf.Escape:
				GA.API.Design.NewEvent("Torneo:Customizar:Mofles:"+partName+":AbrioCompra");
				//--
				if(GoogleAnalytics.instance!=null){
					GoogleAnalytics.instance.LogScreen("Torneo:Customizar:Mofles:"+partName+":AbrioCompra");
				}
				break;
			case CustomPart.TypeOf.Wheels:
				GA.API.Design.NewEvent("Torneo:Customizar:Ruedas:"+partName+":AbrioCompra");
				//--
				if(GoogleAnalytics.instance!=null){
					GoogleAnalytics.instance.LogScreen("Torneo:Customizar:Ruedas:"+partName+":AbrioCompra");
				}
				break;
		}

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
		// Only shows the failure pop-up; the second parameter is not read.
		IM.ShowPopUp(PopUpBasic.PredefMessage.BuyFailed);
	}

	//Transfer all values into the pop up
	private void CatchAllValues(){
		// Matches direct children by name; children with any other name are left untouched.
		foreach(Transform child in transform){
			if(child.name == "MyMoney"){
				//Money from the player
				child.FindChild("Money").GetComponent<TextMesh>().text = 
					Money.GameMoney.ToString();		
			}
			else if(child.name == "Price"){
				//Price of the exclusive item
				child.GetComponent<TextMesh>().text = CustomPart.PresentItem.FindChild("PriceBoxItems").FindChild("PriceTextChar")
					.GetComponent<TextMesh>().text;
			}
			else if(child.name == "ItemIMG"){
				// PresentItem's name needs at least three underscore-separated fields: for a_X_Y,
				// the texture loads from Items/X and partName becomes Y.
				string[] splitter = CustomPart.PresentItem.name.Split('_');
				
				child.renderer.material.mainTexture =
					Resources.Load("Items/"+splitter[1], typeof(Texture2D)) as Texture2D;

				// Copies the item's shader so the preview uses the same shader as the item it
				// shows.
				child.renderer.material.shader = CustomPart.PresentItem.renderer.material.shader;

				Texture currentTex = child.renderer.material.mainTexture;

				// Keeps the width and derives the height from the texture's aspect: a 256×128
				// texture at width 2 gets height 1.
				child.localScale = new Vector3(
					child.localScale.x, ((float)currentTex.height/(float)currentTex.width)*child.localScale.x, 1);
			}
		}

		partName = CustomPart.PresentItem.name.Split('_')[2];
	}

	void Update(){
		// No input is handled while the parental gate is open.
		if(ParentalControl.interactuate){
			return;
		}
		// On a mouse release the coin products and the close button are tested as one exclusive
		// chain, then the buy button is tested separately.
		if(Input.GetMouseButtonUp(0) && CanInteractuate){
			if(RayImpact(BuyMinButton)){
				ParentalControl.Show("com.elrador.cnrace.coinspack1");
			}
			else if(RayImpact(BuyMedButton)){
				ParentalControl.Show("com.elrador.cnrace.coinspack2");
			}
			else if(RayImpact(BuyMaxButton)){
				ParentalControl.Show("com.elrador.cnrace.coinspack3");
			}
			else if(RayImpact(CloseButton)){
				// Closing fades the pop-up, deactivates it after 0.25 s, and passes null to any
				// IM.BuyIten listener to signal that nothing was bought.
				CanInteractuate = false;
				closedButton = true;
				iTween.ColorTo(gameObject, iTween.Hash(
											"a", 0, 
											"time", 0.25f));
				Invoke("Unactivate", 0.25f);
	
				if(IM.BuyIten!=null){
					IM.BuyIten(null);
				}
				
				switch(CustomPart.PartType){
					case CustomPart.TypeOf.Chasis:
						GA.API.Design.NewEvent("Torneo:Customizar:Chasis:"+partName+":Cerrar");
						//--
						if(GoogleAnalytics.instance!=null){
							GoogleAnalytics.instance.LogScreen("Torneo:Customizar:Chasis:"+partName+":Cerrar");
						}
						break;
					case CustomPart.TypeOf.Escape:
						GA.API.Design.NewEvent("Torneo:Customizar:Mofles:"+partName+":Cerrar");
						//--
						if(GoogleAnalytics.instance!=null){
							GoogleAnalytics.instance.LogScreen("Torneo:Customizar:Mofles:"+partName+":Cerrar");
						}
						break;
					case CustomPart.TypeOf.Wheels:
						GA.API.Design.NewEvent("Torneo:Customizar:Ruedas:"+partName+":Cerrar");
						//--
						if(GoogleAnalytics.instance!=null){
							GoogleAnalytics.instance.LogScreen("Torneo:Customizar:Ruedas:"+partName+":Cerrar");
						}
						break;
				}
			}
			
			if(RayImpact(BuyItemButton)){
				CongratulationsAppears();
			}
		}
	}
	
	
	void CongratulationsAppears(){
		// The price comes from PresentItem's PriceTextChar text and must parse as an integer. With
		// 5000 coins and a price of 3000, 2000 remain and the purchase goes on; with less, the
		// no-money pop-up shows and BuyIten receives null.
		int qkbalnce = int.Parse( CustomPart.PresentItem.FindChild("PriceBoxItems").FindChild("PriceTextChar").
				              GetComponent<TextMesh>().text );
		if(Money.GameMoney >= qkbalnce){
			CanInteractuate = false;
			Money.GameMoney -= qkbalnce;
			Money.HeaderMoney(IM.Manager.money);
			
			IM.ShowPopUp(PopUpBasic.PredefMessage.Congratulations);
			
			string[] splitter = CustomPart.PresentItem.name.Split('_');
			// Stores ownership under the second field of the item's name, which is also the ID
			// sent to BuyIten.
			GhostPrefs.SetInt(splitter[1], 1);
			int Collected = GhostPrefs.GetInt("Collected", 9);
			Collected++;
			GhostPrefs.SetInt("Collected", Collected);

			// The all-parts achievement is reported once none of the three stored part keys equals
			// its listed ID.
			if(GhostPrefs.GetString("MyWheels", null) != "WHL-001" && 
			   GhostPrefs.GetString("MyChasis", null) != "CHS-001" && 
			   GhostPrefs.GetString("MyEscape", null) != "ESC-001")
			{
				GooglePlayAchievements.ReportAchievement("ACHIEVEMENT_ID_ALL_CUSTOM_PARTS", 100.0f);
			}

			// Reported only when the stored count, which starts from 9 when unset, is exactly 96.
			if(GhostPrefs.GetInt("Collected", 9) == 96){
				GooglePlayAchievements.ReportAchievement("ACHIEVEMENT_ID_COLLECT_ALL", 100.0f);
			}
			
			// Re-enables the item's collider and hides its price box.
			CustomPart.PresentItem.collider.enabled = true;
			CustomPart.PresentItem.FindChild("PriceBoxItems").gameObject.SetActive(false);
			
			closedButton = true;
			// BuyAction runs one second later, so the congratulations pop-up is seen before the
			// part is applied.
			Invoke("BuyAction", 1f);

			if(IM.BuyIten!=null){
				IM.BuyIten(splitter[1]);
			}

			switch(CustomPart.PartType){
				case CustomPart.TypeOf.Chasis:
					GA.API.Design.NewEvent("Torneo:Customizar:Chasis:"+partName+":Compro");
					//--
					if(GoogleAnalytics.instance!=null){
						GoogleAnalytics.instance.LogScreen("Torneo:Customizar:Chasis:"+partName+":Compro");
					}
					break;
				case CustomPart.TypeOf.Escape:
					GA.API.Design.NewEvent("Torneo:Customizar:Mofles:"+partName+":Compro");
					//--
					if(GoogleAnalytics.instance!=null){
						GoogleAnalytics.instance.LogScreen("Torneo:Customizar:Mofles:"+partName+":Compro");
					}
					break;
				case CustomPart.TypeOf.Wheels:
					GA.API.Design.NewEvent("Torneo:Customizar:Ruedas:"+partName+":Compro");
					//--
					if(GoogleAnalytics.instance!=null){
						GoogleAnalytics.instance.LogScreen("Torneo:Customizar:Ruedas:"+partName+":Compro");
					}
					break;
			}
		}
		else
		{
			IM.ShowPopUp(PopUpBasic.PredefMessage.NoMoney);
			
			if(IM.BuyIten!=null){
				IM.BuyIten(null);
			}
		}
	}

	/// <summary>
	/// For the six coin and diamond product IDs, sets the amount and currency reported to
	/// analytics; any other ID reports 0 with an empty currency. Every ID is still passed to
	/// Money.AddQuantity, the headers are refreshed and the success pop-up shows.
	/// </summary>
	private void CatchTransactionValue(GooglePurchase Transaction){
		int Coins = 0;
		string Currency = string.Empty;

		switch(Transaction.productId){
			case "com.elrador.cnrace.coinspack1":
				Currency = "Coins";
				Coins = 5000;
				break;
			case "com.elrador.cnrace.coinspack2":
				Currency = "Coins";
				Coins = 12000;
				break;
			case "com.elrador.cnrace.coinspack3":
				Currency = "Coins";
				Coins = 25000;
				break;
			case "com.elrador.cnrace.diamondspack1":
				Currency = "Diamonds";
				Coins = 1000;
				break;
			case "com.elrador.cnrace.diamondspack2":
				Currency = "Diamonds";
				Coins = 2000;
				break;
			case "com.elrador.cnrace.diamondspack3":
				Currency = "Diamonds";
				Coins = 3000;
				break;
		}

		CanInteractuate = false;

		Money.AddQuantity(Transaction.productId);

		switch(CustomPart.PartType){
			case CustomPart.TypeOf.Chasis:
				GA.API.Design.NewEvent("Torneo:Customizar:Chasis:"+partName+":Store", Coins);
				GoogleAnalytics.instance.LogScreen("Torneo:Customizar:Chasis:"+partName+":Store:"+Currency);
				break;
			case CustomPart.TypeOf.Escape:
				GA.API.Design.NewEvent("Torneo:Customizar:Mofles:"+partName+":Store", Coins);
				GoogleAnalytics.instance.LogScreen("Torneo:Customizar:Mofles:"+partName+":Store:"+Currency);
				break;
			case CustomPart.TypeOf.Wheels:
				GA.API.Design.NewEvent("Torneo:Customizar:Ruedas:"+partName+":Store", Coins);
				GoogleAnalytics.instance.LogScreen("Torneo:Customizar:Ruedas:"+partName+":Store:"+Currency);
				break;
		}
		Money.HeaderMoney(IM.Manager.money);
		Money.HeaderDiamonds(IM.Manager.diamonds);
		IM.ShowPopUp(PopUpBasic.PredefMessage.BuySuccefull);
	}

	/// <summary>
	/// Branches on CameraBehaviour.State: in the BuyChasis, BuyWheels or BuyEscape phase it applies
	/// CustomPart.CustomizedPart to the vehicle's first child, fades out the price box and the
	/// pop-up and stops input. In any other phase it fades out the price box, fades the item in and
	/// deactivates the pop-up after 0.25 s; only this last branch deactivates it.
	/// </summary>
	public void BuyAction(){
		if(CameraBehaviour.State == CameraBehaviour.Phase.BuyChasis){
			CustomizeVehicle.Chasis(CameraBehaviour.Vehicle.GetChild(0), CustomPart.CustomizedPart, true, false);
			
			GameObject PriceBox = CustomPart.PresentItem.FindChild("PriceBoxItems").gameObject;
			PriceBox.collider.enabled = false;
			iTween.ColorTo(PriceBox, iTween.Hash(
											"a",0, 
											"time",0.25f));
			PriceBox.collider.enabled = false;
			CanInteractuate = false;
			
			iTween.ColorTo(gameObject, iTween.Hash(
											"a", 0, 
											"time", 0.25f));
		}
		else if(CameraBehaviour.State == CameraBehaviour.Phase.BuyWheels){
			CustomizeVehicle.Wheels(CameraBehaviour.Vehicle.GetChild(0), CustomPart.CustomizedPart, true);
			
			GameObject PriceBox = CustomPart.PresentItem.FindChild("PriceBoxItems").gameObject;
			PriceBox.collider.enabled = false;
			iTween.ColorTo(PriceBox, iTween.Hash(
											"a",0, 
											"time",0.25f));
			PriceBox.collider.enabled = false;
			CanInteractuate = false;
			
			iTween.ColorTo(gameObject, iTween.Hash(
											"a", 0, 
											"time", 0.25f));
		}
		else if(CameraBehaviour.State == CameraBehaviour.Phase.BuyEscape){
			CustomizeVehicle.Escape(CameraBehaviour.Vehicle.GetChild(0), CustomPart.CustomizedPart, true);
			
			GameObject PriceBox = CustomPart.PresentItem.FindChild("PriceBoxItems").gameObject;
			PriceBox.collider.enabled = false;
			iTween.ColorTo(PriceBox, iTween.Hash(
											"a",0, 
											"time",0.25f));
			PriceBox.collider.enabled = false;
			CanInteractuate = false;
			
			iTween.ColorTo(gameObject, iTween.Hash(
											"a", 0, 
											"time", 0.25f));
		}
		else{
			GameObject PriceBox = CustomPart.PresentItem.FindChild("PriceBoxItems").gameObject;
			
			PriceBox.collider.enabled = false;
			iTween.ColorTo(PriceBox, iTween.Hash(
											"a",0, 
											"time",0.25f));
			PriceBox.collider.enabled = false;
			iTween.ColorTo(CustomPart.PresentItem.gameObject, iTween.Hash(
											"a", 1, 
											"time", 0.25f));
			CanInteractuate = false;
			
			iTween.ColorTo(gameObject, iTween.Hash(
												"a", 0, 
												"time", 0.25f));

			Invoke("Unactivate", 0.25f);
		}
	}
	
	/// <summary>
	/// Called by name through Invoke from Update and BuyAction, so renaming it breaks both.
	/// </summary>
	void Unactivate(){
		gameObject.SetActive(false);
	}
	
	//Player's Ray Input
	bool RayImpact(Collider _Col){
		// Returns true when Mouse reports this collider as hit first and GetTouch.distPosMag is
		// below 30; on a hit it punches the button's scale and plays the generic button sound.
		if(Mouse.hasCollidedFirst((_Col)) && Mouse.GetTouch.distPosMag < 30){
			iTween.PunchScale(_Col.gameObject, iTween.Hash("x", 0.5f, "y", 0.5f, "islocal", true));
			PlaySound.Play("ButtonGeneric");
			return true;
		}
		return false;
	}
}
