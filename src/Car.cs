/*
 * Runs one racing car, player or AI, by keeping a target top speed (cVel) and target force
 * (cForce) and easing the applied speed cap sVel and force sForce toward them in each FixedUpdate.
 * Race start (GM.Start), touch input, turbos and power-up effects only change the targets;
 * FixedUpdate turns them into forward acceleration and a velocity clamp. Trigger and collision
 * handlers route checkpoints, out-of-bounds resets, power-up pickups, coins, diamonds and camera
 * zoom zones, and lower health. Turbo and power-up effects share cVel, cForce and coinMultiplier,
 * so starting or ending one can overwrite values the other set.
 */
using UnityEngine;
using System.Collections;

public class Car : MonoBehaviour
{
	/// <summary>
	/// Targets (cVel, cForce) and their smoothed applied values (sVel, sForce); FixedUpdate moves
	/// each s value part of the way toward its c value every step.
	/// </summary>
	float cVel, cForce, sVel, sForce;
	[HideInInspector]
	public float accelerationMag;
	float lastVelMag;
	
	/// <summary>
	/// Wheel set whose Brake this car writes and whose grounded factor scales the forward drive
	/// force.
	/// </summary>
	[SerializeField]
	WheelSincronizeUnited _wheels;
	/// <summary>
	/// Damage paths clamp it to 0..1, and each change made in this class is followed by a
	/// healthChange call.
	/// </summary>
	public float health { get; set; }
	public System.Action<float> healthChange { get; set; }
	
	public float maxVel { get; set; }
	public float force { get; set; }
	public float turboVel { get; set; }
	public float turboForce { get; set; }
	public float velMag { get; private set; }
	/// <summary>
	/// Speed as a fraction of the base top speed properties.speed*GM.maxVel, so it is 1 when moving
	/// at that speed; it also scales the bounce impulse on collision.
	/// </summary>
	public float velNormal { get; private set; }
	public WheelSincronizeUnited wheels { get { return _wheels; } }
	public Node currentNode { get; set; }
	
	int _lap;
	
	public delegate void NewLap(int lap);
    public NewLap newLap;

	/// <summary>
	/// Any assignment, even of the same value, raises newLap.
	/// </summary>
	public int lap {
		get {
			return _lap;
		}
		set { 
			_lap = value;
			if(newLap != null)
				newLap(value);
		}
	}
	
	[HideInInspector]
	public float distance;
	/// <summary>
	/// For AI cars FixedUpdate adds GM.maxVel*distAcc to the target speed, so a negative value
	/// slows the car, though never below zero.
	/// </summary>
	[HideInInspector]
	public float distAcc;
	
	[SerializeField]
	Transform turboEffect;
	/// <summary>
	/// Particle systems under turboEffect, or an empty array when none is set, so the loops that
	/// start and stop them need no null check.
	/// </summary>
	ParticleSystem[] turbosEffects;
	bool isTouchingWheel;
	bool started;
	[HideInInspector]
	public bool finishedRace;
	PowerUpUser powerUp;
	public delegate void OnUsePowerUp(PowerUpUser powerUp);
    public OnUsePowerUp onUsePowerUp;
	
	public VehicleProperties properties;
	[HideInInspector]
	public Transform minimap;
	[HideInInspector]
	public Animation anim;
	PlayerAnimation animationController;
	/// <summary>
	/// Seconds spent below speed 1 while trying to drive; past 4 the car is put back at
	/// currentNode.
	/// </summary>
	float trappedTime;

	byte _turbos;
	public byte turbos { get { return _turbos; } private set { _turbos = value; } }
	public AITarget aiTarget { get; set; }
	public int pathIndex { get; set; }
	public PowerUpActive powerUpEffect { get; private set; }
	public PowerUpActive powerUpTurbo { get; private set; }
	public bool disqualified { get; private set; }

    /// <summary>
    /// Cars start AI-driven; an AI car always counts as pressing and accelerates at race start
    /// without touch input.
    /// </summary>
    bool ai = true;
    public float torqueLookForce = 100;

    public int primaryCoin { get; set; }
    public int secondaryCoin { get; set; }
    public System.Action<int,GameObject> gotSecondaryCoin { get; set; }
    public System.Action changeSecondaryCoin { get; set; }
    /// <summary>
    /// Coins per pickup, set by the latest power-up effect or turbo and reset to 1 when either
    /// ends.
    /// </summary>
    int coinMultiplier = 1;

