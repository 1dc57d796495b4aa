/*
 * Shows a pop-up for buying a locked character with coins, in one of two layouts: a basic one with
 * three currency-pack prices, or a package one that also shows a content pack's icon, sprites and
 * store price. Show fills the chosen layout. OnClickPurchase spends GameMoney and unlocks the
 * character, while the pack buttons pass a product id to UIParentalControl. Purchase results
 * arrive through billing events that are subscribed while the object is active; each success is
 * credited. Hide deactivates the object after the pop-up's animation time, and that clears the
 * stored character and unsubscribes.
 */
using UnityEngine;

public class PurchaseCharacter : MonoBehaviour
{
	[SerializeField] private UIPopUp popUpBasic;
	[SerializeField] private UIPopUp popUpPackages;
	[SerializeField] private UI2DSprite[] packContent;
	[SerializeField] private UI2DSprite basicCharImage;
	[SerializeField] private UI2DSprite packCharImage;
	[SerializeField] private UI2DSprite packImage;
	[SerializeField] private Sprite[] bigPackIcons;
	[SerializeField] private Sprite[] adventureContent;
	[SerializeField] private Sprite[] gumballContent;
	[SerializeField] private Sprite[] benContent;
	[SerializeField] private Sprite[] regularContent;
	[SerializeField] private Sprite[] clarenceContent;
	[SerializeField] private Sprite[] stevenUniverseContent;
	private Sprite[] currentContentPack;
	private Sprite charImage;
	[SerializeField] private UILabel basicCharPrice;
	[SerializeField] private UILabel packCharPrice;
	[SerializeField] private UILabel packContentPrice;
	[SerializeField] private UILabel txPack1;
	[SerializeField] private UILabel txPack2;
	[SerializeField] private UILabel txPack3;
	private UICustomize.ItemGame currentCharacter;
	private Transform currentItem;
	/// <summary>
	/// Product id of the selected content pack, set by GetMyPack; when it is empty, OnClickPack
	/// does nothing.
	/// </summary>
	private string PackageToPurchase = string.Empty;
	/// <summary>
	/// Package index from Show: a negative value selects the basic layout and 0 to 5 select a
	/// content pack; the same test later picks which pop-up to hide.
	/// </summary>
	private int currentPackage = -1;
	
