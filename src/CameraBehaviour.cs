/*
 * Drives the vehicle selection and customization screen with one static Phase. Start lines the
 * vehicles up along z. Slide moves the row one vehicle at a time, with Sliding as a lock until the
 * tween ends. Taps on the wheel, chassis and exhaust buttons either start that part's carousel
 * coroutine or, when another part is open, switch to a Confirm phase and show a confirmation
 * popup. ReturnToStart brings the camera back, hides the carousels and shows the vehicles again.
 */
using UnityEngine;
using System.Collections;

public class CameraBehaviour : MonoBehaviour
{
	public enum Phase{SelectMoto, CustomMoto, CustomWheels, ConfirmWheels, BuyWheels, CustomChasis, ConfirmChasis, BuyChasis, CustomEscape, ConfirmEscape, BuyEscape, Sliding}
	/// <summary>
	/// Static, so every handler here reads and writes the same phase.
	/// </summary>
	public static Phase State = Phase.SelectMoto;
	// Panels
	public CameraNavigation NavCam;
	public InterfaceController InterfaceControl;
	public InterfaceButtons ButtonsBehaviour;
	private RotateCameraVehicle CustomizeRotation;
	// CUstomization Slides
	public GameObject Wheels;
	public GameObject Chasiss;
	public GameObject Escapes;
	public GameObject ArrowLeft;
	public GameObject ArrowRight;
	public GameObject BuyPopUp;
	private CustomPart WheelSlide;
	private CustomPart ChasisSlide;
	private CustomPart EscapeSlide;
	public Camera InterfaceCamera;
	//Select of Motos
	private RaycastHit Hit;
	public Transform Target;
	public Transform CustomPoints;
	public static Transform Vehicle;
	//Sounds
	public AudioSource CustomSound;
	public int MotoRotation;
	
	/// <summary>
	/// Index of the vehicle in view among Target's children. It drives the arrow visibility and
	/// Vehicle.
	/// </summary>
	private int TargetSons = 0; // Contador de la Camara para saber cual moto antecede
	public float MoveSpace; // Espacio que hay entre una moto y otra, para el calculo de la camara
	public Transform CurrentPos; // Pocision original de la camara
	private Vector3 LookTarget;
	void Awake()
	{
		
		WheelSlide = Wheels.GetComponent<CustomPart>();
		ChasisSlide = Chasiss.GetComponent<CustomPart>();
		EscapeSlide = Escapes.GetComponent<CustomPart>();
		CustomizeRotation = GetComponent<RotateCameraVehicle>();
		WheelSlide.enabled = false;
		ChasisSlide.enabled = false;
		EscapeSlide.enabled = false;
	}
	
	/// <summary>
	/// VehicleDistribution must run before the arrows are placed. The arrows bob 0.125 units back
	/// and forth, and each is hidden at its end of the list.
	/// </summary>
	void Start()
	{
		VehicleDistribution();
		iTween.MoveTo(ArrowLeft,iTween.Hash("x",ArrowLeft.transform.position.x - .125f,"looptype",iTween.LoopType.pingPong,"time",.45f, "easetype",iTween.EaseType.linear));
		iTween.MoveTo(ArrowRight,iTween.Hash("x",ArrowRight.transform.position.x + .125f,"looptype",iTween.LoopType.pingPong,"time",.45f, "easetype",iTween.EaseType.linear));
		if(TargetSons == 0)
 		{
			ArrowLeft.renderer.enabled = false;
		}
		else
		{
			ArrowLeft.renderer.enabled = true;
		}
		if(TargetSons == Target.childCount - 1)
		{
			ArrowRight.renderer.enabled = false;
		}
		else
		{
			ArrowRight.renderer.enabled = true;
		}
	}
	
	/// <summary>
	/// Starting from the first child's z, each vehicle is placed MoveSpace further on. With z 10
	/// and MoveSpace 5, three vehicles sit at 10, 15 and 20. Names get a 1-based suffix.
	/// </summary>
	void VehicleDistribution()
	{// Calcula a traves de las posiciones de las Motos, su distribucion en el espacio
		float PositionZ = Target.GetChild(0).position.z;
		for(int k=0; k<Target.childCount; k++)
		{
			Target.GetChild(k).position = new Vector3(Target.GetChild(k).position.x,Target.GetChild(k).position.y,
			                               PositionZ); // Une sus propiedades
			Target.GetChild(k).name = Target.GetChild(k).name + " " + (k + 1); 
			PositionZ += MoveSpace;
		}
		Vehicle = Target.GetChild(0); // Ya no se usa este vehiculo, pero se usara en el torneo
		// Applies the saved customization to the first vehicle's first child.
		CustomizeVehicle.LoadCustom(Vehicle.GetChild(0),false);
	}
	
