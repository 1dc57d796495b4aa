/*
 * Drives the turbo HUD buttons through a charge cycle. Use spends a charge, blocks the buttons,
 * drains the _Level shader value over the car's turboTime and fires the turbo. Used then refills
 * it over the same time, or marks the state Depleated when no charges remain. Charges are bought
 * with game diamonds through the buy popups. The component stays disabled until GM.Start; after
 * that, LateUpdate shows the anchor on the last-touched side.
 */
using UnityEngine;

public class TurboButton : MonoBehaviour 
{
	States state = States.Normal;
	[SerializeField]
	BasicButton[] button;
	[SerializeField]
	Renderer[] animatedButtons;
	[SerializeField]
	BasicButton[] buttonBuy;
	[SerializeField]
	ShowAndHideAnim[] buypopup;
	[SerializeField]
	TextMesh[] count;
	[SerializeField]
	TextMesh[] priceText;
	[SerializeField]
	[Range(1,30)]
	int price = 1;
	[SerializeField]
	ShowAndHideAnim anchorLeft;
	[SerializeField]
	ShowAndHideAnim anchorRight;
	/// <summary>
	/// Starts at 1, so one Use empties it and shows the buy popup if diamonds cover price.
	/// </summary>
	int charges = 1;
	bool lastSide;
	
	public enum States
	{
		Normal,
		Using,
		Charging,
		Depleated
	}

	void Start()
	{
		anchorLeft.HideImd ();
		anchorRight.HideImd ();
		CompleteCharge();
		foreach(BasicButton b in button)
		{
			b.onClick += Use;
		}
		for(int i=0;i < buypopup.Length;i++)
		{
			buypopup[i].HideImd();
		}
		foreach(BasicButton b in buttonBuy)
		{
			b.onClick += Buy;
		}
		// A secondary coin picked up while depleted may make a purchase affordable, so the popup
		// is offered again.
		GM.mainCar.gotSecondaryCoin += (int quantity, GameObject obj)=>
		{
			if(state == States.Depleated)
			{
				ShowBuy();
			}
		};
		GM.Start += ()=>
		{
			enabled = true;

			lastSide = GM.lastTouchSide;
			if (lastSide) 
			{
				anchorLeft.Show ();
				anchorRight.Hide ();
			} 
			else
			{
				anchorLeft.Hide ();
				anchorRight.Show ();
			}
		};
		GM.EndRace += ()=>
		{
			enabled = false;
			anchorLeft.Hide ();
			anchorRight.Hide ();
		};
		string priceString = price.ToString();
		foreach(TextMesh txt in priceText)
		{
			txt.text = priceString;
		}
		state = States.Normal;
		enabled = false;
	}

	void LateUpdate()
	{
		if(Mouse.GetTouch.currentColl == null && GM.lastTouchSide != lastSide)
		{
			lastSide = GM.lastTouchSide;
			if (lastSide) 
			{
				anchorLeft.Show ();
				anchorRight.Hide ();
			} 
			else
			{
				anchorLeft.Hide ();
				anchorRight.Show ();
			}
		}
	}
	
	void Use () 
	{
		charges --;
		if(charges < 1)
		{
			ShowBuy();
		}
		for(int i=0;i<button.Length;i++)
		{
			button[i].block = true;
		}
		state = States.Using;

		LeanTween.value(gameObject,(float val)=>{
			for(int i=0;i < animatedButtons.Length;i++)
			{
				animatedButtons[i].material.SetFloat("_Level",val);
			}
		},1.0f,0.0f,GM.mainCar.properties.turboTime).setOnComplete(Used);

		GM.mainCar.CreateAndUsepowerUp(0);
	}

	void Used()
	{
		if(charges > 0)
		{
			Charge();
		}
		else
		{
			state = States.Depleated;
		}
	}

	void Charge()
	{
		state = States.Charging;

		LeanTween.value(gameObject,(float val)=>{
			for(int i=0;i < animatedButtons.Length;i++)
			{
				animatedButtons[i].material.SetFloat("_Level",val);
			}
		},0.0f,1.0f,GM.mainCar.properties.turboTime).setOnComplete(CompleteCharge);
	}

	void CompleteCharge()
	{
		state = States.Normal;
		for(int i=0;i<button.Length;i++)
		{
			button[i].block = false;
		}
	}

	void ShowBuy()
	{
		// The popup opens only if diamonds cover price, and Buy checks again before taking them.
		if(Money.GameDiamonds >= price)
		{
			for(int i = 0; i < buypopup.Length;i++)
			{
				buypopup[i].Show();
			}
		}
	}

	void Buy()
	{
		if(Money.GameDiamonds >= price)
		{
			Money.GameDiamonds -= price;
			charges ++;
			// When depleted, a bought charge goes straight into recharging; in any other state it
			// is simply added to charges.
			if(state == States.Depleated)
			{
				Used();
			}
			HideBuy();
		}
	}

	void HideBuy()
	{
		for(int i = 0; i < buypopup.Length;i++)
		{
			buypopup[i].Hide();
		}
	}
}
