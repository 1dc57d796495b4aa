using UnityEngine;

public class Reposition : MonoBehaviour {
    public Transform[] pos;
    public GameObject[] cam;
    public WheelCollider[] backWheels;
    public Collider left;
    public Collider right;
    Vector2 wheelOPos = new Vector2();
    public Camera guiCam;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Mouse state is refreshed once per frame from here.
        Mouse.Instance.Update();
    }
}
