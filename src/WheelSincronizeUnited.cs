/*
 * Drives every wheel of one car from a single component. Calculate runs every 0.12 s with a
 * per-instance offset. For each wheel it reads the ground hit, sets destY, starts or ends
 * skidmarks and counts grounded wheels. Afterwards it picks one car-wide surface particle system
 * from the last wheel's hit and slip. Update eases each wheel mesh toward destY and spins it.
 * ROCKS triggers toggle a rock spray and report through rocksChange.
 */
using UnityEngine;

public class WheelSincronizeUnited : MonoBehaviour {

    /// <summary>
    /// Called with true on entering a rocks trigger and false on leaving one.
    /// </summary>
    public delegate void RocksChange(bool start);

    /// <summary>
    /// Must hold at least one wheel, because Brake and the spin in Update read wheels[0] and
    /// grounded divides by the count.
    /// </summary>
    [SerializeField]
    private Wheel[] wheels;

    private WheelHit hit;

    private Vector3 lastPosition;

    [SerializeField]
    private float slipDist = 0.4f;
    [SerializeField]
    private GameObject slipObject;

    private ParticleSystem effectAsphalt, effectDirt, effectWood, effectWater;
    private float asphaltEmissionRate, dirtEmissionRate, woodEmissionRate, waterEmissionRate;

    // Efecto de particulas Activo
    private ParticleSystem activeEffect;

    private static float startTime = 0;

    /// <summary>
    /// Fraction of wheels touching ground at the last sample, from 0 to 1. Three of four gives
    /// 0.75.
    /// </summary>
    public float grounded { get; private set; }

    public float steerAngle { get; set; }

    private ParticleSystem rocks;
    private float rotation;

    public RocksChange rocksChange;

    void Start() {
        lastPosition = transform.position;
        hit = new WheelHit();

        effectAsphalt = (Instantiate(GM.effectAsphalt) as GameObject).particleSystem;
        // Each effect is parented to the car at its origin, so it follows without per-frame
        // positioning.
        effectAsphalt.transform.parent = transform;
        effectAsphalt.transform.localPosition = V3.zero;
        effectAsphalt.enableEmission = false;
        // Baseline rate that every sample scales from, rather than from the previously scaled
        // rate.
        asphaltEmissionRate = effectAsphalt.emissionRate;

        effectDirt = (Instantiate(GM.effectDirt) as GameObject).particleSystem;
        effectDirt.transform.parent = transform;
        effectDirt.transform.localPosition = V3.zero;
        effectDirt.enableEmission = false;
        dirtEmissionRate = effectDirt.emissionRate;

        effectWood = (Instantiate(GM.effectWood) as GameObject).particleSystem;
        effectWood.transform.parent = transform;
        effectWood.transform.localPosition = V3.zero;
        effectWood.enableEmission = false;
        woodEmissionRate = effectWood.emissionRate;

        effectWater = (Instantiate(GM.effectWater) as GameObject).particleSystem;
        effectWater.transform.parent = transform;
        effectWater.transform.localPosition = V3.zero;
        effectWater.enableEmission = false;
        waterEmissionRate = effectWater.emissionRate;

        rocks = (Instantiate(GM.effectRocks) as GameObject).particleSystem;
        rocks.transform.parent = transform;
        // Rocks spray from 0.2 behind the car's origin, turned -90° about x.
        rocks.transform.localPosition = new Vector3(0, 0, -0.2f);
        rocks.transform.localEulerAngles = new Vector3(-90f, 0, 0);
        rocks.enableEmission = false;

        for (int i = 0; i < wheels.Length; i++) {
            Wheel w = wheels[i];
            w.initY = w.gameObject.localPosition.y - w.collider.suspensionDistance;
            w.skidmarkDist = V3.down * 0.9f * w.collider.radius;
        }

        // Each new instance starts 0.015 seconds later than the one before, staggering the work
        // across cars; the delay wraps within the 0.12 second period.
        startTime = Mathf.Repeat(startTime + 0.015f, 0.12f);

        InvokeRepeating("Calculate", startTime, 0.12f);
    }

