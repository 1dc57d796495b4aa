/*
 * Picks one of GM's ground clips by a Ground value, plays it while the sibling WheelSincronize
 * reports contact, and pauses it when the wheel is in the air.
 */
using UnityEngine;

[RequireComponent(typeof(WheelSincronize))]
[RequireComponent(typeof(AudioSource))]
public class WheelGroundSound : MonoBehaviour {
    private WheelSincronize wheel;
    private Ground last = Ground.none;

    private enum Ground {
        dirt = 0,
        water = 1,
        asphalt = 2,
        wood = 3,
        metal = 4,
        none = 5
    }

    void Awake() {
        wheel = GetComponent<WheelSincronize>();
    }

    void Update() {
        if (wheel.isGrounded) {
            Ground g = last;
            if (g != last) {
                audio.Stop();
                last = g;
                // none has no case, so the current clip is kept and plays only if one is set.
                switch (last) {
                    case Ground.metal:
                        audio.clip = GM.groundClipMetal;
                        break;
                    case Ground.asphalt:
                        audio.clip = GM.groundClipAsphalt;
                        break;
                    case Ground.dirt:
                        audio.clip = GM.groundClipDirt;
                        break;
                    case Ground.wood:
                        audio.clip = GM.groundClipWood;
                        break;
                    case Ground.water:
                        audio.clip = GM.groundClipWater;
                        break;
                }
                if (audio.clip != null) {
                    audio.Play();
                }
            } else {
                // Restarts the current clip whenever it is not playing, as long as one is
                // assigned.
                if (!audio.isPlaying && audio.clip != null) {
                    audio.Play();
                }
            }
        } else {
            if (audio.isPlaying)
                audio.Pause();
        }
    }
}
