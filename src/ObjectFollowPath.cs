/*
 * Steers an object toward a target made by AITarget.Create, keeping its starting offset from the
 * path and sliding away from nearby cars. The target object is created in Start and destroyed in
 * OnDestroy.
 */
using UnityEngine;

public class ObjectFollowPath : MonoBehaviour
{
    public float speed = 1f;
    public Vector3 offset = Vector3.up;

    private Vector3 direction;
    private AITarget aiTarget;
    private float startTime;

    private void Start()
    {
        aiTarget = AITarget.Create(GM.mainPath, transform);
        direction = transform.forward;

        // Adds the start position's distance from the nearest path point, so the object keeps its
        // side of the path.
        offset += transform.position - AITarget.FindClosestPoint(transform.position);
        startTime = Time.time;
    }

    private void Update()
    {
        Vector3 distDiff = Vector3.zero;
        
        // Cars are ignored for the first 0.5 s.
        if (Time.time - startTime > 0.5f)
        {
            int c = 0;

            foreach (Car car in GM.cars)
            {
                float mag = Vector3.Distance(car.transform.position, transform.position);

                if (mag < 5f)
                {
                    c++;
                    // For example, a car 3 units away adds 0.2 toward itself; subtracting the
                    // average below moves the object away from the cars.
                    distDiff += Vector3.Normalize(car.transform.position - transform.position) * (5f - mag) * 0.1f;
                }
            }

            if (c > 0) 
                distDiff /= c;
        }

        direction = Vector3.Normalize(aiTarget.transform.position + offset - transform.position - distDiff);

        transform.position += direction * Time.deltaTime * speed;
    }

    private void LateUpdate()
    {
        // Turns smoothly toward the latest move direction.
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(direction), Time.deltaTime * speed);
    }

    private void OnDestroy()
    {
        if (aiTarget != null)
        {
            // The target is disabled first, then its whole object is destroyed.
            aiTarget.enabled = false;
            Destroy(aiTarget.gameObject);
        }
    }
}
