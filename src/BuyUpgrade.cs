/*
 * Runs the upgrade-purchase panel for three vehicle stats: speed, acceleration and turbo. SetUp
 * loads saved levels, fills the level bars and price labels, then hides the panel. Each time the
 * panel is shown, OnEnable copies the chosen stat's price into the panel and subscribes to store
 * purchase events. Update routes taps to the coin-pack, close or buy buttons. A successful buy
 * raises the static level, saves it, fills the next bar and refreshes the price. ExitBuy then
 * fades out and deactivates the panel.
 */
using UnityEngine;

public class BuyUpgrade : MonoBehaviour 
{
	public static BuyUpgrade inst;
	public static readonly float speedAdd = 0.01333f;
	public static readonly float accAdd = 0.25f;
	public static readonly float turboAdd = 0.25f;
	public enum TypeUpgrade{Speed,Acc,Turbo};
	/// <summary>
	/// Static so the stat chosen before the panel is opened is the one OnEnable, CatchAllValues and
	/// CongratulationsAppears all act on.
	/// </summary>
	public static TypeUpgrade Upgrade = TypeUpgrade.Speed;
	public Camera MyCam;
	public Texture2D LevelFillAcc;
	public Texture2D LevelFillSpeed;
	public Texture2D LevelFillTurbo;
	public Texture2D LevelEmpty;
	public Collider CloseButton;
	public Collider BuyItemButton;
	public Collider BuyMinButton;
	public Collider BuyMedButton;
	public Collider BuyMaxButton;
	public TextMesh HeaderMoney;
	public Transform UpgradeSpeed;
	public Transform UpgradeAcc;
	public Transform UpgradeTurbo;
	private TextMesh PresentPrice;
	[HideInInspector]
	public bool CanInteractuate;
	/// <summary>
	/// Set only when the panel closes through the close or buy path, so OnDisable knows whether to
	/// give input back to OptionsController.
	/// </summary>
	private bool closedButton;
	/// <summary>
	/// Indexed by the current level, so the label shows the cost of the next level: level 1 shows
	/// prices[1] = 100. Indexes are clamped to 30, whose price is 0.
	/// </summary>
	private int [] prices = new int[]{50,100,200,300,400,500,600,700,800,900,1000,1100,
		1200,1300,1400,1500,1600,1700,1800,1900,2000,2100,2200,2300,2400,2500,
		2600,2700,2800,2900,0};
	public Transform[] uSpeed = new Transform[30];
	public Transform[] uAcc = new Transform[30];
	public Transform[] uTurbo = new Transform[30];
	
	public static int LevelTurbo;
	public static int LevelAcc;
	public static int LevelSpeed;
	
	public Texture accIcon;
	public Texture velIcon;
	public Texture turboIcon;
	public Renderer icon;
	/// <summary>
	/// Scales only the x axis against the screen's aspect ratio. Landscape 1920x1080 gives 0.5625 /
	/// 0.6667, about 0.84. Portrait 1080x1920 gives 0.75 / 0.5625, about 1.33.
	/// </summary>
	void Awake()
	{
		inst = this;
		Vector3 orig = transform.localScale;
		if(Screen.height < Screen.width) // Agarra las alturas
		{
			float standard = 4f / 6f; // Tamaño de la pantalla - estandard de los z
			float someScale = (float)Screen.height / (float)Screen.width; // Proporcion de la pantalla Reak
			orig.x *= someScale / standard; 
		}
		else
		{
			float standardV = 3f / 4f; // Tamaño de la pantalla - estandard de los z
			float someScaleV = (float)Screen.width / (float)Screen.height; // Proporcion de la pantalla Reak
			orig.x *= standardV / someScaleV;
		}
		transform.localScale = orig;
	}
	