	public void Show (UICustomize.ItemGame character, Transform item, int package)
	{
		currentCharacter = character;
		currentItem = item;
		currentPackage = package;
		// The portrait is loaded by character id with a _3 suffix. If no such sprite exists, Show
		// returns before activating anything, so the pop-up never appears.
		charImage = Resources.Load("Textures/CharactersInterface/"+character.id+"_3", typeof(Sprite)) as Sprite;
		if(!charImage)
			return;
		NGUITools.SetActive(gameObject,true);
		
		if(currentPackage >= 0)
		{
			packCharImage.sprite2D = charImage;
			// Sized to the texture's pixel dimensions, so the portrait is drawn at native size.
			packCharImage.SetDimensions(charImage.texture.width, charImage.texture.height);
			
			packImage.sprite2D = bigPackIcons[currentPackage];
			packCharPrice.text = character.price.ToString();
			// Must run before the price lookup below, because GetMyPack also sets
			// PackageToPurchase, which forms the stored price key.
			currentContentPack = GetMyPack(currentPackage);
			// All slots are hidden first, so slots left from a larger pack shown earlier don't
			// stay visible. One slot is then filled per sprite, so a pack can't hold more sprites
			// than packContent has slots.
			for(int i = 0; i < packContent.Length; i++)
			{
				NGUITools.SetActive(packContent[i].gameObject, false);
			}
			for(int i = 0; i < currentContentPack.Length; i++)
			{
				packContent[i].sprite2D = currentContentPack[i];
				NGUITools.SetActive(packContent[i].gameObject, true);
			}
			// The label is replaced only when a value is stored under the product id plus -Price;
			// otherwise it keeps its previous text.
			if(CryptoPlayerPrefs.HasKey(PackageToPurchase+"-Price")){
				packContentPrice.text = CryptoPlayerPrefs.GetString(PackageToPurchase+"-Price");
			}
			popUpPackages.Show();
		}
		else
		{
			basicCharImage.sprite2D = charImage;
			basicCharImage.SetDimensions(charImage.texture.width, charImage.texture.height);
			basicCharPrice.text = character.price.ToString();
			Store.SetInAppPrice(txPack1, "com.elrador.cnrace.diamondspack1");
			Store.SetInAppPrice(txPack2, "com.elrador.cnrace.diamondspack2");
			Store.SetInAppPrice(txPack3, "com.elrador.cnrace.diamondspack3");
			popUpBasic.Show();
		}
	}
	private Sprite[] GetMyPack(int pck)
	{
		switch(pck){
		case 0: PackageToPurchase = "com.elrador.cnrace.adventuretimepack";
				return adventureContent;
		case 1: PackageToPurchase = "com.elrador.cnrace.ben10pack";
				return benContent;
		case 2: PackageToPurchase = "com.elrador.cnrace.gumballpack";
				return gumballContent;
		case 3: PackageToPurchase = "com.elrador.cnrace.regularshowpack";
				return regularContent;
		case 4: PackageToPurchase = "com.elrador.cnrace.clarencepack";
				return clarenceContent;
		case 5: PackageToPurchase = "com.elrador.cnrace.stevenuniversepack";
				return stevenUniverseContent;
		default: PackageToPurchase = string.Empty;
				return null;
		}
	}
	public void OnClickPurchase()
	{
		// Spends coins only when the balance covers the price; for example, 1200 coins against a
		// price of 1000 leaves 200. Otherwise only the no-money message is shown.
		if(Money.GameMoney >= currentCharacter.price)
		{
			Money.GameMoney -= currentCharacter.price;
			currentCharacter.unlocked = true;
			// The character is added to the shared list only if its id is absent, so a repeated
			// purchase can't add a duplicate key.
			if(!UICharacters.CharacterList.ContainsKey(currentCharacter.id))
			{
				UICharacters.CharacterList.Add(currentCharacter.id, currentCharacter);
			}
			UICharacters.UnlockCharacter(currentItem);
			UIManager.uiManager.ShowEconomy();
			UIMessagePopUp.Show(UIMessagePopUp.PredefMessage.Congratulations);
			if(currentPackage >=0){
				popUpPackages.Hide();
			}
			else{
				popUpBasic.Hide();
			}
			Hide();
		}
		else
		{
			UIMessagePopUp.Show(UIMessagePopUp.PredefMessage.NoMoney);
		}
	}
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(IsInvoking("Hide"))
			{
				CancelInvoke("Hide");
			}
			Hide();
		}
	}
	/// <summary>
	/// Deactivation waits for the basic pop-up's animation time so the hide animation can play. Die
	/// then disables the object, which runs OnDisable.
	/// </summary>
	public void Hide()
	{
		Invoke("Die", popUpBasic.time);
	}
	void Die()
	{
		NGUITools.SetActive(gameObject,false);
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
	public void OnClickPack()
	{
		if(string.IsNullOrEmpty(PackageToPurchase))
			return;
		UIParentalControl.Show(PackageToPurchase);
	}
	void OnEnable()
	{
		GoogleIABManager.purchaseSucceededEvent += SuccesTransaction;
		GoogleIABManager.purchaseFailedEvent += FailTransaction;
	}
	void OnDisable()
	{
		// Clearing these drops the last shown character, and unsubscribing stops a hidden pop-up
		// from reacting to purchases.
		currentItem = null;
		currentCharacter = null;
		GoogleIABManager.purchaseSucceededEvent -= SuccesTransaction;
		GoogleIABManager.purchaseFailedEvent -= FailTransaction;
	}
	void SuccesTransaction(GooglePurchase Transaction)
	{
		UIManager.Loader(false);
		OnTransactionSucces(Transaction.productId);
	}

	void OnTransactionSucces (string id)
	{
		Money.AddQuantity(id);
		UIManager.uiManager.ShowEconomy();
		UIMessagePopUp.Show(UIMessagePopUp.PredefMessage.BuySuccefull);
		// Every successful product is credited, but the pop-up closes only for the pack chosen in
		// Show. A currency purchase leaves it open, so the player can then buy the character with
		// the new balance.
		if(id == PackageToPurchase)
		{
			if(currentPackage >= 0)
			{
				popUpPackages.Hide();
			}
			else
			{
				popUpBasic.Hide();
			}
			Hide();
		}
	}
	/// <summary>
	/// Only clears the loading indicator and shows the failure message; the error text is not
	/// displayed.
	/// </summary>
	void FailTransaction(string error, int fire =0)
	{
		UIManager.Loader(false);
		UIMessagePopUp.Show(UIMessagePopUp.PredefMessage.BuyFailed);
	}
}
