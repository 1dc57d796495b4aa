/*
 * Parents this object to the main car, centred on it.
 */
using UnityEngine;

public class BlobShadow : MonoBehaviour {
    void Start() {
        transform.parent = GM.mainCar.transform;
        transform.localPosition = Vector3.zero;
    }
}