    void Calculate() {
        // Speed over the 0.12 s period, which relSpeed divides by GM.maxVel and caps at 1.
        float mag = ((transform.position - lastPosition) / 0.12f).magnitude;
        if (mag < 0f)
            mag = -mag;

        lastPosition = transform.position;
        float relSpeed = mag / GM.maxVel;

        if (relSpeed < -1f)
            relSpeed = -1f;
        else if (relSpeed > 1f)
            relSpeed = 1f;

        grounded = 0;
        float slip = 0;
        // gr and hit are overwritten for every wheel and slip for every grounded one. The effect
        // choice after the loop therefore reflects the last wheel.
        bool gr = false;
        for (int i = 0; i < wheels.Length; i++) {
            Wheel w = wheels[i];

            WheelCollider cr = w.collider;

            // Verifico si el wheel collider esta ground
            gr = cr.GetGroundHit(out hit);

            w.destY = w.gameObject.localPosition.y;

            if (gr) {
                grounded++;
                // Lowers the target by the centre's height above the contact beyond one radius. A
                // centre 0.5 above the contact with radius 0.4 lowers it by 0.1.
                w.destY -= Vector3.Dot((w.gameObject.position - hit.point), cr.transform.up) - cr.radius;

                slip = hit.sidewaysSlip;

                if (slip < 0f)
                    slip = -slip;

                if (slip > 1f) {
                    // lastSlipPos follows every skidding sample, so a new segment starts only when
                    // the contact moves more than slipDist between samples. That is above about
                    // 3.3 units/s for 0.4.
                    if ((Vector3.Distance(hit.point, w.lastSlipPos) > slipDist)) {

                        // Spawned at the contact with the prefab's own rotation, and the wheel's
                        // previous mark is released.
                        GameObject oTire = Instantiate(slipObject, hit.point, slipObject.transform.rotation) as GameObject;

                        //Skidmark Effect
                        if (w.tire != null)
                            w.tire.Release();
                        w.tire = oTire.GetComponent<Skidmark>();
                        w.tire.scale = w.slipSize;                        
                    }

                    w.lastSlipPos = hit.point;
                }

            } else {
                // initY already has suspensionDistance subtracted, so airborne wheels hang at full
                // travel below rest.
                w.destY = w.initY;
                if (w.tire != null) {
                    w.tire.Release();
                    w.tire = null;
                }
                // Any airborne wheel stops the car's shared effect.
                if (activeEffect != null) {
                    activeEffect.enableEmission = false;
                    activeEffect = null;
                }
            }
            if (w.tire != null) {
                // Ends the mark once the contact is slipDist from the last skid point. A wheel
                // still skidding has just set lastSlipPos, so it keeps its mark.
                if (Vector3.Distance(hit.point, w.lastSlipPos) > slipDist) {
                    w.tire.Release();
                    w.tire = null;
                    if (activeEffect != null) {
                        activeEffect.enableEmission = false;
                        activeEffect = null;
                    }
                }
            }
        }

        // If the last wheel is airborne, no effect is chosen this sample.
        if (gr) {
            // Efectos de particulas
            if (slip > 1f) {

                switch (hit.collider.tag) {
                    case TAG.ROAD_METAL:
                    case TAG.ROAD_ASPHALT:
                        // Switching surface turns the previous system off, so only one emits.
                        if (activeEffect != null && activeEffect != effectAsphalt)
                            activeEffect.enableEmission = false;
                        activeEffect = effectAsphalt;
                        activeEffect.enableEmission = true;
                        // Emission scales with speed, so at half GM.maxVel the asphalt rate is
                        // half the stored one.
                        activeEffect.emissionRate = asphaltEmissionRate * relSpeed;
                        break;
                    case TAG.ROAD_DIRT:
                        if (activeEffect != null && activeEffect != effectDirt)
                            activeEffect.enableEmission = false;
                        activeEffect = effectDirt;
                        activeEffect.enableEmission = true;
                        activeEffect.emissionRate = dirtEmissionRate * relSpeed;
                        break;
                    case TAG.ROAD_WOOD:
                        if (activeEffect != null && activeEffect != effectWood)
                            activeEffect.enableEmission = false;
                        activeEffect = effectWood;
                        activeEffect.enableEmission = true;
                        activeEffect.emissionRate = woodEmissionRate * relSpeed;
                        break;
                    // Water takes the active slot with emission off, which stops any other surface
                    // effect.
                    case TAG.WATER:
                        if (activeEffect != null && activeEffect != effectWater)
                            activeEffect.enableEmission = false;
                        activeEffect = effectWater;
                        activeEffect.enableEmission = false;
                        activeEffect.emissionRate = waterEmissionRate * relSpeed;
                        break;
                }
            } else if (hit.collider != null) {
                // Without a skid, only dirt (at half rate) and water change the effect. Other tags
                // leave it as it is.
                switch (hit.collider.tag) {
                    case TAG.ROAD_DIRT:
                        if (activeEffect != null && activeEffect != effectDirt)
                            activeEffect.enableEmission = false;
                        activeEffect = effectDirt;
                        activeEffect.enableEmission = true;
                        activeEffect.emissionRate = dirtEmissionRate * relSpeed * 0.5f;
                        break;
                    case TAG.WATER:
                        if (activeEffect != null && activeEffect != effectWater)
                            activeEffect.enableEmission = false;
                        activeEffect = effectWater;
                        activeEffect.enableEmission = false;
                        activeEffect.emissionRate = waterEmissionRate * relSpeed * 0.5f;
                        break;
                }
            }
        }

        grounded /= wheels.Length;

        lastPosition = transform.position;
    }