	void Update()
	{
		// Raycasts from the interface camera, up to 50 units, and reacts only to the three
		// customization button names.
		if(Input.GetMouseButtonDown(0) && Physics.Raycast(InterfaceCamera.ScreenPointToRay(Input.mousePosition),out Hit,50))
		{
			if(Hit.transform.name == "customWheels")
			{	
				// Ignored while any confirmation is pending, when wheels are already open, or
				// while the buy popup is shown.
				if(State == Phase.ConfirmChasis || State == Phase.ConfirmEscape || State == Phase.ConfirmWheels ||
					State == Phase.CustomWheels || BuyPopUp.activeInHierarchy)
					return; 
				HideMotos();
				CustomSound.Play();
				InterfaceControl.CustomizeStats(false);
				iTween.PunchScale(Hit.transform.gameObject,iTween.Hash("x",.1f,"y",.1f));
				// With another part already open, the next part is stored in ConfirmItem and the
				// confirmation popup is shown instead of switching straight away.
				if(State == Phase.CustomChasis || State == Phase.CustomEscape)
				{
					if(State == Phase.CustomChasis)
					{
						State = Phase.ConfirmChasis;
					}
					else if(State == Phase.CustomEscape)
					{
						State = Phase.ConfirmEscape;
					}
					ConfirmItem.MyType = ConfirmItem.NextType.Wheel;
					ButtonsBehaviour.ConfirmPopUp.SetActive(true);
					return;
				}
				StartCoroutine(CustomWheels()); 
				return;
			}
			if(Hit.transform.name == "customChasis")
			{
				if(State == Phase.ConfirmChasis || State == Phase.ConfirmEscape || State == Phase.ConfirmWheels ||
					State == Phase.CustomChasis || BuyPopUp.activeInHierarchy)
					return; 
				HideMotos();
				CustomSound.Play();
				InterfaceControl.CustomizeStats(false);
				iTween.PunchScale(Hit.transform.gameObject,iTween.Hash("x",.1f,"y",.1f));
				if(State == Phase.CustomEscape || State == Phase.CustomWheels)
				{
					if(State == Phase.CustomWheels)
					{
						State = Phase.ConfirmWheels;
					}
					else if(State == Phase.CustomEscape)
					{
						State = Phase.ConfirmEscape;
					}
					ConfirmItem.MyType = ConfirmItem.NextType.Chas;
					ButtonsBehaviour.ConfirmPopUp.SetActive(true);
					return;
				}
				StartCoroutine(CustomChasis());
				return;
			}
			if(Hit.transform.name == "customEscape")
			{
				if(State == Phase.ConfirmChasis || State == Phase.ConfirmEscape || State == Phase.ConfirmWheels ||
					State == Phase.CustomEscape || BuyPopUp.activeInHierarchy)
					return; 
				HideMotos();
				CustomSound.Play();
				InterfaceControl.CustomizeStats(false);
				iTween.PunchScale(Hit.transform.gameObject,iTween.Hash("x",.1f,"y",.1f));
				if(State == Phase.CustomChasis || State == Phase.CustomWheels)
				{
					if(State == Phase.CustomChasis)
					{
						State = Phase.ConfirmChasis;
					}
					else if(State == Phase.CustomWheels)
					{
						State = Phase.ConfirmWheels;
					}
					ConfirmItem.MyType = ConfirmItem.NextType.Esc;
					ButtonsBehaviour.ConfirmPopUp.SetActive(true);
					return;
				}
				StartCoroutine(CustomEscape());
				return; 
			}
			
			
		}
	}
	
	
	/// <summary>
	/// Turns off the two slides not named and fades their items to alpha 0. An unknown name does
	/// nothing.
	/// </summary>
	public void FadeAnotherModules(string ActiveModule)
	{
		switch(ActiveModule)
		{
		case "Wheels":
			ChasisSlide.enabled = false;
			EscapeSlide.enabled = false;
			foreach(Transform ThisChilds in Chasiss.transform)
			{
				iTween.ColorTo(ThisChilds.gameObject,iTween.Hash("a",0f,"time",0.25));
			}	
			foreach(Transform ThisChilds in Escapes.transform)
			{
				iTween.ColorTo(ThisChilds.gameObject,iTween.Hash("a",0f,"time",0.25));
			}	
			break;
			
		case "Chasis": 
			WheelSlide.enabled = false;
			EscapeSlide.enabled = false;
			foreach(Transform ThisChilds in Wheels.transform)
			{
				iTween.ColorTo(ThisChilds.gameObject,iTween.Hash("a",0f,"time",0.25));
			}	
			foreach(Transform ThisChilds in Escapes.transform)
			{
				iTween.ColorTo(ThisChilds.gameObject,iTween.Hash("a",0f,"time",0.25));
			}	
			break;
			
		case "Escape": 
			WheelSlide.enabled = false;
			ChasisSlide.enabled = false;
			foreach(Transform ThisChilds in Chasiss.transform)
			{
				iTween.ColorTo(ThisChilds.gameObject,iTween.Hash("a",0f,"time",0.25));
			}	
			foreach(Transform ThisChilds in Wheels.transform)
			{
				iTween.ColorTo(ThisChilds.gameObject,iTween.Hash("a",0f,"time",0.25));
			}	break;
		}
		
	}
	
