/*
 * Keeps a wheel mesh in step with its WheelCollider and drives its skid effects. Every 0.1 s,
 * CalculatePos reads the ground hit, sets the target height destY, starts or ends skidmarks,
 * chooses one surface emitter and sets the skid volume. Each LateUpdate eases the mesh toward
 * destY, spins and steers it, and carries the skidmark and emitter along. CalculatePos resets
 * passCount and LateUpdate counts it up, so the easing restarts after every sample.
 */
using UnityEngine;

public class WheelSincronize : MonoBehaviour {
    public WheelCollider CorrespondingCollider;
    public GameObject SlipPrefab;
    /// <summary>
    /// World distance a contact may move from the last skid point before the current skidmark ends
    /// or a new one begins.
    /// </summary>
    public float slipDist = 0.4f;
    private Vector3 lastSlipPos = Vector3.zero;

    public float slipSize = 0.05f;

    public float rotationValue;

    private Skidmark tire;

    public WheelHit hit;

    private Vector3 skidmarkDist;

    public bool isGrounded { get; private set; }

    /// <summary>
    /// These per-wheel copies do the emitting. The o-prefixed fields are the GM prefabs' emitters,
    /// which are only read as baseline energies so scaling does not compound.
    /// </summary>
    private ParticleEmitter effectAsphalt, effectDirt, effectWood, effectWater;
    private ParticleEmitter oEffectAsphalt, oEffectDirt, oEffectWood, oEffectWater;

    // Efecto de particulas Activo
    private ParticleEmitter activeEffect;

    public float steerAngle { get; set; }

    private Vector3 lastPosition;

    void Awake() {
        hit = new WheelHit();
        thisTransform = transform;
        // The skid sound stays off until a slide begins.
        if (audio != null)
            audio.enabled = false;
        // Effects and skidmarks sit 0.9 radius below the wheel centre, near the tyre's contact.
        skidmarkDist = Vector3.down * 0.9f * CorrespondingCollider.radius;
        initY = transform.localPosition.y;
    }

    void Start() {
        effectAsphalt = (Instantiate(GM.effectAsphalt) as GameObject).particleEmitter;
        effectAsphalt.emit = false;
        effectDirt = (Instantiate(GM.effectDirt) as GameObject).particleEmitter;
        effectDirt.emit = false;
        effectWood = (Instantiate(GM.effectWood) as GameObject).particleEmitter;
        effectWood.emit = false;
        effectWater = (Instantiate(GM.effectWater) as GameObject).particleEmitter;
        effectWater.emit = false;

        oEffectAsphalt = GM.effectAsphalt.particleEmitter;
        oEffectDirt = GM.effectDirt.particleEmitter;
        oEffectWood = GM.effectWood.particleEmitter;
        oEffectWater = GM.effectWater.particleEmitter;

        lastPosition = transform.position;

        InvokeRepeating("CalculatePos", 0f, 0.1f);
        // This is the fraction of a 0.1 s sample that one fixed step covers. With fixedDeltaTime
        // at 0.02 it is 0.2.
        pass = Time.fixedDeltaTime / 0.1f;
    }

