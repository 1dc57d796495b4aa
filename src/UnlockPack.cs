/*
 * Overlay kept across scenes that shows what a pack holds; the player opens it by dragging right
 * across a collider. Setup keeps the first instance and fits it to the screen aspect; later
 * instances destroy themselves. Show picks textures for the pack, sizes each renderer from its
 * texture's pixel size divided by 100, animates in and blocks SwipeCupControl. A long enough drag
 * calls ShowContent. A tween on ScapeGoat acts as a timer that calls Hide and then Die, which
 * unblocks swiping and deactivates the overlay.
 */
using UnityEngine;

public class UnlockPack : MonoBehaviour 
{
	/// <summary>
	/// Content slots. Full packs fill every slot by index, so their content arrays need at least as
	/// many entries; single variants use slot 3, and Mistery uses slots 2 and 4.
	/// </summary>
	public Renderer[] renderPacks;
	public Renderer iconPack;
	
	/// <summary>
	/// Entries 0-4 are the icons for Adventure, Ben10, Gumball, Regular and Mistery; entries 5-9
	/// are their single variants in the same order.
	/// </summary>
	public Texture[] packTextures;
	public Texture[] GumballPackContent;
	public Texture[] Ben10PackContent;
	public Texture[] AdventurePackContent;
	public Texture[] RegularPackContent;
	public Texture[] MisteryContent;
	
	
	
	public Transform shine;
	public Transform content;
	
	/// <summary>
	/// ScapeGoat is only a tween target whose oncomplete times Hide and Die.
	/// </summary>
	public GameObject BG; public GameObject arrow; public GameObject ScapeGoat;
	public GameObject MoneyCant; public GameObject DiamondsCant;
	
	/// <summary>
	/// Enabled by Show and disabled by ShowContent, so a pack opens once per Show.
	/// </summary>
	public Collider cutZone;

	/// <summary>
	/// Static content index used by the single variants; it must be set before Show and stay within
	/// the chosen content array.
	/// </summary>
	public static int index;
	
	public enum Pack
	{
		Gumball, Gumball1,
		Adventure, Adventure1,
		Ben10, Ben10_1,
		Regular, Regular1,
		Mistery, Mistery1

	}
	
	/// <summary>
	/// The first instance to run Setup; all static calls act on it.
	/// </summary>
	private static UnlockPack mngr = null;
	
	/// <summary>
	/// Rest values restored by the tweens in Show; oPackScale is replaced in each case from the
	/// chosen icon texture.
	/// </summary>
	private Vector3 oShineScale;
	private Vector3 oPackScale;
	private Vector3 oArrowPos;
	
