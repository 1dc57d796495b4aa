/*
 * Drives a three-page character picker whose child objects are named by character id. Setup
 * registers the serialized Characters once into the shared static CharacterList, records where the
 * three lists start, then walks every child to show prices on locked entries or highlight the
 * current character. A click either switches the selection, swapping sprites between the "_1" and
 * "_2" textures, or opens the purchase popup. The static UnlockCharacter event sends a finished
 * purchase back through the same click path. The left and right buttons slide the three lists
 * between the Left, Center and Right layouts.
 */
using UnityEngine;
using System.Collections.Generic;

public class UICharacters : MonoBehaviour 
{
	/// <summary>
	/// Which of the three lists is centred; read by OnPressLeft and OnPressRight and written only
	/// at the end of ChangeArea.
	/// </summary>
	private Group Groups;

	public List<UICustomize.ItemGame> Characters;

	private UICustomize.ItemGame character;

	[SerializeField]
	private PurchaseCharacter purchaseCharacter;
	
	/// <summary>
	/// Raised with the bought item's transform; Setup subscribes to it and OnDestroy clears every
	/// subscriber by assigning null.
	/// </summary>
	public static System.Action<Transform> UnlockCharacter;

	/// <summary>
	/// These six arrays give IsInPackage its result, 0 to 5 in the order they are declared here.
	/// </summary>
	private string[] AdventureTime = {"Princess","Finn","Marcelline","Jake"};

	private string[] Ben10 = {"Gwen","Rook","Ben","Kevin"};

	private string[] Gumball = {"Darwin","Richard","Penny","Gumball"};

	private string[] RegularShow = {"Mordecai","Muscle","Rigby","Skips"};

	private string[] Clarence = {"Jeff","Clarence","Sumo"};

	private string[] StevenUniverse = {"Garnett","Steven","Amatist","Pearl"};

	private Sprite selected;

	/// <summary>
	/// Static, so it outlives this component and is shared by every instance; it is filled once,
	/// guarded by CharactersRequested.
	/// </summary>
	public static Dictionary<string, UICustomize.ItemGame> CharacterList = new Dictionary<string, UICustomize.ItemGame>();

	private static bool CharactersRequested = false;

	[SerializeField]
	private UIButton btnLeft;
	
	[SerializeField]
	private UIButton btnRight;

	private UIButton currentChar;

	[SerializeField]
	private Transform list1;

	[SerializeField]
	private Transform list2;

	[SerializeField]
	private Transform list3;

	private Transform currentSon;

	private enum Group
	{
		Left,
		Center,
		Right
	}
	
	public void Setup ()
	{
		// Must run before SetCharacters, which indexes CharacterList by child name; a child whose
		// name is not a key throws KeyNotFoundException.
		RequestCharacters ();
		// Captured before any tween moves the lists, because ChangeArea uses these starting
		// positions as its targets.
		centralizedPos = list1.localPosition;
		farFromPos = list2.localPosition;
		muchFarPos = list3.localPosition;
		Unchase ();
		// Each call to Setup adds one more subscription.
		UnlockCharacter += OnUnlockCharacter;
	}

	public void Unchase ()
	{
		SetCharacters (list1);
		SetCharacters (list2);
		SetCharacters (list3);
	}

	private void SetCharacters(Transform list)
	{
		for (int i=0; i<list.childCount; i++)
		{
			currentSon = list.GetChild(i);

			// Locked entries show their price; unlocked ones lose the price tag, and the one
			// matching the saved selection is highlighted.
			if(!CharacterList[currentSon.name].unlocked)
			{
				currentSon.FindChild("ItemPrice").FindChild("txItemPriceValue").GetComponent<UILabel>().text = CharacterList[currentSon.name].price.ToString();
			}
			else
			{
				if(currentSon.FindChild("ItemPrice"))
				{
					Destroy(currentSon.FindChild("ItemPrice").gameObject);
				}

				if(currentSon.name == RaceCharracterSelection.CharracterName)
				{
					currentChar = currentSon.GetComponent<UIButton>();

					// The "_2" texture marks the selected character and "_1" an unselected one, as
					// OnClickCharacter also uses.
					selected = (Sprite) Resources.Load("Textures/CharactersInterface/" + currentSon.name+"_2" , typeof(Sprite));
					
					currentSon.GetComponent<UI2DSprite>().sprite2D = selected;
					currentChar.normalSprite2D = selected;	

					// Slides the list that holds the selected character into view; if no list
					// holds it, currentChar stays unset.
					if(list == list1)
						ChangeArea(Group.Left);
					else if(list == list2)
						ChangeArea(Group.Center);
					else if(list == list3)
						ChangeArea(Group.Right);
				}
			}
		}
	}

	/// <summary>
	/// Returns the index of the first array that contains the name, or -1; for example "Rook" gives
	/// 1.
	/// </summary>
	private int IsInPackage(string charName)
	{
		foreach(string s in AdventureTime)
			if(s.Equals(charName))
				return 0;

		foreach(string s in Ben10)
			if(s.Equals(charName))
				return 1;

		foreach(string s in Gumball)
			if(s.Equals(charName))
				return 2;

		foreach(string s in RegularShow)
			if(s.Equals(charName))
				return 3;

		foreach(string s in Clarence)
			if(s.Equals(charName))
				return 4;

		foreach(string s in StevenUniverse)
			if(s.Equals(charName))
				return 5;

		return -1;
	}
	