    void CalculatePos() {
        isGrounded = CorrespondingCollider.GetGroundHit(out hit);

        destY = thisTransform.localPosition.y;

        if (isGrounded) {
            // Lowers the target by how far the wheel centre sits above the contact beyond one
            // radius. A centre 0.5 above the hit with radius 0.4 lowers it by 0.1, putting the
            // tyre on the ground.
            destY -= Vector3.Dot((transform.position - hit.point), CorrespondingCollider.transform.up) - CorrespondingCollider.radius;

            // Speed over the 0.1 s sample. relSpeed divides it by GM.maxVel and caps it at 1.
            float mag = ((transform.position - lastPosition) / 0.1f).magnitude;
            if (mag < 0f)
                mag = -mag;

            lastPosition = transform.position;
            float relSpeed = mag / GM.maxVel;

            if (relSpeed < -1f)
                relSpeed = -1f;
            else if (relSpeed > 1f)
                relSpeed = 1f;

            float slip = hit.sidewaysSlip;
            if (slip < 0f)
                slip = -slip;

            // Sideways slip above 1 in either direction counts as a skid.
            if (slip > 1f) {
                // lastSlipPos follows each skidding sample. During a continuous skid, a new
                // segment therefore starts only when the contact jumps more than slipDist in 0.1
                // s, which is 4 units/s for 0.4.
                if ((Vector3.Distance(hit.point, lastSlipPos) > slipDist) || tire == null) {

                    GameObject oTire = Instantiate(SlipPrefab) as GameObject;

                    //Skidmark Effect
                    if(tire != null)
                        tire.Release();
                    tire = oTire.GetComponent<Skidmark>();
                    // Kept inactive until the end of this sample, where it is switched on.
                    oTire.SetActive(false);
                    tire.scale = slipSize;

                    if (audio != null) {
                        audio.enabled = true;
                        // A random start point keeps repeated skids from sounding identical. A
                        // clip must be assigned.
                        audio.time = Random.Range(0f, audio.clip.length);
                        audio.Play();
                    }
                }

                lastSlipPos = hit.point;

                float volume = 0.25f;

                switch (hit.collider.tag) {
                    case TAG.ROAD_METAL:
                    case TAG.ROAD_ASPHALT:
                        volume = 0.5f;
                        // Only one emitter runs, because the previous one is turned off before
                        // another takes the slot.
                        if (activeEffect != null && activeEffect != effectAsphalt)
                            activeEffect.emit = false;
                        activeEffect = effectAsphalt;
                        activeEffect.emit = true;
                        activeEffect.transform.position = transform.position + skidmarkDist;
                        // Asphalt smoke scales with slip squared, so slip 2 gives four times the
                        // prefab energy, capped at 20.
                        activeEffect.minEnergy = Mathf.Clamp(oEffectAsphalt.minEnergy * (slip * slip), 0f, 20f);
                        activeEffect.maxEnergy = Mathf.Clamp(oEffectAsphalt.maxEnergy * (slip * slip), 0f, 20f);
                        break;
                    case TAG.ROAD_DIRT:
                        volume = 0.01f;
                        if (activeEffect != null && activeEffect != effectDirt)
                            activeEffect.emit = false;
                        activeEffect = effectDirt;
                        activeEffect.emit = true;
                        activeEffect.transform.position = transform.position + skidmarkDist;
                        activeEffect.minEnergy = oEffectDirt.minEnergy * relSpeed;
                        activeEffect.maxEnergy = oEffectDirt.maxEnergy * relSpeed;
                        break;
                    case TAG.ROAD_WOOD:
                        volume = 0.1f;
                        if (activeEffect != null && activeEffect != effectWood)
                            activeEffect.emit = false;
                        activeEffect = effectWood;
                        activeEffect.emit = true;
                        activeEffect.transform.position = transform.position + skidmarkDist;
                        activeEffect.minEnergy = oEffectWood.minEnergy * relSpeed;
                        activeEffect.maxEnergy = oEffectWood.maxEnergy * relSpeed;
                        break;
                    case TAG.WATER:
                        volume = 0f;
                        if (activeEffect != null && activeEffect != effectWater)
                            activeEffect.emit = false;
                        activeEffect = effectWater;
                        // Water emits one burst per sample through Emit instead of emitting
                        // continuously.
                        activeEffect.emit = false;
                        activeEffect.transform.position = transform.position + skidmarkDist;
                        activeEffect.minEnergy = oEffectWater.minEnergy * relSpeed;
                        activeEffect.maxEnergy = oEffectWater.maxEnergy * relSpeed;
                        activeEffect.Emit();
                        break;
                }
                if (audio != null) {
                    // Grows as slip passes 1. Asphalt at slip 1.8 gives 0.8 × 0.5 × 0.5 = 0.2
                    // before the two global volume factors. Water is silent, and other tags use
                    // 0.25.
                    audio.volume = (slip - 1f) * volume * 0.5f * SoundEffectInGame.Volume * SoundEffectsStatic.Volume;
                }
            } else if (hit.collider != null){
                // Without a skid, only dirt and water raise particles, at half the skid energy. On
                // other tags the current emitter is left as it is.
                switch (hit.collider.tag) {
                    case TAG.ROAD_DIRT:
                        if (activeEffect != null && activeEffect != effectDirt)
                            activeEffect.emit = false;
                        activeEffect = effectDirt;
                        activeEffect.transform.position = transform.position + skidmarkDist;
                        activeEffect.emit = true;
                        activeEffect.minEnergy = oEffectDirt.minEnergy * relSpeed * 0.5f;
                        activeEffect.maxEnergy = oEffectDirt.maxEnergy * relSpeed * 0.5f;
                        break;
                    case TAG.WATER:
                        if (activeEffect != null && activeEffect != effectWater)
                            activeEffect.emit = false;
                        activeEffect = effectWater;
                        activeEffect.transform.position = transform.position + skidmarkDist;
                        activeEffect.emit = false;
                        activeEffect.minEnergy = oEffectWater.minEnergy * relSpeed * 0.5f;
                        activeEffect.maxEnergy = oEffectWater.maxEnergy * relSpeed * 0.5f;
                        activeEffect.Emit();
                        break;
                }
            }
        } else {
            if (audio != null && audio.enabled)
                audio.enabled = false;
            // Airborne wheels hang at full suspension travel below their rest height, and any
            // skidmark and emitter end.
            destY = initY - CorrespondingCollider.suspensionDistance;
            lastPosition = transform.position;
            if (tire != null) {
                tire.Release();
                tire = null;
            }
            if (activeEffect != null) {
                activeEffect.emit = false;
                activeEffect = null;
            }
        }
        if (tire != null) {
            tire.gameObject.SetActive(true);
            // Once the contact is slipDist away from the last skid point, the mark and emitter
            // end. While skidding, lastSlipPos was just set, so they are kept.
            if (Vector3.Distance(hit.point, lastSlipPos) > slipDist) {
                tire.Release();
                tire = null;
                if (activeEffect != null) {
                    activeEffect.emit = false;
                    activeEffect = null;
                }
            }
        }

        // Restarts the LateUpdate easing toward the new target.
        passCount = 0;
    }
    
    private float pass;
    private int passCount;

    private float destY;
    private float initY;

    private Transform thisTransform;

    void LateUpdate() {
        if (tire != null) {
            tire.transform.position = transform.position + skidmarkDist;
        }
        if (activeEffect != null) {
            activeEffect.transform.position = transform.position + skidmarkDist;
        }
        passCount++;
        Vector3 localPosition = thisTransform.localPosition;
        // Moves pass × passCount of the remaining gap. With pass at 0.2, the first frame after a
        // sample moves 20% and the next 40%.
        localPosition.y = (destY - localPosition.y) * (pass * passCount) + localPosition.y;
        thisTransform.localPosition = localPosition;
        // The 270° roll about z orients the mesh, rotationValue spins it and steerAngle turns it.
        transform.rotation = CorrespondingCollider.transform.rotation * Quaternion.Euler(rotationValue, steerAngle, 270f);

        // rpm × 6 is degrees per second (360 / 60), so 100 rpm adds 600° each second.
        rotationValue += CorrespondingCollider.rpm * 6f * Time.deltaTime;
    }
}