	public void Setup()
	{
		if(mngr == null)
		{
			mngr = this;
			
			Vector3 scale = transform.localScale;
			
			// Landscape widens or narrows x by (h/w)/(2/3); for example, 1280x720 gives
			// 0.5625/0.667 = 0.84. Portrait uses 0.75/(w/h); for example, 640x1136 gives
			// 0.75/0.563 = 1.33, and 768x1024 leaves x at 1.
			if(Screen.height <= Screen.width)
			{
				float originalScreenRatio = 2f/3f;
				float screenRatio = (float)Screen.height/(float)Screen.width;
				
				scale.x *= screenRatio/originalScreenRatio;
			}
			else if(Screen.width < Screen.height)
			{
				float originalScreenRatio = 3f/4f;
				float screenRatio = (float)Screen.width/(float)Screen.height;
				
				scale.x *= originalScreenRatio/screenRatio;
			}
			
			transform.localScale = scale;
			
			mngr.oShineScale = mngr.shine.localScale;
			mngr.oPackScale = mngr.iconPack.transform.localScale;
			mngr.oArrowPos = mngr.arrow.transform.localPosition;
			// Transparent until Show fades it to 0.75 alpha.
			BG.renderer.material.color = new Color(0,0,0,0);
			
			// Keeps the one instance alive across scene loads; the repeat Setup calls from later
			// scenes land in the else branch below.
			DontDestroyOnLoad(mngr.gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	void OnLevelWasLoaded()
	{
		// Each new scene has its own main camera, so the overlay is placed again 0.5 units along
		// world forward from it.
		mngr.transform.position = Camera.main.transform.position + Vector3.forward*0.5f;
	}
	
	public static void Show(Pack pck)
	{
		if(mngr == null)
			return;

		mngr.transform.position = Camera.main.transform.position + Vector3.forward*0.5f;

		// All slots are disabled first so any slot the chosen case does not set stays hidden.
		foreach(Renderer r in mngr.renderPacks)
		{
			r.enabled = false;
		}
		
		float scale = 0f;
		
		switch(pck)
		{
		case Pack.Adventure:
			mngr.iconPack.material.mainTexture = mngr.packTextures[0];
			// Pixel size divided by 100; for example, a 256x512 icon gets (2.56, 5.12, 1).
			mngr.oPackScale = new Vector3(mngr.packTextures[0].width/100f,mngr.packTextures[0].height/100f,1f);
			
			for(int i=0; i<mngr.renderPacks.Length; i++)
			{
				// The first two slots are drawn at 0.75 and the rest at 0.3; for example, a
				// 200x100 texture in slot 3 becomes (0.6, 0.3, 1).
				scale = i < 2 ? 0.75f : 0.3f;

				mngr.renderPacks[i].material.mainTexture = mngr.AdventurePackContent[i];
				mngr.renderPacks[i].transform.localScale = new Vector3(mngr.AdventurePackContent[i].width/100f,mngr.AdventurePackContent[i].height/100f,1f)*scale;
				
				if(!mngr.renderPacks[i].enabled) mngr.renderPacks[i].enabled = true;
			}
			
			// The money and diamond counters show only for full packs; single and Mistery packs
			// hide them.
			if(!mngr.MoneyCant.activeSelf) mngr.MoneyCant.SetActive(true);
			if(!mngr.DiamondsCant.activeSelf) mngr.DiamondsCant.SetActive(true);

			break;
			
		case Pack.Adventure1:
			mngr.iconPack.material.mainTexture = mngr.packTextures[5];
			mngr.oPackScale = new Vector3(mngr.packTextures[5].width/100f,mngr.packTextures[5].height/100f,1f);

			// Adventure1 uses 0.45 for indices from 2 up, where the other single variants use 0.3.
			scale = index < 2 ? 0.75f : 0.45f;

			mngr.renderPacks[3].material.mainTexture = mngr.AdventurePackContent[index];
			mngr.renderPacks[3].transform.localScale = new Vector3(mngr.AdventurePackContent[index].width/100f,mngr.AdventurePackContent[index].height/100f,1f)*scale;
				
			mngr.renderPacks[3].enabled = true;
			

			if(mngr.MoneyCant.activeSelf) mngr.MoneyCant.SetActive(false);
			if(mngr.DiamondsCant.activeSelf) mngr.DiamondsCant.SetActive(false);
			break;
			
		case Pack.Ben10:
			mngr.iconPack.material.mainTexture = mngr.packTextures[1];
			mngr.oPackScale = new Vector3(mngr.packTextures[1].width/100f,mngr.packTextures[1].height/100f,1f);
			
			for(int i=0; i<mngr.renderPacks.Length; i++)
			{
				scale = i < 2 ? 0.75f : 0.3f;

				mngr.renderPacks[i].material.mainTexture = mngr.Ben10PackContent[i];
				mngr.renderPacks[i].transform.localScale = new Vector3(mngr.Ben10PackContent[i].width/100f,mngr.Ben10PackContent[i].height/100f,1f)*scale;
				
				if(!mngr.renderPacks[i].enabled) mngr.renderPacks[i].enabled = true;
			}
			
			if(!mngr.MoneyCant.activeSelf) mngr.MoneyCant.SetActive(true);
			if(!mngr.DiamondsCant.activeSelf) mngr.DiamondsCant.SetActive(true);
			
			break;
			
		case Pack.Ben10_1:
			mngr.iconPack.material.mainTexture = mngr.packTextures[6];
			mngr.oPackScale = new Vector3(mngr.packTextures[6].width/100f,mngr.packTextures[6].height/100f,1f);

			scale = index < 2 ? 0.75f : 0.3f;

			mngr.renderPacks[3].material.mainTexture = mngr.Ben10PackContent[index];
			mngr.renderPacks[3].transform.localScale = new Vector3(mngr.Ben10PackContent[index].width/100f,mngr.Ben10PackContent[index].height/100f,1f)*scale;
				

			mngr.renderPacks[3].enabled = true;

			if(mngr.MoneyCant.activeSelf) mngr.MoneyCant.SetActive(false);
			if(mngr.DiamondsCant.activeSelf) mngr.DiamondsCant.SetActive(false);
			break;
			
		case Pack.Gumball:
			mngr.iconPack.material.mainTexture = mngr.packTextures[2];
			mngr.oPackScale = new Vector3(mngr.packTextures[2].width/100f,mngr.packTextures[2].height/100f,1f);
			
			for(int i=0; i<mngr.renderPacks.Length; i++)
			{
				scale = i < 2 ? 0.75f : 0.3f;

				mngr.renderPacks[i].material.mainTexture = mngr.GumballPackContent[i];
				mngr.renderPacks[i].transform.localScale = new Vector3(mngr.GumballPackContent[i].width/100f,mngr.GumballPackContent[i].height/100f,1f)*scale;
				
				if(!mngr.renderPacks[i].enabled) mngr.renderPacks[i].enabled = true;
			}
			

			
			if(!mngr.MoneyCant.activeSelf) mngr.MoneyCant.SetActive(true);
			if(!mngr.DiamondsCant.activeSelf) mngr.DiamondsCant.SetActive(true);
			
			break;
			
		case Pack.Gumball1:
			mngr.iconPack.material.mainTexture = mngr.packTextures[7];
			mngr.oPackScale = new Vector3(mngr.packTextures[7].width/100f,mngr.packTextures[7].height/100f,1f);

			scale = index < 2 ? 0.75f : 0.3f;

			mngr.renderPacks[3].material.mainTexture = mngr.GumballPackContent[index];
			mngr.renderPacks[3].transform.localScale = new Vector3(mngr.GumballPackContent[index].width/100f,mngr.GumballPackContent[index].height/100f,1f)*scale;
				

			mngr.renderPacks[3].enabled = true;
			

			if(mngr.MoneyCant.activeSelf) mngr.MoneyCant.SetActive(false);
			if(mngr.DiamondsCant.activeSelf) mngr.DiamondsCant.SetActive(false);
			break;
			
		case Pack.Regular:
			mngr.iconPack.material.mainTexture = mngr.packTextures[3];
			mngr.oPackScale = new Vector3(mngr.packTextures[3].width/100f,mngr.packTextures[3].height/100f,1f);
			
			for(int i=0; i<mngr.renderPacks.Length; i++)
			{
				scale = i < 2 ? 0.75f : 0.3f;

				mngr.renderPacks[i].material.mainTexture = mngr.RegularPackContent[i];
				mngr.renderPacks[i].transform.localScale = new Vector3(mngr.RegularPackContent[i].width/100f,mngr.RegularPackContent[i].height/100f,1f)*scale;
				
				if(!mngr.renderPacks[i].enabled) mngr.renderPacks[i].enabled = true;
			}
			
			if(!mngr.MoneyCant.activeSelf) mngr.MoneyCant.SetActive(true);
			if(!mngr.DiamondsCant.activeSelf) mngr.DiamondsCant.SetActive(true);
			
			break;
			
		case Pack.Regular1:
			mngr.iconPack.material.mainTexture = mngr.packTextures[8];
			mngr.oPackScale = new Vector3(mngr.packTextures[8].width/100f,mngr.packTextures[8].height/100f,1f);

			scale = index < 2 ? 0.75f : 0.3f;

			mngr.renderPacks[3].material.mainTexture = mngr.RegularPackContent[index];
			mngr.renderPacks[3].transform.localScale = new Vector3(mngr.RegularPackContent[index].width/100f,mngr.RegularPackContent[index].height/100f,1f)*scale;
				

			mngr.renderPacks[3].enabled = true;
			

			if(mngr.MoneyCant.activeSelf) mngr.MoneyCant.SetActive(false);
			if(mngr.DiamondsCant.activeSelf) mngr.DiamondsCant.SetActive(false);
			break;
			
		case Pack.Mistery:
			// Mistery fills only slots 2 and 4, both at half size.
			scale = 0.5f;
			
			mngr.iconPack.material.mainTexture = mngr.packTextures[4];
			mngr.oPackScale = new Vector3(mngr.packTextures[4].width/100f,mngr.packTextures[4].height/100f,1f);
			
			mngr.renderPacks[2].material.mainTexture = mngr.MisteryContent[0];
			mngr.renderPacks[2].transform.localScale = new Vector3(mngr.MisteryContent[0].width/100f,mngr.MisteryContent[0].height/100f,1f)*scale;
			mngr.renderPacks[2].enabled = true;
			
			mngr.renderPacks[4].material.mainTexture = mngr.MisteryContent[1];
			mngr.renderPacks[4].transform.localScale = new Vector3(mngr.MisteryContent[1].width/100f,mngr.MisteryContent[1].height/100f,1f)*scale;
			mngr.renderPacks[4].enabled = true;
			

			if(mngr.MoneyCant.activeSelf) mngr.MoneyCant.SetActive(false);
			if(mngr.DiamondsCant.activeSelf) mngr.DiamondsCant.SetActive(false);
			break;
			
		case Pack.Mistery1:
			mngr.iconPack.material.mainTexture = mngr.packTextures[9];
			mngr.oPackScale = new Vector3(mngr.packTextures[9].width/100f,mngr.packTextures[9].height/100f,1f);

			scale = 0.5f;

			mngr.renderPacks[3].material.mainTexture = mngr.MisteryContent[index];
			mngr.renderPacks[3].transform.localScale = new Vector3(mngr.MisteryContent[index].width/100f,mngr.MisteryContent[index].height/100f,1f)*scale;

			mngr.renderPacks[3].enabled = true;

			if(mngr.MoneyCant.activeSelf) mngr.MoneyCant.SetActive(false);
			if(mngr.DiamondsCant.activeSelf) mngr.DiamondsCant.SetActive(false);
			break;
		}
		
		// The overlay is activated before the start state is set and the tweens begin.
		mngr.gameObject.SetActive(true);
		mngr.cutZone.enabled = true;

		mngr.arrow.transform.localPosition = mngr.oArrowPos;

		// Content stays at scale zero until ShowContent grows it.
		mngr.content.transform.localScale = Vector3.zero;
		
		mngr.shine.localScale = Vector3.zero;
		mngr.iconPack.transform.localScale = Vector3.zero;
		
		// The arrow swings 1.2 local units back and forth; ignoretimescale keeps this and the
		// other tweens running while time is paused.
		iTween.MoveTo(mngr.arrow,iTween.Hash("x",mngr.arrow.transform.localPosition.x+1.2f,"time",1,"islocal",true,"looptype",iTween.LoopType.pingPong,"ignoretimescale",true,"easetype",iTween.EaseType.linear));
		iTween.ColorTo(mngr.BG,iTween.Hash("a",0.75f,"time",0.5f,"ignoretimescale",true));
		iTween.ScaleTo(mngr.shine.gameObject,iTween.Hash("scale",mngr.oShineScale,"time",0.5f,"ignoretimescale",true));
		iTween.ScaleTo(mngr.iconPack.gameObject,iTween.Hash("scale",mngr.oPackScale,"time",0.5f,"easetype",iTween.EaseType.spring,"ignoretimescale",true));
		// Stays blocked until Die.
		SwipeCupControl.BlockSwipe=true;
	}
	
	private void ShowContent()
	{
		// With the collider off, Update's raycasts can no longer hit it, so ShowContent runs only
		// once.
		mngr.cutZone.enabled = false;

		iTween.ScaleTo(mngr.iconPack.gameObject,iTween.Hash("scale",Vector3.zero,"time",0.5f,"easetype",iTween.EaseType.spring,"ignoretimescale",true));
		iTween.ScaleTo(mngr.content.gameObject,iTween.Hash("scale",Vector3.one,"time",0.5f,"easetype",iTween.EaseType.spring,"ignoretimescale",true));
		PlaySound.Play("CREAR-thanks-purchase");
		
		
		// Stopping first keeps a pending oncomplete from an earlier tween from firing; Hide
		// follows 3.5 seconds later.
		iTween.Stop(mngr.ScapeGoat);
		iTween.MoveTo(mngr.ScapeGoat,iTween.Hash("x",8,"time",3.5f,"ignoretimescale",true,"oncomplete","Hide","oncompletetarget",mngr.gameObject));
		
	}
	
	private void Hide()
	{
		iTween.ColorTo(mngr.BG,iTween.Hash("a",0f,"time",0.5f,"ignoretimescale",true));
		iTween.ScaleTo(mngr.shine.gameObject,iTween.Hash("scale",Vector3.zero,"time",0.5f,"ignoretimescale",true));
		iTween.ScaleTo(mngr.content.gameObject,iTween.Hash("scale",Vector3.zero,"time",0.5f,"easetype",iTween.EaseType.spring,"ignoretimescale",true));
		
		
		iTween.Stop(mngr.ScapeGoat);
		// This 0.5 s timer matches the fades, so Die deactivates the overlay only after they
		// finish.
		iTween.MoveTo(mngr.ScapeGoat,iTween.Hash("x",-8,"time",0.5f,"ignoretimescale",true,"oncomplete","Die","oncompletetarget",mngr.gameObject));
		
	}
	
	private void Die()
	{
		SwipeCupControl.BlockSwipe=false;
		mngr.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Drag state is read and written through mngr, so it is shared whichever instance runs Update.
	/// </summary>
	private Vector3 startPos;
	private Vector3 movePos;
	private RaycastHit hit;
	bool Hiting;
	void Update()
	{
		if(mngr != null)
		{
			// Rotates 0.5 degrees each frame, so the speed depends on frame rate.
			mngr.shine.Rotate(0,0,0.5f);
			
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			
			// A drag starts only with a press that hits cutZone.
			if(Input.GetMouseButtonDown(0) && Physics.Raycast(ray,out hit,Camera.main.farClipPlane))
			{
				if(hit.collider == cutZone)
				{
					mngr.movePos = Input.mousePosition;
					mngr.startPos = mngr.movePos;
					mngr.Hiting = true;
				}
			}
			
			if(Input.GetMouseButton(0) && mngr.Hiting)
			{
				if(Physics.Raycast(ray,out hit,Camera.main.farClipPlane))
				{
					if(hit.collider == cutZone)
					{
						// Only rightward movement advances movePos; moving left is ignored rather
						// than reducing progress.
						if(Input.mousePosition.x > mngr.movePos.x)
						{
							mngr.movePos = Input.mousePosition;
						}
					}
					else
					{
						// Leaving the zone while held resets the drag completely.
						mngr.movePos = Vector3.zero;
						mngr.startPos = Vector3.zero;
						mngr.Hiting = false;
					}
				}
				
				// The opening distance is measured in screen pixels; for example, a start at x 100
				// and a rightmost point at x 320 gives 220, which is over 200, so the pack opens.
				if((mngr.movePos - mngr.startPos).magnitude > 200)
				{
					mngr.ShowContent();
					mngr.Hiting = false;
				}
			}
		}
	}
}