    public float Brake {
        // Reads the first wheel only; the setter keeps all colliders equal.
        get { return wheels[0].collider.brakeTorque; }
        set {
            for (int i = 0; i < wheels.Length; i++) {
                wheels[i].collider.brakeTorque = value;
            }
        }
    }

    void Update() {
        // One rotation serves all wheels and is spun from the first wheel's rpm.
        Quaternion steerEffect = Quaternion.Euler(rotation, steerAngle, 270f);

        // Moves by the ratio of frame time to fixed step, at most the whole way, so a long frame
        // cannot overshoot.
        float destdelta = Mathf.Clamp01(Time.deltaTime / Time.fixedDeltaTime);

        for (int i = 0; i < wheels.Length; i++) {
            Wheel w = wheels[i];
            Vector3 localPosition = w.gameObject.localPosition;
            // Each frame moves every wheel destdelta of its remaining gap toward destY.
            localPosition.y = (w.destY - localPosition.y) * destdelta + localPosition.y;
            w.gameObject.localPosition = localPosition;
            w.gameObject.rotation = w.collider.transform.rotation * steerEffect;
            if (w.tire != null) {
                // The skidmark is dragged 0.9 radius below the wheel centre.
                w.tire.transform.position = w.gameObject.position + w.skidmarkDist;
            }
        }

        // rpm × 6 turns revolutions per minute into degrees per second, so 100 rpm adds 600° a
        // second.
        rotation += wheels[0].collider.rpm * 6f * Time.deltaTime;
    }

    void OnTriggerEnter(Collider other) {
        switch (other.tag) {
            case TAG.ROCKS:
                rocks.Play();
                rocks.enableEmission = true;
                if (rocksChange != null) rocksChange(true);
                break;
        }
    }

    void OnTriggerExit(Collider other) {
        switch (other.tag) {
            case TAG.ROCKS:
                // Only emission stops, so particles already emitted live on.
                rocks.enableEmission = false;
                if (rocksChange != null) rocksChange(false);
                break;
        }
    }

    /// <summary>
    /// Per-wheel setup from the inspector, plus runtime state kept in the hidden fields.
    /// </summary>
    [System.Serializable]
    public class Wheel {
        public WheelCollider collider;
        public Transform gameObject;

        [HideInInspector]
        public Vector3 lastSlipPos;
        [HideInInspector]
        public Skidmark tire;
        [HideInInspector]
        public Vector3 skidmarkDist;
        [HideInInspector]
        public float destY;
        [HideInInspector]
        public float initY;

        public float slipSize = 0.05f;
    }
}
