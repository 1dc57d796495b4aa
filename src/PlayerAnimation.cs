/*
 * Picks character animation clips from the car's steering, speed, race position and hits. Disabled
 * until GM.Start enables it, Update then tracks the car's position value, plays a Beat clip when
 * it drops, and otherwise switches among turn, turbo and idle states from the smoothed steering
 * angle. Damage and CollisionPosition, called from Car, play hit clips and set dTime, which blocks
 * these state changes until it runs out.
 */
using UnityEngine;

[RequireComponent(typeof(Car),typeof(Rigidbody),typeof(TorqueLook))]
public class PlayerAnimation : MonoBehaviour 
{
	Car car;
	TorqueLook look;
	Animation anim;
	AnimationClip aright,aleft, turbo;
	
	enum State { left, right, front, turbo, damage }
	
	State state = State.front;
	/// <summary>
	/// angle is look.angle smoothed over time; dTime is the seconds left before turn or turbo clips
	/// may start again.
	/// </summary>
	float angle,dTime;
	float startTime;
	int oldPos;
	
	void Awake()
	{
		car = GetComponent<Car>();
		look = GetComponent<TorqueLook>();
		state = State.front;
		GM.Start += OnStart;
	}
	
	void OnDestroy()
	{
		GM.Start -= OnStart;
	}
	
	void Start()
	{
		this.enabled = false;
        // car.anim may not be set yet; Update retries the same lookup every frame until it is.
        if (anim == null)
        {
            anim = car.anim;
            if (anim == null)
                return;
            aright = anim.GetClip("Right_Turn");
            aleft = anim.GetClip("Left_Turn");
            turbo = anim.GetClip("Turbo");
        }
        if (anim.GetClip("Start_Race") != null)
        {
            anim.CrossFade("Start_Race");
        }
    }

	void OnStart()
	{
		// Unsubscribes right away, so this runs only for the first race start.
		GM.Start -= OnStart;
		startTime = Time.time;
		this.enabled = true;
		oldPos = GM.GetPosition(car);
    }
	
	void Update () 
	{
        if (anim == null)
        {
            anim = car.anim;
            if (anim == null)
                return;
            aright = anim.GetClip("Right_Turn");
            aleft = anim.GetClip("Left_Turn");
            turbo = anim.GetClip("Turbo");
        }

        int currPos = GM.GetPosition(car);
		// Position checks begin 10 s after start. A drop in the position value schedules Beat 0.75
		// s later, and a rise before then cancels it.
		if((Time.time - startTime)>10)
		{
			if(oldPos>currPos)
			{
				oldPos = currPos;
				if(!IsInvoking("BeatAnim"))
					Invoke("BeatAnim",0.75f);
			}
			if(oldPos<currPos && IsInvoking("BeatAnim"))
			{
				CancelInvoke("BeatAnim");
			}
		}
		oldPos = currPos;
		
		if(dTime>0)
		{
			dTime-=Time.deltaTime;
		}
		else if((int)car.velMag>(GM.maxVel * car.properties.speed * 1.05f))
		{
			switch(state)
			{
			case State.left:
			case State.right:
			case State.front:
				if(turbo!=null)
				{
					anim.CrossFade("Turbo");
					state = State.turbo;
				}	
				break;
			}
		}
		else
		{	
			// The factor is 2*deltaTime, so at 60 fps each frame closes about 3.3% of the gap to
			// look.angle.
			angle = Mathf.Lerp(angle,look.angle,Time.deltaTime*2f);
			if(angle>7.5f)
			{
				switch(state)
				{
				case State.left:
				case State.front:
				case State.turbo:
				case State.damage:
					if(aright!=null)
					{
						anim.CrossFade("Right_Turn");
						state = State.right;
					}	
					break;
				}	
			}
			else if(angle<-7.5f)
			{
				switch(state)
				{
				case State.right:
				case State.front:
				case State.turbo:
				case State.damage:
					if(aleft!=null)
					{
						anim.CrossFade("Left_Turn");
						state = State.left;
					}	
					break;
				}	
			}
			else if (angle < 7.5f && angle> -7.5f && aright!=null)
			{
				switch(state)
				{
				case State.left:
					anim.CrossFade("Left_Turn_B");
					anim.PlayQueued("Idle");
					state = State.front;
					break;
				case State.right:
					anim.CrossFade("Right_Turn_B");
					anim.PlayQueued("Idle");
					state = State.front;
					break;
				case State.turbo:
				case State.damage:
					anim.CrossFade("Idle");
					state = State.front;
					break;
				}
			}
		}
	}
	
	void BeatAnim()
	{
		if(anim.GetClip("Beat")!=null)
		{
			anim.CrossFade("Beat");
		}
		dTime = 1f;
	}
	
	public void Damage(float damageTime)
	{
		dTime = damageTime;
		if(anim.GetClip("Dazed_Attack")!=null)
		{
			anim.CrossFade("Dazed_Attack");
		}
		state = State.damage;
	}
	
	public void CollisionPosition(Vector3 collisionPoint)
	{
        dTime = 1;
		// Contact point in car space, normalized: a dominant z picks the front clip, otherwise the
		// sign of x picks the right or left side.
		collisionPoint = transform.InverseTransformPoint(collisionPoint).normalized;
		float x = collisionPoint.x;
		float z = collisionPoint.z;

		if(Mathf.Abs(z)>Mathf.Abs(x))
		{
			if(anim.GetClip("Front_Impact")!=null)
			{
				anim.CrossFade("Front_Impact");
			}
		}
		else if(x>0)
		{
			if(anim.GetClip("Right_Impact")!=null)
			{
				anim.CrossFade("Right_Impact");
			}
		}
		else if(anim.GetClip("Left_Impact")!=null)
		{
			anim.CrossFade("Left_Impact");
		}
		state = State.damage;
	}	
}