    public delegate void HardCollision(float forceMagnitude, Vector3 collisionPosition);
    public HardCollision hardCollision;

    public System.Action Disqualify;
    /// <summary>
    /// Hooks race start here, matched by the removal in OnDestroy; invoking Disqualify runs
    /// DisqualifyCall.
    /// </summary>
    void Awake()
    {
        GM.Start += StartRace;
        animationController = GetComponent<PlayerAnimation>();
        Disqualify += DisqualifyCall;
        turbos = 0;
    }

    void OnDestroy()
    {
        GM.Start -= StartRace;
        GM.TouchWheel -= SetTouch;
    }

	// Use this for initialization
	void Start () {
		// Base and turbo speed and force both start from properties. cVel is set, but cForce stays
		// 0 and the brake is high, so the car holds still until Accelerate runs at race start or
		// on touch.
		float def = properties.speed; 
		turboVel = def;
		maxVel = def;
		
		def = properties.acceleration;
		turboForce = def;
		force = def;
		
		cVel = maxVel*GM.maxVel;
        cForce = 0;

        _wheels.Brake = 10000;
		if(turboEffect!=null)
			turbosEffects = turboEffect.GetComponentsInChildren<ParticleSystem>(true);
		else
			turbosEffects = new ParticleSystem[0];
		
        foreach(ParticleSystem p in turbosEffects)
        {
            p.Stop();
        }
		
		health = properties.health;
		if(healthChange!=null)
			healthChange(health);
		inTurbo = false;
	}
	
	/// <summary>
	/// Releases the brake and sets the target force from the current force; the speed target is
	/// left to the caller.
	/// </summary>
	void Accelerate()
	{
		_wheels.Brake = 0;
		cForce = force*(GM.carForce);
	}
	
	public bool inTurbo { get; private set; }

    public System.Action<bool> SetAICallBack;
    public bool AI
    {
        get
        {
            return ai;
        }
        set
        {
            ai = value;
            if (SetAICallBack != null)
                SetAICallBack(value);
        }
    }

    // Update is called once per frame
	void Update () 
	{
        // Touch input only matters for a player car, and GM.controlEnabled being false cancels
        // pressing for every car.
        bool isPressing = true;
        if (!ai)
        {
            if (Input.GetMouseButton(0))
                isPressing = true;
            else
                isPressing = false;
        }

        if (!GM.controlEnabled)
            isPressing = false;

        if (started && powerUpEffect==null && isPressing)
        {
			// Example: at speed 0.5 for 60 frames of 1/60 s trappedTime reaches 1; the car must
			// stay below speed 1 for more than 4 s in a row to be repositioned, and any faster
			// frame resets the count.
			if(velMag<1)
			{
				trappedTime+=Time.deltaTime;
				if(trappedTime>4) 
				{
					RepositionAt(currentNode.node);
					trappedTime = 0;
				}
			}
			else
				trappedTime = 0;
        }
		
		// Race time accumulates into properties.time once GM.startTime is positive and until
		// finishedRace is set.
		if(!finishedRace && GM.startTime>0)
			properties.time+=Time.deltaTime;
	}
	
	void FixedUpdate()
	{
		float dT = Time.fixedDeltaTime;
		accelerationMag = (velMag - lastVelMag) / dT;
		lastVelMag = velMag;
		
        // AI cars aim for an extra GM.maxVel*(GM.aIVelMulti + distAcc), floored at 0; player cars
        // use cVel unchanged.
        float cVelF = cVel;
        if (ai)
        {
            cVelF += GM.maxVel * GM.aIVelMulti + GM.maxVel * distAcc;
            if (cVelF < 0)
                cVelF = 0;
        }
        // Easing: each step moves sForce a fraction dT of the way to cForce, and sVel a fraction
        // 2*dT toward cVelF, jumping straight to the target if that fraction exceeds 1. Example
        // with dT=0.02: sForce 0 toward 10 becomes 0.2; sVel 0 toward 30 becomes 1.2.
        sForce = dT < 0 ? sForce : dT>1? cForce : (cForce - sForce) * dT + sForce;
        sVel = dT * 2 < 0 ? sVel : dT * 2 > 1 ? cVelF : (cVelF - sVel) * dT * 2 + sVel;

        bool isPressing = true;
        // A power-up effect with drift below 0.1 stops the drive force and only pushes 1 unit/s²
        // along the current direction of travel.
        if (powerUpEffect != null && powerUpEffect.descriptor.drift<0.1f)
        {
			rigidbody.AddForce(rigidbody.velocity.normalized, ForceMode.Acceleration);
            isPressing = false;
        }
        if (!GM.controlEnabled)
            isPressing = false;
        if (isPressing)
            rigidbody.AddRelativeForce(V3.forward * _wheels.grounded * sForce, ForceMode.Acceleration);
		velMag = rigidbody.velocity.magnitude;
		// Hard speed cap: velocity above sVel is scaled back to sVel, keeping its direction.
		if(velMag>sVel)
			rigidbody.velocity = rigidbody.velocity.normalized*sVel;
		
		velNormal = velMag / (properties.speed * GM.maxVel);
        // With no target force the brake closes a 0.1*dT share of its gap to 100000 per step; at
        // dT=0.02 a brake of 0 rises to 200 after one step.
        if (cForce < 0.01f)
        {
            _wheels.Brake = (100000 - _wheels.Brake) * Time.fixedDeltaTime* 0.1f + _wheels.Brake;
        }
    }

