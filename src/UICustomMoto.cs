/*
 * One instance serves one part list, Chasis, Escape or Wheels, chosen by MotoPart, and its
 * children are named by item id. UnchaseItems marks free items unlocked, strips price tags from
 * unlocked items, writes prices on locked ones and highlights the part saved in UserInfo. A click
 * on an unlocked item sets the static lockdown flag, waits until the end of the frame, applies the
 * part to the shared Moto, saves and highlights the choice, then clears the flag. A click on a
 * locked item opens the purchase popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UICustomMoto : MonoBehaviour 
{
	public enum Part
	{
		Chasis,
		Escape,
		Wheels
	}
	
	public Part MotoPart;

	public List<UICustomize.ItemGame> Items;
	
	/// <summary>
	/// Static and shared by all three part lists, keyed by id and by child name; if two parts share
	/// an id, the first one added wins.
	/// </summary>
	private static Dictionary<string, UICustomize.ItemGame> myItems = new Dictionary<string, UICustomize.ItemGame>();
	
	/// <summary>
	/// Static, so one click in any part list blocks clicks in all of them until WaitToPutItem
	/// finishes.
	/// </summary>
	private static bool lockdown = false;

	public static Transform Moto;

	private Transform currentItem;

	private Transform son;

	public PurchasePart popUpPurchasePart;

	public Sprite itemSelected;

	public Sprite itemUnselected;

	/// <summary>
	/// Set per instance, while myItems is static, so each list adds its own items once.
	/// </summary>
	private bool fillParts;

	private Transform _item;
	
	public void UnchaseItems ()
	{
		FillPartsDicctionary();
		
		for(int i=0; i<Items.Count;i++)
		{
			// The child must be named exactly the item id; FindChild returns null otherwise.
			son = transform.FindChild(Items[i].id);
			
			if(Items[i].unlocked)
			{
				if(son.FindChild("ItemPrice"))
				{
					Destroy(son.FindChild("ItemPrice").gameObject);
				}
				
				switch(MotoPart)
				{
					case Part.Chasis :
						if(Items[i].id == UserInfo.MotoChasis)
						{
							currentItem = son;
							currentItem.GetComponent<UI2DSprite>().sprite2D = itemSelected;
						} 
					break;
					
					case Part.Escape :
						if(Items[i].id == UserInfo.MotoEscape)
						{
							currentItem = son;
							currentItem.GetComponent<UI2DSprite>().sprite2D = itemSelected;
						} 
					break;
					
					case Part.Wheels :
						if(Items[i].id == UserInfo.MotoWheels)
						{
							currentItem = son;
							currentItem.GetComponent<UI2DSprite>().sprite2D = itemSelected;
						}  
						break;		
				}				
			}
			else
			{
				son.FindChild("ItemPrice").FindChild("txItemPriceValue").GetComponent<UILabel>().text = Items[i].price.ToString();
			}
		}
	}
	
	public void OnCliciItem(Transform item)
	{
		if(lockdown)
			return;
		
		// A press that moved more than 20 is treated as a drag, not a click.
		if(Mouse.GetTouch.distPosMag > 20)
			return;
		
		// _item and im carry the clicked item into the coroutine.
		_item = item;
		
		try
		{
			im = CurrentItem(item);
			
			if(im == null)
				return;
			
			if(Moto == null)
			{
				Moto = GameObject.Find("Moto").transform;
			}
			
			if(im.unlocked)
			{
				// Cleared at the end of WaitToPutItem, or in OnDisable if the list closes during the
				// wait.
				lockdown = true;

				CustomizeVehicle.SetPartsOriginalPos(Moto);
				StartCoroutine(WaitToPutItem());
			}
			else
			{
				popUpPurchasePart.Show(im, this, item);
			}

		}
		catch(System.Exception s)
		{
			Debug.Log("ITEM ERROR " + s.Message);
		}
	}
	
	/// <summary>
	/// Waits until the end of the frame after SetPartsOriginalPos has run, then applies the part,
	/// saves the choice, reports it and releases lockdown.
	/// </summary>
	private IEnumerator WaitToPutItem()
	{
		yield return new WaitForEndOfFrame();
		
		switch(MotoPart)
		{
			case Part.Chasis :
				CustomizeVehicle.Chasis(Moto, im.id, true, false);
				break;
			
			case Part.Escape :
				CustomizeVehicle.Escape(Moto, im.id, true);
				break;
			
			case Part.Wheels :
				CustomizeVehicle.Wheels(Moto, im.id, true);
				break;
		}
		
		SetSelectedItem(_item);
		
		Omniture.SendData("Part:" + MotoPart.ToString() + ":" + im.id);
		
		lockdown = false;
	}

	void OnDisable()
	{
		lockdown = false;
	}
	
	public void SetSelectedItem(Transform t)
	{
		switch(MotoPart)
		{
			case Part.Chasis :
				UserInfo.MotoChasis = t.name;
			break;
			
			case Part.Escape :
				UserInfo.MotoEscape = t.name;
			break;
			
			case Part.Wheels :
				UserInfo.MotoWheels = t.name;
			break;
		}
		
		if(t.FindChild("ItemPrice"))
		{
			Destroy(t.FindChild("ItemPrice").gameObject);
		}
		
		// currentItem is set by UnchaseItems only when an unlocked item's id matches the saved part.
		if(currentItem)
			currentItem.GetComponent<UI2DSprite>().sprite2D = itemUnselected;
		currentItem = t;
		currentItem.GetComponent<UI2DSprite>().sprite2D = itemSelected;
	}
	
	/// <summary>
	/// Looks the item up by child name first. Otherwise it maps the child's sibling index i to
	/// Items[i] and caches that under the name, so child order must match Items order.
	/// </summary>
	private UICustomize.ItemGame CurrentItem(Transform t)
	{
		if(myItems.ContainsKey(t.name))
		{
			return myItems[t.name];
		}
		
		for(int i=0; i<transform.childCount; i++)
		{
			if(t == transform.GetChild(i))
			{
				myItems.Add(t.name, Items[i]);
				
				return Items[i];
			}
		}
		
		return null;
	}
	
	private void FillPartsDicctionary()
	{
		if(fillParts) 
			return;
		
		for(int i=0; i<Items.Count; i++)
		{
			if(Items[i].price <= 0)
			{
				Items[i].unlocked = true;
			}
			
			if(!myItems.ContainsKey(Items[i].id))
			{
				myItems.Add(Items[i].id, Items[i]);
			}
		}
		
		fillParts = true;
		
		return;
	}

	private UICustomize.ItemGame im;
}