	/// <summary>
	/// Saved levels default to 1, and only speed is clamped to 1..30. Each loop fills bar slots
	/// 0..level-1. Deactivating at the end means OnEnable's setup runs each time the panel is shown
	/// later.
	/// </summary>
	public void SetUp()
	{
		LevelTurbo = GhostPrefs.GetInt("Turbo",1);
		LevelAcc = GhostPrefs.GetInt("Acceleration",1);
		LevelSpeed = Mathf.Clamp(GhostPrefs.GetInt("Speed",1),1,30);
		for(int k=0;k<LevelSpeed;k++)
		{
			uSpeed[k].renderer.material.mainTexture = LevelFillSpeed;
		}
		for(int k=0;k<LevelAcc;k++)
		{
			uAcc[k].renderer.material.mainTexture = LevelFillAcc;
		}
		for(int k=0;k<LevelTurbo;k++)
		{
			uTurbo[k].renderer.material.mainTexture = LevelFillTurbo;
		}
		ReajustatePrices();
		gameObject.SetActive(false);
	}
	
	void OnEnable()
	{
		// Must run first, because CongratulationsAppears later parses the price this copies into
		// the panel's own Price label.
		CatchAllValues();
		OptionsController.canInteractuate = false;
		closedButton = false;
		// The current scale is kept before zeroing it, so the spring tween can grow the panel back
		// to that scale after the 0.5 s delay.
		Vector3 tempScalde = transform.localScale;
		transform.localScale = Vector3.zero;
		iTween.ColorTo(gameObject,iTween.Hash("a",1,"time",.25f,"delay",.5f));
		iTween.Stop(transform.FindChild("BG").gameObject);
		iTween.ColorTo(transform.FindChild("BG").gameObject,iTween.Hash("a",.5f,"time",.25f,"delay",.5f));
		iTween.ScaleTo(gameObject,iTween.Hash("scale",tempScalde,"islocal",true,"easetype",iTween.EaseType.spring,"time",.25f,"delay",.5f));
		CanInteractuate = true;
		switch(Upgrade)
		{
		case TypeUpgrade.Acc: icon.material.mainTexture = accIcon; break;
		case TypeUpgrade.Speed: icon.material.mainTexture = velIcon; break;
		case TypeUpgrade.Turbo: icon.material.mainTexture = turboIcon; break;	
		}
		// Purchase handlers stay attached only while the panel is active and are removed in
		// OnDisable.
		GoogleIABManager.purchaseSucceededEvent += CatchTransactionValue;
		GoogleIABManager.purchaseFailedEvent += Fail;
	}
	
	void OnDisable()
	{
		if(closedButton)
		{
			OptionsController.canInteractuate = true;
		}
		GoogleIABManager.purchaseSucceededEvent -= CatchTransactionValue;
		GoogleIABManager.purchaseFailedEvent -= Fail;
	}
	
	/// <summary>
	/// The error text and the second argument are ignored; any failure shows the same popup.
	/// </summary>
	void Fail(string error,int fire = 0)
	{
		IM.ShowPopUp(PopUpBasic.PredefMessage.BuyFailed);
	}
	
	/// <summary>
	/// Searches only direct children. "Price" takes its text from the Price label of whichever
	/// upgrade row matches Upgrade.
	/// </summary>
	void CatchAllValues()
	{
		foreach(Transform ThisChild in transform)
		{
			if(ThisChild.name == "MyMoney")
			{
				TextMesh ThisMoney = ThisChild.FindChild("Money").GetComponent<TextMesh>();
				ThisMoney.text = Money.GameMoney.ToString();
			}
			else if (ThisChild.name == "Price")
			{
				if(Upgrade == TypeUpgrade.Acc)
				{
					PresentPrice = UpgradeAcc.FindChild("Price").GetComponent<TextMesh>();
				}
				else if(Upgrade == TypeUpgrade.Speed)
				{
					PresentPrice = UpgradeSpeed.FindChild("Price").GetComponent<TextMesh>();
				}
				else if(Upgrade == TypeUpgrade.Turbo)
				{
					PresentPrice = UpgradeTurbo.FindChild("Price").GetComponent<TextMesh>();
				}
				ThisChild.GetComponent<TextMesh>().text = PresentPrice.text;
			}
		}
	}
	