	private Vector3 centralizedPos;
	private Vector3 farFromPos;
	private Vector3 muchFarPos;
	
	public void OnPressLeft()
	{
		if(Groups == Group.Right)
			ChangeArea(Group.Center);

		else if(Groups == Group.Center)
			ChangeArea(Group.Left);
		
	}
	
	public void OnPressRight()
	{
		if(Groups == Group.Left)
			ChangeArea(Group.Center);

		else if(Groups == Group.Center)
			ChangeArea(Group.Right);
		
	}

	/// <summary>
	/// Example: if the lists start at x = 0, 800 and 1600, Center moves them to -1200, 0 and 800,
	/// and Right moves them to -2400, -1200 and 0.
	/// </summary>
	private void ChangeArea(Group area)
	{
		switch(area)
		{
			case Group.Left :
				LeanTween.moveLocalX(list1.gameObject, centralizedPos.x, 0.35f);
				LeanTween.moveLocalX(list2.gameObject, farFromPos.x, 0.35f);
				LeanTween.moveLocalX(list3.gameObject, muchFarPos.x, 0.35f);
			break;
			
			case Group.Center :
				LeanTween.moveLocalX(list1.gameObject, -farFromPos.x*1.5f, 0.35f);
				LeanTween.moveLocalX(list2.gameObject, centralizedPos.x, 0.35f);
				LeanTween.moveLocalX(list3.gameObject, farFromPos.x, 0.35f);
			break;
			
			case Group.Right :
				LeanTween.moveLocalX(list1.gameObject, -muchFarPos.x*1.5f, 0.35f);
				LeanTween.moveLocalX(list2.gameObject, -farFromPos.x*1.5f, 0.35f);
				LeanTween.moveLocalX(list3.gameObject, centralizedPos.x, 0.35f);
			break;
		}

		// The arrow that points past the last layout loses its collider, so Left disables the left
		// arrow and Right disables the right one.
		btnLeft.collider2D.enabled = area != Group.Left;
		btnRight.collider2D.enabled = area != Group.Right;
		// Disabling and then re-enabling each button in the same call makes Unity run its
		// OnDisable and OnEnable handlers.
		btnLeft.enabled = false;
		btnRight.enabled = false;
		btnLeft.enabled = true;
		btnRight.enabled = true;

		Groups = area;
	}

	/// <summary>
	/// A name missing from CharacterList throws, and the catch below logs it. currentChar is the
	/// previously highlighted button, set by SetCharacters or by an earlier click.
	/// </summary>
	public void OnClickCharacter (Transform t)
	{
		try
		{
			character = CharacterList[t.name];
			
			if(character == null)
			{
				Debug.Log("NULL CHARACTER!");
				return;
			}
			
			// Clicking the character that is already selected does nothing.
			if(RaceCharracterSelection.CharracterName == t.name)
				return;

			if(character.unlocked)
			{
				// The lookup succeeded under t.name and keys are ids, so character.id equals
				// t.name here.
				RaceCharracterSelection.CharracterName = character.id;
				
				Omniture.SendData("Character:" + character.metric);

				// Un-highlights the previous button before currentChar moves to the clicked one.
				selected = (Sprite) Resources.Load("Textures/CharactersInterface/" + currentChar.name+"_1" , typeof(Sprite));

				currentChar.GetComponent<UI2DSprite>().sprite2D = selected;
				currentChar.normalSprite2D = selected;	
				
				currentChar = t.GetComponent<UIButton>();

				selected = (Sprite) Resources.Load("Textures/CharactersInterface/" + currentChar.name+"_2" , typeof(Sprite));
				
				currentChar.GetComponent<UI2DSprite>().sprite2D = selected;
				currentChar.normalSprite2D = selected;				
				
			}
			else
			{
				// Locked characters open the popup with the item, its transform and the package
				// index from IsInPackage.
				purchaseCharacter.Show(character, t, IsInPackage(character.id));
			}
			
		}
		catch(System.Exception ex)
		{
			Debug.Log("CHARACTER ERROR " + ex.Message);
		}

	}


	/// <summary>
	/// Removes the bought item's price tag, then runs the click path, which selects it if its
	/// unlocked flag is now set.
	/// </summary>
	private void OnUnlockCharacter(Transform item)
	{
		if(item.FindChild("ItemPrice"))
		{
			Destroy(item.FindChild("ItemPrice").gameObject);
		}
		
		OnClickCharacter(item);
	}


	/// <summary>
	/// Runs once per session because of the static flag. Items priced 0 or less are marked
	/// unlocked, which writes through the ItemGame setter. A duplicate id keeps its first entry.
	/// </summary>
	private void RequestCharacters()
	{
		if(CharactersRequested) 
			return;
		
		for(int i=0; i<Characters.Count; i++)
		{
			if(Characters[i].price <= 0)
			{
				Characters[i].unlocked = true;
			}
			
			if(!CharacterList.ContainsKey(Characters[i].id))
			{
				CharacterList.Add(Characters[i].id, Characters[i]);
			}
		}

		CharactersRequested = true;

		return;
	}

	void OnDestroy ()
	{
		UnlockCharacter = null;
	}


}
