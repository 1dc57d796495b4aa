/*
 * Moves an object along GM.mainPath at the side offset and hover height it starts with. Start
 * finds the ground and the nearest path point, then CalculateNext picks each next target beside
 * the path; Update steps toward the current target and asks for a new one when close.
 */
using UnityEngine;

public class FollowPath : MonoBehaviour
{
    public float speed = 10f;

    private float mag;
    private float height;

    private Vector3 dest = Vector3.zero;

    private Vector3[] path;
    private int length;

    private int closestIndex;

    private void Start()
    {
        path = GM.mainPath;
        length = path.Length;
        RaycastHit h;

        // If there is no ground within 10 units under the object, it is destroyed and never moves.
        if (!Physics.Raycast(transform.position + V3.up * 0.25f, V3.down, out h, 10f, 1 << 9))
        {
            Destroy(gameObject);
            return;
        }

        Vector3 pos = h.point;

        // For example, starting 1.2 above the ground gives 0.75, and starting 0.1 above gives
        // 0.25.
        height = Mathf.Clamp(transform.position.y - pos.y, 0.25f, 0.75f);

        float dist = float.MaxValue;
        Vector3 closestPoint = Vector3.zero;

        for (int i = 0; i < length; i++) {
            Vector3 p = path[i];
            // Squared distances keep the same order as real ones, so no square root is needed; on
            // a tie the first index is kept.
            float newDist = (p - pos).sqrMagnitude;

            if (newDist < dist)
            {
                dist = newDist;
                closestPoint = p;
                closestIndex = i;
            }
        }

        // This lateral distance is reused for every target.
        mag = Vector3.Distance(pos, closestPoint);

        CalculateNext();
        // Skips targets lying within 0.5 of the start position.
        while (Vector3.Distance(transform.position, dest) < 0.5f)
        {
            CalculateNext();
        }
    }

    private void CalculateNext()
    {
        closestIndex++;
        // Wraps past the end; for example, with 10 points, index 9 becomes 0 and the next index
        // becomes 1.
        if (closestIndex >= length)
            closestIndex -= length;

        Vector3 p = path[closestIndex];
        int nextIndex = closestIndex + 1;

        if (nextIndex >= length)
            nextIndex -= length;

        // The first operand reduces to V3.up, and crossing it with the segment gives a vector
        // across the path.
        Vector3 normVec = Vector3.Cross(p + V3.up - p, path[nextIndex] - p);

        normVec /= normVec.magnitude;
        // Flips the side vector toward the object, so the offset stays on the object's side of the
        // path.
        normVec *= Mathf.Sign(Vector3.Dot(normVec, transform.position - p));

        Vector3 p2 = p + normVec * mag;

        RaycastHit h;

        // A missed ray keeps the offset point itself as the ground.
        bool hit = Physics.Raycast(p2 + V3.up * 0.5f, V3.down, out h, 10f, 1 << 9);

        dest = (hit ? h.point : p2) + V3.up * height;
    }

    private void Update()
    {
        // Any target within 1 unit is replaced until one lies farther away, so movement never
        // stalls on points already reached.
        while (Vector3.Distance(transform.position, dest) < 1f)
        {
            CalculateNext();
        }

        transform.position += Vector3.Normalize(dest - transform.position) * Time.deltaTime * speed;
    }
}