	void Update()
	{
		// While ParentalControl is interacting, taps on this panel are ignored.
		if(ParentalControl.interactuate)
			return;
		// The else-if chain lets one release trigger at most one button, checked in this order.
		if(Input.GetMouseButtonUp(0) && CanInteractuate)
		{
			if(RayImpact(BuyMinButton))
			{
				ParentalControl.Show("com.elrador.cnrace.coinspack1");
			}
			else if(RayImpact(BuyMedButton))
			{
				ParentalControl.Show("com.elrador.cnrace.coinspack2");
			}
			else if(RayImpact(BuyMaxButton))
			{
				ParentalControl.Show("com.elrador.cnrace.coinspack3");
			}
			else if(RayImpact(CloseButton))
			{
				CanInteractuate = false;
				closedButton = true;
				ExitBuy();
				switch(Upgrade)
				{
				// The value sent is the level the next purchase would reach.
				case TypeUpgrade.Acc: GA.API.Design.NewEvent("Torneo:Stats:Aceleracion:Cerrar",LevelAcc+1); break;
				case TypeUpgrade.Speed: GA.API.Design.NewEvent("Torneo:Stats:Velocidad:Cerrar",LevelSpeed+1); break;
				case TypeUpgrade.Turbo: GA.API.Design.NewEvent("Torneo:Stats:Turbo:Cerrar",LevelTurbo+1); break;	
				}
			}
			else if(RayImpact(BuyItemButton))
			{
				CongratulationsAppears();
			}
		}
	}
	
	/// <summary>
	/// Maps the product id to a currency label and amount used only for the analytics event. An
	/// unknown id leaves the label empty and the amount 0. Money.AddQuantity credits the purchase
	/// from the id itself.
	/// </summary>
	void CatchTransactionValue(GooglePurchase Transaction)
	{
		int price = 0;
		string currency = string.Empty;
		switch(Transaction.productId)
		{
		case "com.elrador.cnrace.coinspack1":currency = "Coins";price = 5000;break;
		case "com.elrador.cnrace.coinspack2":currency = "Coins";price = 12000;break;
		case "com.elrador.cnrace.coinspack3":currency = "Coins";price = 25000;break;
		case "com.elrador.cnrace.diamondspack1":currency = "Diamonds";price = 1000;break;
		case "com.elrador.cnrace.diamondspack2":currency = "Diamonds";price = 2000;break;
		case "com.elrador.cnrace.diamondspack3":currency = "Diamonds";price = 3000;break;	
		}
		Money.AddQuantity(Transaction.productId);
		// Stops further taps on the panel after the purchase.
		CanInteractuate = false;
		switch(Upgrade)
		{
		case TypeUpgrade.Acc: GA.API.Design.NewEvent("Torneo:Stats:Aceleracion:Store:"+currency,price); break;
		case TypeUpgrade.Speed: GA.API.Design.NewEvent("Torneo:Stats:Velocidad:Store:"+currency,price); break;
		case TypeUpgrade.Turbo: GA.API.Design.NewEvent("Torneo:Stats:Turbo:Store:"+currency,price); break;	
		}
		Money.HeaderMoney(IM.Manager.money);
		Money.HeaderDiamonds(IM.Manager.diamonds);
		IM.ShowPopUp(PopUpBasic.PredefMessage.BuySuccefull);
	}

