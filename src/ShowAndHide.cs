/*
 * Animates an object with LeanTween between its original pose and a hidden pose that is offset by
 * dest, scaled by scaleAmount and faded to alphaTo. Whichever of Show, Hide or HideImd runs first
 * records the original position and scale, once only. HideImd also snaps straight to the hidden
 * pose. The visible flag, which starts false, makes a repeated Show or Hide do nothing, and a Hide
 * before any Show does nothing either.
 */
using UnityEngine;

public class ShowAndHide : MonoBehaviour
{
	UI2DSprite mySprite;
	Color c;
	public bool move = true;
	public bool moveY;
	public float time = 1f;
	public LeanTweenType ease;
	public float delay;
	
	public float hideTime = 1f;
	public LeanTweenType hideEase;
	public float hideDelay;
	public Vector3 dest = Vector3.zero;

	public bool scale;
	[Range(0,2)]
	public float scaleAmount = 1;
	public LeanTweenType scaleEase = LeanTweenType.easeSpring;
	
	public bool alpha;
	[Range(0,1)]
	public float alphaTo = 0;
	[Range(0,1)]
	public float alphaFrom = 1;
	
	public bool punchAtEnd;
	public Vector3 punchAmount = new Vector3(0.5f, 0.5f, 0);
	[Range(0,1)]
	public float punchTime = 0.5f;
	
	public bool Immediatly;

	[HideInInspector]
	public Vector3 oPos;
	[HideInInspector]
	public Vector3 oScale;
	bool setup;
	bool visible;
	
	void Start()
	{
		if(Immediatly)
		{
			HideImd();
		}
	}
	
	public void Show()
	{
		if(visible)
			return;
		if(!setup)
		{
			// The pose is captured only once, so later calls return to the original position
			// rather than to wherever a tween left the object.
			oPos = transform.position;
			oScale = transform.localScale;
			setup = true;
		}
		if(move)
		{
			if(moveY)
			{
				LeanTween.moveY(this.gameObject, oPos.y, time).setDelay(delay).setEase(ease).setOnComplete(()=>{
					if(punchAtEnd)
					{
						LeanTween.scale(this.gameObject, punchAmount,punchTime).setEase(LeanTweenType.punch);
					}
				});
			}
			else
			{
				LeanTween.move(this.gameObject, oPos, time).setDelay(delay).setEase(ease).setOnComplete(()=>{
					if(punchAtEnd)
					{
						LeanTween.scale(this.gameObject, punchAmount,punchTime).setEase(LeanTweenType.punch);
					}
				});
			}
		}
		if(scale)
		{
			LeanTween.scale(this.gameObject, oScale, time).setEase(scaleEase).setDelay(delay).setOnComplete(()=>{
				// The punch runs from the scale tween only when there is no move tween, so it
				// plays once even when both are enabled.
				if(punchAtEnd && !move)
				{
					LeanTween.scale(this.gameObject, punchAmount,punchTime).setEase(LeanTweenType.punch);
				}					
			});
		}
		if(alpha)
		{
			LeanTween.value(this.gameObject, AlphaValue, alphaTo, alphaFrom, time).setDelay(delay).setEase(ease);
		}
		visible = true;
	}
	
	public void Hide()
	{
		if(!visible)
			return;
		if(!setup)
		{
			oPos = transform.position;
			oScale = transform.localScale;
			setup = true;
		}
		// Running show tweens are stopped so they don't fight the hide tweens.
		if(LeanTween.isTweening(this.gameObject))
		LeanTween.cancel(this.gameObject);
		if(move)
		{
			if(moveY)
			{
				// The hidden position is the original plus dest; for example, an original y of 2
				// with a dest y of -5 moves the object to y -3.
				LeanTween.moveY(this.gameObject, (dest.y+oPos.y), hideTime).setDelay(hideDelay).setEase(hideEase);
			}
			else
			{
				LeanTween.move(this.gameObject, dest+oPos, hideTime).setDelay(hideDelay).setEase(hideEase);
			}
		}
		if(scale)
		{
			LeanTween.scale(this.gameObject, oScale*scaleAmount, hideTime).setDelay(hideDelay);
		}
		if(alpha)
		{
			LeanTween.value(this.gameObject, AlphaValue, alphaFrom, alphaTo, hideTime).setDelay(hideDelay).setEase(hideEase);
		}
		visible = false;
	}
	
	/// <summary>
	/// Only affects the sprite that HideImd found with alpha enabled, using the color captured
	/// there; for any other object the fade changes nothing visible.
	/// </summary>
	void AlphaValue(float a)
	{
		c.a = a;
		if(mySprite!=null)
		{
			mySprite.color = c;
		}
	}
	
	public void HideImd()
	{
		if(!setup)
		{
			oPos = transform.position;
			oScale = transform.localScale;
			if(alpha)
			{
				mySprite = GetComponent<UI2DSprite>();
				if(mySprite!=null)
				{
					c = mySprite.color;
					c.a = 0;
					mySprite.color = c;
				}
			}
			if(scale)
			{
				// Scale and offset are applied after oPos and oScale are captured, so Show can
				// tween back to the originals.
				transform.localScale *= scaleAmount;
			}
			if(move)
			{
				transform.position += dest;
			}
			setup = true;
		}
	}
}
