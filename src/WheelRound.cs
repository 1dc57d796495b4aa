/*
 * On-screen steering wheel: a press within maxDist of the wheel's screen point starts steering,
 * and while it is held the direction from that point goes through GM.SetWheelRotation, which turns
 * the wheel graphic. GM callbacks enable or disable the wheel, mirror it for inverted controls,
 * and stop it on pause or when the race ends. Visual updates wait for GM.Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class WheelRound : MonoBehaviour 
{
	[SerializeField]
	Camera cam;
	[SerializeField]
	RectTransform rect;
	Vector3 screenPos;
	bool pressing;
	float angle;

	[SerializeField]
	RawImage shadow;

	float target;

	float maxDist;

	[SerializeField]
	Transform powerUpsAnchor;
	[SerializeField]
	Transform wheelAnchor;
	[SerializeField]
	Transform[] invertObjs;
	 
	Vector3 oPos;
	Vector3 oPosI;

	bool gameStarted;

	void Awake()
	{
		GM.SetWheelRotation += SetWheelRotation;
		GM.EndRace += EndRace;
		GM.Pause += OnPause;
		GM.Continue += OnContinue;
        GM.EnableControl += delegate(bool enableControl)
        {
            enabled = enableControl;
            EndPress();
        };
		GM.invertControls += OnInvertControls;

		GM.Start += delegate() {
			gameStarted = true;
		};

		gameStarted = false;

		Color c = shadow.color;
		c.a = 0F;
		shadow.color = c;

		oPos = transform.position;
		// Mirror of the start position in X, used as the wheel's screen point when controls are
		// inverted.
		oPosI = new Vector3(oPos.x*-1F, oPos.y, oPos.z);

		Config();
		// The press radius is a fifth of screen width, for example 216 pixels on a 1080-wide
		// screen.
		maxDist = Screen.width*0.2f;
	}

	void OnInvertControls(bool invert)
	{
		if(invert)
		{
			powerUpsAnchor.localScale = new Vector3(-1F,1F,1F);
			wheelAnchor.localScale = new Vector3(-1F, 1F, 1F);
			// Each element's sign is flipped only if it is positive, so repeated calls leave
			// scales unchanged.
			for(int i = 0; i < invertObjs.Length; i++)
			{
				Vector3 v = invertObjs[i].localScale;
				if(v.x > 0)
				{
					v.x = -v.x;
					invertObjs[i].localScale = v;
				}
			}
		}
		else
		{
			powerUpsAnchor.localScale = new Vector3(1F,1F,1F);
			wheelAnchor.localScale = new Vector3(1F,1F,1F);
			for(int i = 0; i < invertObjs.Length; i++)
			{
				Vector3 v = invertObjs[i].localScale;
				if(v.x < 0)
				{
					v.x = -v.x;
					invertObjs[i].localScale = v;
				}
			}
		}

		Config();
	}

	void Config()
	{
		screenPos = cam.WorldToScreenPoint(GM.invertedControls ? oPosI : oPos);
	}

	/// <summary>
	/// A value of -1 means no finger is tracked.
	/// </summary>
	int fingerId = -1;

	void Update()
	{
		Vector3 pos = Input.mousePosition;
		bool touchBegin = false;
		bool touchEnded = false;

		if(Input.touchSupported)
		{
			if(fingerId == -1)
			{
				for(int i = 0; i < Input.touchCount; i++)
				{
					// The loop has no break, so the last qualifying new touch in the frame is the
					// one tracked.
					if(Input.touches[i].phase == TouchPhase.Began && Vector2.Distance(Input.touches[i].position, screenPos) < maxDist)
					{
						pos = Input.touches[i].position;
						fingerId = Input.touches[i].fingerId;

						touchBegin = true;
					}
				}
			}
			else
			{
				for(int i = 0; i < Input.touchCount; i++)
				{
					if(Input.touches[i].fingerId == fingerId)
					{
						pos = Input.touches[i].position;

						if(Input.touches[i].phase == TouchPhase.Ended || Input.touches[i].phase == TouchPhase.Canceled)
						{
							fingerId = -1;

							touchEnded = true;
						}
					}
				}
			}
		}
		else
		{
			touchBegin = Input.GetMouseButtonDown(0);
			// touchEnded also holds on every frame the button is up, not only on release.
			touchEnded = Input.GetMouseButtonUp(0) || !Input.GetMouseButton(0);
		}

		if(touchBegin)
		{
			if(Vector2.Distance(pos, screenPos) < maxDist)
			{
				pressing = true;

				Vector3 oRot = GM.mainCar.transform.forward;
				// The car's forward x and z become a 2D x, y direction for the first wheel angle.
				oRot = new Vector3(oRot.x, oRot.z, 0);

				GM.SetWheelRotation(oRot);

				if(GM.TouchWheel != null)
					GM.TouchWheel(true);

				GM.lastTouchSide = pos.x > Screen.width*0.5f;

				target = 1F;
			}
		}
		else if(touchEnded)
		{
			EndPress();
		}

		if(!gameStarted)
			return;

		Color c = shadow.color;
		float curAlpha = c.a;
		// Eases alpha toward target: at 0.02 s per frame it goes 0, 0.1, 0.19 on the way to 1.
		c.a = (target - curAlpha) * Time.deltaTime*5F + curAlpha;
		shadow.color = c;

		if(pressing && !Input.GetMouseButton(0))
			EndPress();

		if(pressing)
			GM.SetWheelRotation(Vector3.Normalize(pos-screenPos));

		// The wheel turns toward the negated angle, closing 10 times deltaTime of the gap each
		// frame.
		transform.eulerAngles = new Vector3(0F, 0F, Mathf.LerpAngle(transform.eulerAngles.z, angle * -1F, 10F * Time.deltaTime));
	}

	void EndPress()
	{
		pressing = false;

		fingerId = -1;

		if(GM.TouchWheel != null)
			GM.TouchWheel(false);

		target = 0F;
	}

	void SetWheelRotation(Vector3 dir)
	{
		// The 18-degree offset makes straight up read 18; dir (1,0) gives 108, or -72 with
		// inverted controls.
		angle = Mathf.Atan2(GM.invertedControls ? -dir.x : dir.x, dir.y)*Mathf.Rad2Deg + 18F;
	}

	void EndRace()
	{
		enabled = false;
        pressing = false;
	}

	void OnPause()
	{
		EndPress();
		gameObject.SetActive(false);
	}

	void OnContinue()
	{
		gameObject.SetActive(true);
	}
}