    /// <summary>
    /// Dispatches on the trigger's tag; the camera zoom tags are checked in a second switch after
    /// it, which the OUT case skips when currentNode is null.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
    	switch(other.tag)
    	{
    		case "CP":
    		if(GM.carInCheckpoint!=null)
    			GM.carInCheckpoint(this,other);
    		break;
    		case "OUT":
			if (currentNode == null)
				return;
			RepositionAt(currentNode.node);
    		break;
    		case "PU":
            PowerUpIten powerUpItem = other.GetComponent<PowerUpIten>();
            if (powerUpItem == null)
                break;
            // Only one power-up is held: a new pickup destroys the one already held.
            if (powerUp != null)
            {
                powerUp.DestroyPU();
            }
            // Weighted pick: each curve in GM.powerUpChances gives one power-up's weight at the
            // car's race position divided by the field size, and a random roll in [0, total] is
            // walked through the cumulative weights. Example: weights 0, 2, 1 give total 3; a roll
            // of 2.5 passes 0 and 2 and stops at index 2. A result of 0 becomes 1, so index 0 is
            // never handed out.
            int puIndex = 0;
            float pos = (float)GM.positionsDic[this] / (float)GM.cars.Length;
            float maxChance = 0;
            AnimationCurve[] curves = GM.powerUpChances;
            for (int i = 0; i < curves.Length; i++)
            {
                maxChance += curves[i].Evaluate(pos);
            }
            float chanceTotal = Random.Range(0, maxChance);
            maxChance = 0;
            for (int i = 0; i < curves.Length; i++)
            {
                maxChance += curves[i].Evaluate(pos);
                if (chanceTotal < maxChance)
                {
                    puIndex = i;
                    break;
                }
            }
            if (puIndex == 0)
                puIndex++;

            powerUp = PowerUpUser.Create(puIndex, transform, V3.back * 0.5f);
            // Only the main car updates the power-up icon.
            if (this == GM.mainCar)
            {
                if (GM.SetPowerUpIcon != null)
                    GM.SetPowerUpIcon(puIndex);
            }
    		break;
    		case "PUA":
    		var pui = other.GetComponent<PowerUpGround>();
    		if(pui == null)
   	 			break;
			AddPowerUpEffect(pui.Activate(this));
    		break;
    		// Only the main car earns money, doubled when Money.DoubleCoins is set and saved to
    		// GhostPrefs at once; every car still destroys the coin and spawns the effect below.
    		case "C":
    		if(this == GM.mainCar)
            {
                var mul = coinMultiplier;
                primaryCoin += mul;
                Money.GameMoney += Money.DoubleCoins ? mul * 2 : mul;
                GhostPrefs.SetInt("Money",Money.GameMoney);
                GM.GotCoin(other.gameObject);
                // Each milestone message shows once, tracked by its GhostPrefs flag, and the
                // else-if chain shows at most one per coin. The localized text falls back to a
                // fixed string when missing, and a font is looked up only when the entry names
                // one.
                if (Money.GameMoney > 1200 && GhostPrefs.GetInt("M1200", 0)==0)
                {
                    GhostPrefs.SetInt("M1200", 1);
                    var texts = LocalizationManager.GetText("cong200");
                    Font font = null;
                    if(texts!=null && !string.IsNullOrEmpty(texts.font))
                    {
                        font = FontStore.GetFont(texts.font);
                    }
                    PopupInGame.AddMessage(StringHelper.StringBreaker(texts == null ? "Congratulations, you got more than 1200 coins. You can buy better equipment." : texts.text, 40, LocalizationManager.UseLanguage == SystemLanguage.Arabic), font);
                }
                else if (Money.GameMoney > 1600 && GhostPrefs.GetInt("M1600", 0) == 0)
                {
                    GhostPrefs.SetInt("M1600", 1);
                    var texts = LocalizationManager.GetText("cong600");
                    Font font = null;
                    if (texts != null && !string.IsNullOrEmpty(texts.font))
                    {
                        font = FontStore.GetFont(texts.font);
                    }
                    PopupInGame.AddMessage(StringHelper.StringBreaker(texts == null ? "Congratulations, you got more than 600 coins. You can buy better equipment." : texts.text, 40, LocalizationManager.UseLanguage == SystemLanguage.Arabic), font);
                }
                else if (Money.GameMoney > 1900 && GhostPrefs.GetInt("M1900", 0) == 0)
                {
                    GhostPrefs.SetInt("M1900", 1);
                    var texts = LocalizationManager.GetText("cong900");
                    Font font = null;
                    if (texts != null && !string.IsNullOrEmpty(texts.font))
                    {
                        font = FontStore.GetFont(texts.font);
                    }
                    PopupInGame.AddMessage(StringHelper.StringBreaker(texts == null ? "Congratulations, you got more than 900 coins. You can buy better equipment." : texts.text, 40, LocalizationManager.UseLanguage == SystemLanguage.Arabic), font);
                }
                else if (Money.GameMoney > 10000 && GhostPrefs.GetInt("M10000", 0) == 0)
                {
                    GhostPrefs.SetInt("M10000", 1);
                    Money.MoneyAchievement();
                }
            }
			Destroy(other.gameObject);
			// The pickup effect object is destroyed after 1 second.
			Destroy((GameObject.Instantiate(GM.effectCoin, other.transform.position, transform.rotation) as GameObject),1);
    		break;
    		case "D":
            // Unlike coins, diamonds stay in place when a car other than the main car touches
            // them.
            if (this == GM.mainCar)
            {
                secondaryCoin++;
                Money.GameDiamonds += Money.DoubleDiamonds ? 2 : 1;
                if (gotSecondaryCoin != null)
                    gotSecondaryCoin(1, other.gameObject);
                Destroy(other.gameObject);
                Destroy((GameObject.Instantiate(GM.effectDiamond, other.transform.position, transform.rotation) as GameObject), 1);
            }
    		break;
			case "Oil":
			break;
    	}

