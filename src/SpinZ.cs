using System;
using UnityEngine;

/// <summary>
/// I suppose you could call this file "If it ain't broken, don't fix it."
/// I know this might be completely unnecessary created a new script class
/// for the sole purpose of turning a given element, but I liked how it
/// looked and worked out a lot cleaner than doing it in the game class.
/// </summary>
public class SpinZ : MonoBehaviour
{
    /// <summary>
    /// Degrees per frame, so spin speed depends on frame rate.
    /// </summary>
    [SerializeField,Range(0,5)]
    private float rotation;

    private void Update()
    {
        // Negative forward axis turns the object clockwise as seen from the camera.
        transform.Rotate(Vector3.forward*-rotation);
    }
}
