/*
 * Runs the garage customize screen. Three top buttons switch between the vehicle, stats and
 * character panels through ToogleCustomArea. Inside the vehicle panel, three toggles choose which
 * part scroll list (wheels, chasis, escape) is shown and dragged. Setup prepares the UICustomMoto
 * list that is the first child of each scroll view, publishes Moto to UICustomMoto.Moto and loads
 * saved parts onto it. While a rotation drag is active, Update turns the bike's parent by the
 * first touch's horizontal movement.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UICustomize : MonoBehaviour 
{
	public UIToggle tglWheels;
	public UIToggle tglChasis;
	public UIToggle tglEscape;

	[SerializeField]
	private Sprite sprtWheelsEnable = null;
	[SerializeField]
	private Sprite sprtChasisEnable = null;
	[SerializeField]
	private Sprite sprtEscapeEnable = null;
	[SerializeField]
	private Sprite sprtWheelsDisable = null;
	[SerializeField]
	private Sprite sprtChasisDisable = null;
	[SerializeField]
	private Sprite sprtEscapeDisable = null;

	[SerializeField]
	private UIButton btnCustomVehicle = null;
	[SerializeField]
	private UIButton btnCustomStats = null;
	[SerializeField]
	private UIButton btnCustomCharacter = null;

	[SerializeField]
	private Sprite sprtCustomVehicleEnable = null;
	[SerializeField]
	private Sprite sprtCustomStatsEnable = null;
	[SerializeField]
	private Sprite sprtCustomCharacterEnable = null;
	[SerializeField]
	private Sprite sprtCustomVehicleDisable = null;
	[SerializeField]
	private Sprite sprtCustomStatsDisable = null;
	[SerializeField]
	private Sprite sprtCustomCharacterDisable = null;
	
	[SerializeField]
	private UIScrollView sclvWheels;
	[SerializeField]
	private UIScrollView sclvChasis;
	[SerializeField]
	private UIScrollView sclvEscape;

	[SerializeField]
	private UIDragScrollView drgCustomList;

	[SerializeField]
	public Collider2D EventListenerMoto = null;

	[SerializeField]
	private GameObject pnlCustomVehicle;

	[SerializeField]
	private GameObject pnlCustomStats;

    [SerializeField]
    private GameObject pnlCustomCharacter;
	
	[SerializeField]
	private Transform Moto;
	
	private Transform motoCenter;
	
	private bool CanRotateVehicle;

	public enum VehiclePart 
	{
		Wheels,
		Chasis,
		Escape
	}

	/// <summary>
	/// Changed only by ChangeCustomArea; it starts as Chasis.
	/// </summary>
	public VehiclePart PartIndex = VehiclePart.Chasis;
	
	public void Setup()
	{
		tglWheels.value = true;
		Unchase();

		// Update rotates this parent rather than the bike, so the bike turns about the parent's
		// pivot.
		motoCenter = Moto.parent;

		UICustomMoto.Moto = Moto;
		
		// Original part positions are recorded before LoadCustom applies the saved parts.
		CustomizeVehicle.GetPartsOriginalPos(UICustomMoto.Moto);
		CustomizeVehicle.LoadCustom(UICustomMoto.Moto, false);	
	}

	/// <summary>
	/// Opens the stats panel when the shared UIZone already says Stats; otherwise it opens the
	/// vehicle panel.
	/// </summary>
	private void Start()
	{
		if(UIManager.UIZone == UIManager.Zone.Stats)
		{
			ChangeCustomStats();
		}
		else
		{
			ChangeCustomVehicle();
		}
	}

	public void Unchase ()
	{
		sclvWheels.transform.GetChild(0).GetComponent<UICustomMoto>().UnchaseItems();
		sclvChasis.transform.GetChild(0).GetComponent<UICustomMoto>().UnchaseItems();
		sclvEscape.transform.GetChild(0).GetComponent<UICustomMoto>().UnchaseItems();
	}
	
	/// <summary>
	/// The chosen toggle gets its enabled sprite and a 1.5 scale, and the others are switched off
	/// and shrunk. The drag area is retargeted to the matching scroll view and all scroll positions
	/// are reset.
	/// </summary>
	public void ChangeCustomArea(UIToggle myTgl)
	{
		if(myTgl.Equals(tglWheels))
		{
			tglChasis.value = false;
			tglEscape.value = false;
			
			tglWheels.GetComponent<UI2DSprite>().sprite2D = sprtWheelsEnable;
			tglChasis.GetComponent<UI2DSprite>().sprite2D = sprtChasisDisable;
			tglEscape.GetComponent<UI2DSprite>().sprite2D = sprtEscapeDisable;
			
			LeanTween.scale(tglWheels.gameObject, Vector3.one*1.5f, 0.15f);
			LeanTween.scale(tglChasis.gameObject, Vector3.one, 0.15f);
			LeanTween.scale(tglEscape.gameObject, Vector3.one, 0.15f);
			
			drgCustomList.scrollView = sclvWheels;

            ResetSwipes();

            PartIndex = VehiclePart.Wheels;
		}
		else if(myTgl.Equals(tglChasis))
		{
			tglWheels.value = false;
			tglEscape.value = false;

			tglWheels.GetComponent<UI2DSprite>().sprite2D = sprtWheelsDisable;
			tglChasis.GetComponent<UI2DSprite>().sprite2D = sprtChasisEnable;
			tglEscape.GetComponent<UI2DSprite>().sprite2D = sprtEscapeDisable;
			
			LeanTween.scale(tglChasis.gameObject, Vector3.one*1.5f, 0.15f);
			LeanTween.scale(tglEscape.gameObject, Vector3.one, 0.15f);
			LeanTween.scale(tglWheels.gameObject, Vector3.one, 0.15f);
			
			drgCustomList.scrollView = sclvChasis;

            ResetSwipes();

            PartIndex = VehiclePart.Chasis;
		}
		else if(myTgl.Equals(tglEscape))
		{
			tglWheels.value = false;
			tglChasis.value = false;

			tglWheels.GetComponent<UI2DSprite>().sprite2D = sprtWheelsDisable;
			tglChasis.GetComponent<UI2DSprite>().sprite2D = sprtChasisDisable;
			tglEscape.GetComponent<UI2DSprite>().sprite2D = sprtEscapeEnable;

			LeanTween.scale(tglEscape.gameObject, Vector3.one*1.5f, 0.15f);
			LeanTween.scale(tglChasis.gameObject, Vector3.one, 0.15f);
			LeanTween.scale(tglWheels.gameObject, Vector3.one, 0.15f);

			drgCustomList.scrollView = sclvEscape;

            ResetSwipes();

            PartIndex = VehiclePart.Escape;
		}

		// Shows only the matching scroll view; a toggle that matches none of the three hides all
		// of them.
		NGUITools.SetActive(sclvWheels.gameObject, myTgl.Equals(tglWheels));
		NGUITools.SetActive(sclvEscape.gameObject, myTgl.Equals(tglEscape));
		NGUITools.SetActive(sclvChasis.gameObject, myTgl.Equals(tglChasis));
	}
	
	public void ChangeCustomVehicle()
	{
		ToogleCustomArea(1);
	}
	
	public void ChangeCustomStats()
	{
		ToogleCustomArea(2);
	}

    public void ChangeCustomCharacter()
    {
        ToogleCustomArea(3);
    }
	
	public void ResetSwipes()
	{
		sclvWheels.ResetPosition();
		sclvChasis.ResetPosition();
		sclvEscape.ResetPosition();
	}
	
	/// <summary>
	/// 1 opens vehicle, 2 stats and 3 character; any other value does nothing. Only the vehicle
	/// area enables EventListenerMoto and hides MaskGarage. Other panels are never deactivated
	/// here.
	/// </summary>
	public void ToogleCustomArea(int area)
	{
		if(area.Equals(1))
		{
			UIManager.UIZone = UIManager.Zone.Vehicle;
			
			btnCustomVehicle.normalSprite2D = sprtCustomVehicleEnable;
			btnCustomStats.normalSprite2D = sprtCustomStatsDisable;
            btnCustomCharacter.normalSprite2D = sprtCustomCharacterDisable;
			
			EventListenerMoto.enabled = true;
			
			LeanTween.scale(btnCustomVehicle.gameObject, Vector3.one*1.5f, 0.15f);
			LeanTween.scale(btnCustomStats.gameObject, Vector3.one, 0.15f);
			LeanTween.scale(btnCustomCharacter.gameObject, Vector3.one, 0.15f);
			
			UIManager.uiManager.MaskGarage.gameObject.SetActive(false);
			
			// An inactive panel is activated first, and the animation waits for onChangeWait; an
			// active panel animates at once.
			if(!NGUITools.GetActive(pnlCustomVehicle))
			{
				StartCoroutine(onChangeWait(area));
			}
			else
			{
				AnimationsManager.Change(UIManager.UIZone);
			}
		}
		else if(area.Equals(2))
		{
			UIManager.UIZone = UIManager.Zone.Stats;
			
			btnCustomVehicle.normalSprite2D = sprtCustomVehicleDisable;
			btnCustomStats.normalSprite2D = sprtCustomStatsEnable;
            btnCustomCharacter.normalSprite2D = sprtCustomCharacterDisable;
			
			EventListenerMoto.enabled = false;
			
			ResetSwipes();
			
			LeanTween.scale(btnCustomStats.gameObject, Vector3.one*1.5f, 0.15f);
			LeanTween.scale(btnCustomVehicle.gameObject, Vector3.one, 0.15f);
			LeanTween.scale(btnCustomCharacter.gameObject, Vector3.one, 0.15f);
			
			UIManager.uiManager.MaskGarage.gameObject.SetActive(true);
			
			if(!NGUITools.GetActive(pnlCustomStats))
			{
				StartCoroutine(onChangeWait(area));
			}
			else
			{
				AnimationsManager.Change(UIManager.UIZone);
			}
		}
        else if (area.Equals(3))
        {
            UIManager.UIZone = UIManager.Zone.Character;

            btnCustomVehicle.normalSprite2D = sprtCustomVehicleDisable;
            btnCustomStats.normalSprite2D = sprtCustomStatsDisable;
            btnCustomCharacter.normalSprite2D = sprtCustomCharacterEnable;

            EventListenerMoto.enabled = false;

            ResetSwipes();

            LeanTween.scale(btnCustomCharacter.gameObject, Vector3.one * 1.5f, 0.15f);
            LeanTween.scale(btnCustomStats.gameObject, Vector3.one, 0.15f);
            LeanTween.scale(btnCustomVehicle.gameObject, Vector3.one, 0.15f);

            UIManager.uiManager.MaskGarage.gameObject.SetActive(true);

            if (!NGUITools.GetActive(pnlCustomCharacter))
            {
                StartCoroutine(onChangeWait(area));
            }
            else
            {
                AnimationsManager.Change(UIManager.UIZone);
            }
        }
	}
	
	/// <summary>
	/// Activates the panel for value 1, 2 or 3, then waits 0.1 s before AnimationsManager.Change.
	/// </summary>
	private IEnumerator onChangeWait(int value)
	{
		if (value == 1) 
		{
			NGUITools.SetActive(pnlCustomVehicle, true);
		}
		else if (value == 2) 
		{
			NGUITools.SetActive(pnlCustomStats, true);
		}
        else if (value == 3)
        {
            NGUITools.SetActive(pnlCustomCharacter, true);
        }

		yield return new WaitForSeconds(0.1f);
		
		AnimationsManager.Change(UIManager.UIZone);
	}
	
	/// <summary>
	/// Rotation in degrees about Y applied this frame.
	/// </summary>
	private float y;
	
	public void OnRotationVehicle()
	{
		CanRotateVehicle = true;
	}
	
	void Update ()
	{
		if(CanRotateVehicle)
		{
			// Only a touch turns the bike; a mouse press reads no touch and turns nothing.
			y = Input.touchCount > 0 ? Input.GetTouch(0).deltaPosition.x : 0;

			// Example: a touch moving 12 to the right turns the parent -12 degrees this frame.
			motoCenter.Rotate(0, -y, 0);

			// The drag ends on the first frame that reports button 0 released.
			if(Input.GetMouseButtonUp(0))
				CanRotateVehicle = false;
		}
	}

	/// <summary>
	/// Serialized shop entry; price and id come from the inspector, but the unlocked flag is stored
	/// outside the object.
	/// </summary>
	[System.Serializable]
	public class ItemGame
	{
		public string id;
		public string metric;
		public int price;
		/// <summary>
		/// Reads the int stored under id, where 1 means unlocked and a missing value defaults to 0.
		/// Setting writes 1 or 0 to both CryptoPlayerPrefs and CloudStorage. Items with the same id
		/// share one flag.
		/// </summary>
		public bool unlocked
		{
			get 
			{
				return CryptoPlayerPrefs.GetInt(id, 0) == 1;
			}
			set
			{
				CryptoPlayerPrefs.SetInt(id , (value? 1:0));
				CloudStorage.SetInt(id , (value? 1:0));
			}
		}
	}
}