        // Zoom zones act only for player-driven cars and only when a listener is set.
        if (!ai && GM.FarCamZoom != null)
        {
            switch (other.tag)
            {
                case "CZI":
                    GM.FarCamZoom(Cam.Zoom.close);
                    break;
                case "CZO":
                    GM.FarCamZoom(Cam.Zoom.far);
                    break;
                case "CZN":
                    GM.FarCamZoom(Cam.Zoom.normal);
                    break;
            }
        }
    }

    /// <summary>
    /// Only layers 15, 8 and 18 are handled; any other layer is ignored.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        switch (collision.gameObject.layer)
        {
            case 15:
                // Minus the local z of the contact normal: 1 when the normal points straight
                // against the car's forward axis, 0 when it is side-on, so glancing hits give
                // little push.
                float angle = -transform.InverseTransformDirection(collision.contacts[0].normal).z;
                rigidbody.AddForce(Vector3.Reflect(transform.forward, collision.contacts[0].normal) * 7000 * velNormal * angle, ForceMode.Impulse);
                // Applied speed and force drop by 25%, and FixedUpdate then eases them back toward
                // cVel and cForce.
                sForce *= 0.75f;
                sVel *= 0.75f;
                float collisionStr = collision.relativeVelocity.magnitude;
                if (collisionStr > 5.5f && animationController != null && collision.contacts.Length>0)
                {
                    animationController.CollisionPosition(collision.contacts[0].point);
                }
                // Hits above relative speed 2 go to hardCollision; above 5.5 a hit animation also
                // plays.
                if (collisionStr>2 && hardCollision!=null)
                {
                    hardCollision(collisionStr, collision.contacts[0].point);
                }
                health = Mathf.Clamp01(health-0.0011f);

                if(healthChange!=null)
                    healthChange(health);
                break;
            case 8:
                if (collision.relativeVelocity.magnitude > 5.5f && animationController != null && collision.contacts.Length > 0)
                {
                    animationController.CollisionPosition(collision.contacts[0].point);
                }
                health = Mathf.Clamp01(health - 0.00022f);

                if (healthChange != null)
                    healthChange(health);
                break;
            // Ground power-ups act through solid contact here as well as through the PUA trigger.
            case 18:
                switch (collision.gameObject.tag)
                {
                    case "PUA":
                        var pui = collision.gameObject.GetComponent<PowerUpGround>();
                        if (pui == null)
                            break;
                        AddPowerUpEffect(pui.Activate(this));
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Fades the minimap marker to alpha 0.5 with iTween.
    /// </summary>
    void DisqualifyCall()
    {
        disqualified = true;
        if (minimap != null)
        {
            iTween.ColorTo(minimap.gameObject, iTween.Hash("a", 0.5f));
        }
    }

    /// <summary>
    /// Places and turns the car at point and zeroes its linear velocity; angular velocity is not
    /// changed here.
    /// </summary>
    public void RepositionAt(Transform point)
    {
        transform.position = point.position;
        transform.rotation = point.rotation;
        rigidbody.velocity = Vector3.zero;
        GM.SetWheelRotation(new Vector3(point.forward.x, point.forward.z, 0));
    }

    /// <summary>
    /// Coroutine: after 0.5 s frees rotation, restores the speed and force targets, applying an
    /// active power-up effect's speed factor, then accelerates.
    /// </summary>
    IEnumerator WaitDamage()
    {
        yield return new WaitForSeconds(0.5f);
        rigidbody.freezeRotation = false;
        cVel = maxVel;
        if(powerUpEffect!=null)
			cVel*=powerUpEffect.descriptor.SetMaxVel(cVel);
        cForce = force * GM.carForce * GM.maxVel;
        Accelerate();
    }

    public bool ActivateTurboFunction()
    {
        // turbos is a byte, so it is only decremented above 0. The return value reports whether
        // any turbo remains.
        if (turbos > 0)
            turbos--;
        // Target and applied values are set together, so turbo takes effect at once instead of
        // easing in.
        cVel = sVel = turboVel * GM.maxVelTurbo;
		if(powerUpTurbo !=null)
			cVel*=powerUpTurbo.descriptor.SetMaxVel(cVel);
        cForce = sForce = turboForce * GM.carForceTurbo;
        Accelerate();
        // Each call starts its own StopTurbo, which ends the turbo properties.turboTime seconds
        // later.
        StartCoroutine(StopTurbo());
        foreach(ParticleSystem p in turbosEffects)
        {
            p.Play();
        }
        if (activateTurbo != null)
            activateTurbo();
        inTurbo = true;

        return turbos > 0;
    }

    /// <summary>
    /// Returns the targets to normal, keeping a turbo power-up's speed factor; sVel and sForce then
    /// ease down from turbo values.
    /// </summary>
    IEnumerator StopTurbo()
    {
        yield return new WaitForSeconds(properties.turboTime);
        rigidbody.freezeRotation = false;
        cVel = maxVel*GM.maxVel;
		if(powerUpTurbo !=null)
			cVel*=powerUpTurbo.descriptor.SetMaxVel(cVel);
        cForce = force * GM.carForce;
        foreach(ParticleSystem p in turbosEffects)
        {	
            p.Stop();
        }
        if (deactivateTurbo != null)
            deactivateTurbo();
        inTurbo = false;
        Accelerate();
    }
    public delegate void ActivateTurbo();
    public delegate void DeactivateTurbo();
    public ActivateTurbo activateTurbo;
    public DeactivateTurbo deactivateTurbo;

    /// <summary>
    /// Assigns and tests the touch state in one step. Releasing sets the target force to 0, which
    /// makes FixedUpdate raise the brake; touching before race start only records the state, which
    /// StartRace then uses.
    /// </summary>
    public void SetTouch(bool touch)
    {
        if ((isTouchingWheel = touch))
        {
            if(started)
            	Accelerate();
        }
        else
            cForce = 0;
    }
	
	/// <summary>
	/// Moves the center of mass to the local origin before driving begins.
	/// </summary>
	void StartRace()
	{
        Vector3 v = V3.zero;
        v.y = -0;
		rigidbody.centerOfMass = v;
		started = true;
        if (isTouchingWheel || ai)
            Accelerate();
	}

    /// <summary>
    /// Releases the held power-up, reports it to onUsePowerUp, then drops the reference so it
    /// cannot be used twice.
    /// </summary>
    public void UsePowerUp()
    {
        if (powerUp == null)
            return;
        powerUp.Release();
        if (onUsePowerUp != null)
            onUsePowerUp(powerUp);
        powerUp = null;
    }
    /// <summary>
    /// Destroys any held power-up, then spawns the new one at the car's origin rather than behind
    /// it as pickups are, and releases it at once.
    /// </summary>
    public void CreateAndUsepowerUp(int powerUpIndex)
    {
        if (powerUp != null)
        {
            powerUp.DestroyPU();
        }
        powerUp = PowerUpUser.Create(powerUpIndex, transform, V3.zero);
        powerUp.Release();
        powerUp = null;
    }
    public bool HavePowerUp
    {
        get
        {
            if (powerUp == null)
                return false;
            return powerUp.CanRelease;
        }
    }

    public int PowerUpDirection
    {
        get
        {
            if (powerUp == null)
                return 0;
            return powerUp.ReleaseDirection;
        }
    }

    /// <summary>
    /// End-of-effect callback passed to StartEffect; the speed target is restored only when no
    /// turbo power-up is active, since that turbo then sets cVel.
    /// </summary>
    void RemoveEffect()
    {
		if(powerUpTurbo == null)
			cVel = powerUpEffect.descriptor.RecoverMaxVel();
        powerUpEffect = null;
        coinMultiplier = 1;
    }

	/// <summary>
	/// End-of-turbo callback; StopAllCoroutines also cancels any pending StopTurbo and every other
	/// coroutine on this component before the targets are reset.
	/// </summary>
	void RemoveEffectTurbo()
    {
		if(powerUpTurbo == null)
			return;
		cVel = powerUpTurbo.descriptor.RecoverMaxVel();
        powerUpTurbo = null;
        StopAllCoroutines();
        rigidbody.freezeRotation = false;
        cVel = maxVel * GM.maxVel;
        cForce = force * GM.carForce;
        coinMultiplier = 1;
        foreach (ParticleSystem p in turbosEffects)
        {
            p.Stop();
        }


        if (deactivateTurbo != null)
            deactivateTurbo();
        inTurbo = false;
        Accelerate();
    }
	
    /// <summary>
    /// GM.CarBoxCollider fires for every effect. A turbo effect replaces any turbo and a removable
    /// normal effect, then runs ActivateTurboFunction; a normal effect replaces both current
    /// effects.
    /// </summary>
    public void AddPowerUpEffect(PowerUpActive pue)
    {
        if (GM.CarBoxCollider != null)
            GM.CarBoxCollider(this);
        if (pue.descriptor.turbo)
        {
            if (powerUpEffect != null && powerUpEffect.descriptor.removable)
            {
                powerUpEffect.DestroyEffectIm();
            }
            if (powerUpTurbo != null)
            {
                powerUpTurbo.DestroyEffectIm();
            }
            powerUpTurbo = pue;
            // SetMaxVel's result scales the current speed target.
            cVel*= powerUpTurbo.descriptor.SetMaxVel(cVel);
            powerUpTurbo.StartEffect(RemoveEffectTurbo);
            // The latest effect's multiplier replaces the current one and is reset to 1 by
            // RemoveEffectTurbo.
            coinMultiplier = powerUpTurbo.descriptor.coinMultipliter;

            if (powerUpTurbo.descriptor.damage)
            {
                if (animationController != null)
                {
                    animationController.Damage(powerUpTurbo.descriptor.time);
                }
                // A damaging effect costs 0.00044 health.
                health = Mathf.Clamp01(health - 0.00044f);

                if (healthChange != null)
                    healthChange(health);
            }
            ActivateTurboFunction();
        }
        else
        {
            if(powerUpTurbo!=null)
            {
                powerUpTurbo.DestroyEffectIm();
            }
            if (powerUpEffect != null)
            {
                powerUpEffect.DestroyEffectIm();
            }
            powerUpEffect = pue;
            cVel*= powerUpEffect.descriptor.SetMaxVel(cVel);
            powerUpEffect.StartEffect(RemoveEffect);
            coinMultiplier = powerUpEffect.descriptor.coinMultipliter;
            if (powerUpEffect.descriptor.damage)
            {
                if (animationController != null)
                {
                    animationController.Damage(powerUpEffect.descriptor.time);
                }
                health = Mathf.Clamp01(health - 0.00044f);

                if (healthChange != null)
                    healthChange(health);
            }

        }
    }
}