	/// <summary>
	/// Reads the price back from the panel's own Price label, which CatchAllValues set. For
	/// example, acceleration at level 3 costing 300 becomes level 4, fills uAcc[3] and shows
	/// prices[4] = 400.
	/// </summary>
	void CongratulationsAppears()
	{
		int CurrentPrice= int.Parse(transform.FindChild("Price").GetComponent<TextMesh>().text);
		if(Money.GameMoney>=CurrentPrice)
		{
			CanInteractuate = false;
			Money.GameMoney -= CurrentPrice;
			Money.HeaderMoney(HeaderMoney);
			IM.ShowPopUp(PopUpBasic.PredefMessage.Congratulations);
			if(Upgrade == TypeUpgrade.Acc)
			{
				LevelAcc += 1;
				GhostPrefs.SetInt("Acceleration",LevelAcc);
				uAcc[LevelAcc-1].renderer.material.mainTexture = LevelFillAcc;
				TextMesh Aux =  UpgradeAcc.FindChild("Price").GetComponent<TextMesh>();
				Aux.text = prices[Mathf.Clamp(LevelAcc,0,prices.Length-1)].ToString();
				GA.API.Design.NewEvent("Torneo:Stats:Aceleracion:Compro",LevelAcc);
			}
			else if(Upgrade == TypeUpgrade.Speed)
			{
				LevelSpeed+=1;
				GhostPrefs.SetInt("Speed",LevelSpeed);
				uSpeed[LevelSpeed-1].renderer.material.mainTexture = LevelFillSpeed;	
				TextMesh Aux =  UpgradeSpeed.FindChild("Price").GetComponent<TextMesh>();
				Aux.text = prices[Mathf.Clamp(LevelSpeed,0,prices.Length-1)].ToString();
				GA.API.Design.NewEvent("Torneo:Stats:Velocidad:Compro",LevelSpeed);
			}
			else if(Upgrade == TypeUpgrade.Turbo)
			{
				LevelTurbo += 1;
				GhostPrefs.SetInt("Turbo",LevelTurbo);
				uTurbo[LevelTurbo-1].renderer.material.mainTexture = LevelFillTurbo;
				TextMesh Aux =  UpgradeTurbo.FindChild("Price").GetComponent<TextMesh>();
				Aux.text = prices[Mathf.Clamp(LevelTurbo,0,prices.Length-1)].ToString();	
				GA.API.Design.NewEvent("Torneo:Stats:Turbo:Compro",LevelTurbo);
			}
			// Marks the close as a normal exit so OnDisable restores OptionsController input. The
			// panel then closes after a 0.25 s pause.
			closedButton = true;
			Invoke("ExitBuy",.25f);
		}
		else
		{
			IM.ShowPopUp(PopUpBasic.PredefMessage.NoMoney);	
		}
	}
	
	/// <summary>
	/// Uses the same index rule as the buy path, so each label shows the price of its stat's next
	/// level.
	/// </summary>
	void ReajustatePrices()
	{
		TextMesh Aux0 =  UpgradeAcc.FindChild("Price").GetComponent<TextMesh>();
		TextMesh Aux1 =  UpgradeSpeed.FindChild("Price").GetComponent<TextMesh>();
		TextMesh Aux2 =  UpgradeTurbo.FindChild("Price").GetComponent<TextMesh>();
		Aux0.text = prices[Mathf.Clamp(LevelAcc,0,prices.Length-1)].ToString();
		Aux1.text = prices[Mathf.Clamp(LevelSpeed,0,prices.Length-1)].ToString();
		Aux2.text = prices[Mathf.Clamp(LevelTurbo,0,prices.Length-1)].ToString();		
	}
	
	/// <summary>
	/// Fades out first and deactivates through Invoke after the same 0.25 s as the fade. The name
	/// string must match Unactivate.
	/// </summary>
	public void ExitBuy()
	{
		iTween.ColorTo(gameObject, iTween.Hash("a",0,"time",0.25f));
		Invoke("Unactivate",.25f);
	}
	
	void Unactivate()
	{	
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Counts as a press only when Mouse reports this collider as hit first and distPosMag is below
	/// 30. Only then does the button punch and play its sound.
	/// </summary>
	bool RayImpact(Collider _Col)
	{// Reflector para los botones
		if(Mouse.hasCollidedFirst(_Col) && Mouse.GetTouch.distPosMag < 30)
		{
			iTween.PunchScale(_Col.gameObject,iTween.Hash("x",.5f,"y",.5f,"islocal",true));
			PlaySound.Play("ButtonGeneric");
			return true;
		}
		return false;
	}
	

}