	/// <summary>
	/// Only works from SelectMoto, and Sliding blocks re-entry until SlideAgain runs. With index 0
	/// and Direction -1, the index becomes 1 and Target moves by -MoveSpace. Direction 1 at index 0
	/// gives -1, so the move is undone and nothing happens.
	/// </summary>
	public void Slide(int Direction) // Habran botones para que el jugador interactue
	{
		if(State != Phase.SelectMoto)
		{
			return;
		}
		State = Phase.Sliding;
		TargetSons -= Direction;
		if(TargetSons < 0 || TargetSons >= Target.childCount)
		{
			TargetSons += Direction;
			State = Phase.SelectMoto;
			return;
		}
		if(TargetSons == 0)
 		{
			ArrowLeft.renderer.enabled = false;
		}
		else
		{
			ArrowLeft.renderer.enabled = true;
		}
		if(TargetSons == Target.childCount - 1)
		{
			ArrowRight.renderer.enabled = false;
		}
		else
		{
			ArrowRight.renderer.enabled = true;
		}
		Vehicle = Target.GetChild(TargetSons);
		iTween.MoveTo(Target.gameObject,iTween.Hash("z",(Target.position.z + (MoveSpace*Direction)),"time",0.5f));
		// Delayed by the same 0.5 s as the move tween, so the next slide starts only after this
		// one ends.
		Invoke("SlideAgain",0.5f);
	}
	
	void SlideAgain()
	{
		State = Phase.SelectMoto;
	}
	
	/// <summary>
	/// Only the slide matching a pending Confirm phase is disabled. After 1 s, ApearMotos hides the
	/// carousels and resets the phase.
	/// </summary>
	public void ReturnToStart()
	{
		iTween.MoveTo(gameObject,iTween.Hash("position",CurrentPos,"time",0.5f));
		if(State == Phase.ConfirmWheels)
		{
			WheelSlide.enabled = false;
		}
		else if(State == Phase.ConfirmChasis)
		{
			ChasisSlide.enabled = false;
		}
		else if(State == Phase.ConfirmEscape)
		{
			EscapeSlide.enabled = false;
		}
		Invoke("ApearMotos",1f);
	}

	/// <summary>
	/// Keeps only the selected Vehicle visible.
	/// </summary>
	public void HideMotos()
	{
		foreach(Transform ThisChild in Target)
		{
			if(ThisChild != Vehicle)
			{
				ThisChild.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Deactivates every carousel item, reactivates all vehicles and returns to SelectMoto.
	/// </summary>
	void ApearMotos()
	{
		foreach(Transform ThisChild in Wheels.transform)
			{
				ThisChild.gameObject.SetActive(false);
			}	
		foreach(Transform ThisChild in Chasiss.transform)
			{
				ThisChild.gameObject.SetActive(false);
			}	
		foreach(Transform ThisChild in Escapes.transform)
			{
				ThisChild.gameObject.SetActive(false);
			}	
		foreach(Transform ThisChild in Target)
		{
			if(ThisChild != Vehicle)
			{
				ThisChild.gameObject.SetActive(true);
			}
		}
		State = Phase.SelectMoto;
	}
	
	
	/// <summary>
	/// The phase is set before the 0.2 s wait, so repeated taps are rejected during the delay.
	/// </summary>
	public  IEnumerator CustomWheels() // Para mover la camara alrededor de la moto
	{
		State = Phase.CustomWheels;
		yield return new WaitForSeconds(0.2f);
		CustomizeRotation.enabled = true;
		ApearCarousel(Wheels.transform);
		WheelSlide.enabled = true;
	}
	
	public IEnumerator CustomChasis() // Para mover la camara alrededor de la moto
	{
		State = Phase.CustomChasis;
		yield return new WaitForSeconds(0.2f);
		CustomizeRotation.enabled = true;
		ApearCarousel(Chasiss.transform);
		ChasisSlide.enabled = true;
	}
	
	public IEnumerator CustomEscape() // Para mover la camara alrededor de la moto
	{
		State = Phase.CustomEscape;
		yield return new WaitForSeconds(0.2f);
		CustomizeRotation.enabled = true;
		ApearCarousel(Escapes.transform);
		EscapeSlide.enabled = true;
	}
	
	/// <summary>
	/// Each item and its first child start fully transparent and are tweened up to full alpha.
	/// </summary>
	void ApearCarousel(Transform Carousel)
	{
		foreach(Transform ThisChild in Carousel)
		{
			ThisChild.gameObject.SetActive(true);
			Transform QuadChild = ThisChild.GetChild(0);
			ThisChild.renderer.material.color = new Color(1f,1f,1f,0f);
			QuadChild.renderer.material.color = new Color(1f,1f,1f,0f);
			iTween.ColorTo(ThisChild.gameObject,iTween.Hash("a",1,"Time",0.25f));
			iTween.ColorTo(QuadChild.gameObject,iTween.Hash("a",1,"Time",0.25f));
		}
	}
}
