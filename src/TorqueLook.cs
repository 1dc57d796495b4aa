/*
 * Steers a car by yaw torque on each physics step. AI cars aim at their AITarget and are pushed
 * away from other cars within 5 units. The player's car blends the direction received through
 * GM.SetWheelRotation with the target direction according to speed. The cross product of forward
 * and the desired direction goes through a proportional-only VectorPid, and only its y part is
 * applied.
 */
using UnityEngine;

public class TorqueLook : MonoBehaviour {
    private Vector3 direction;
    private Vector3 backDir;
    private float force;
    private Car car;
    private AITarget aiTarget;

    private VectorPid headingController = new VectorPid(60f, 0f, 0f);

    public float angle { get; set; }

    void Awake() {
        GM.Start += StartRunning;
        car = GetComponent<Car>();
        car.SetAICallBack += SetAI;
    }

    /// <summary>
    /// AI cars stop listening to camera and wheel input and get gain 80, while player cars listen
    /// and get gain 40. Until this runs, the gain is 60.
    /// </summary>
    void SetAI(bool ai) {
        if (ai) {
            GM.SetCamera -= SetCamera;
            GM.SetWheelRotation -= SetWheelRotation;
            headingController = new VectorPid(80f, 0f, 0f);
        } else {
            GM.SetCamera += SetCamera;
            GM.SetWheelRotation += SetWheelRotation;
            headingController = new VectorPid(40f, 0f, 0f);
        }
    }

	//Initializes
	void Start () {
        direction = transform.forward;
        GM.SetWheelRotation(new Vector3(direction.x, direction.z, 0));

		// Torque stays tiny until GM.Start sets the car's real force.
		force = 0.01f;
	}

	void OnDestroy () {
		GM.SetCamera -= SetCamera;
		GM.SetWheelRotation -= SetWheelRotation;
        GM.Start -= StartRunning;
        car.SetAICallBack -= SetAI;
	}

    void StartRunning() {
        force = car.torqueLookForce;
    }

	void FixedUpdate () {
        if (aiTarget == null) {
            // The target is created on the first physics step and shared with the car.
            car.aiTarget = aiTarget = AITarget.Create(GM.mainPath, transform);
            aiTarget.car = car;
        }

        if (car.AI) {
            direction = Vector3.Normalize(aiTarget.transform.position - transform.position);

            int neigThink = 0;
            Vector3 result = Vector3.zero;
            Car[] cars = GM.cars;
            for (int j = cars.Length, i = 0; i < j; i++) {
                Car c = cars[i];
                if (c == this.car)
                    continue;
                float mag = Vector3.Distance(transform.position, c.transform.position);
                if (mag > 5f)
                    continue;
                // Closer cars push harder, since the weight is (5 - distance) cubed. A car 3 units
                // away gives 2³ = 8 times its 3-unit offset, 24, and with only that neighbour the
                // 0.01 factor adds 0.24 to the unit direction.
                mag = 5f - mag;
                result += (transform.position - c.transform.position) * mag * mag * mag;
                neigThink++;
            }
            Vector3 avoidNeigs = Vector3.zero;
            int countNeigThink = 0;
            if (neigThink > 0) {
                avoidNeigs += result / (float)(neigThink) * 0.01f;
                countNeigThink++;
            }

            if (countNeigThink > 1)
                avoidNeigs /= (float)(countNeigThink);

            direction += avoidNeigs;
        } else {
            float backWeight = 0.8f;
            if (GM.speedPoint > 5) {
                backWeight = 0.5f;
            }
            // At car.properties.speed × GM.maxVel, relSpeed is 0.5, which gives 0.5 of backDir
            // plus 0.5 × backWeight of the target direction. At rest only backDir counts.
            float relSpeed = car.velMag / (car.properties.speed * GM.maxVel) * 0.5f;

            direction = backDir * (1 - relSpeed) + Vector3.Normalize(aiTarget.transform.position - transform.position) * relSpeed * backWeight;
        }

        // A grounded value of zero removes all steering torque.
        Vector3 FDirection = direction * force * car.wheels.grounded;

        Vector3 forward = transform.forward;
        Vector3 perpendicular = Vector3.Cross(forward, FDirection);
        Vector3 pidI = headingController.Update(perpendicular, Time.fixedDeltaTime);
        pidI.x = pidI.z = 0;

        bool canTurn = true;
        if (car.powerUpEffect != null)
            canTurn = car.powerUpEffect.descriptor.canTurn;

        if (canTurn)
            rigidbody.AddRelativeTorque(pidI);
        else
            rigidbody.AddRelativeTorque(Vector3.zero);

        Vector3 norm = Vector3.Cross(Vector3.up, forward);
        // Positive means the desired direction lies to the right, since norm is Cross(up,
        // forward). The result is clamped to ±40 degrees.
        angle = Mathf.Clamp(Vector3.Angle(FDirection, forward) * (Vector3.Dot(FDirection, norm) > 0f ? 1f: -1f), -40f, 40f);
    }

    void SetWheelRotation(Vector3 dir) {
        if (car.AI)
            return;
        // The y of the 2D input becomes world z.
        backDir = new Vector3(dir.x, 0f, dir.y);
    }

	/// <summary>
	/// Only camera 0 runs the steering, and switching to it resets the direction to forward and
	/// reseeds backDir.
	/// </summary>
	void SetCamera(int camIndex) {
		if (camIndex == 0){
			enabled = true;
			direction = transform.forward;
			GM.SetWheelRotation(new Vector3(direction.x, direction.z, 0));
		} else {
			enabled = false;
		}
	}
}
