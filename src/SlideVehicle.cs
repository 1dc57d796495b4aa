/*
 * Handles swipes and leaving customization on a vehicle selection screen. Update acts only while
 * MyControl.CameraPoint is Custom. A press off the select and return buttons starts a swipe, which
 * is judged on release or after ten held frames; a mostly horizontal swipe calls MyCamera.Slide
 * with -1 for leftward or 1 for rightward. CancelCustom fades out the custom points and the
 * carousel for the current CameraBehaviour.State and returns the camera. Half a second later,
 * UnfadeInterface hides CustomPoints, fades this object's interface children back in and sets the
 * state to SelectMoto.
 */
using UnityEngine;

public class SlideVehicle : MonoBehaviour {
    public CameraBehaviour MyCamera;
    public CameraNavigation MyControl;

    public Collider btnSelect;
    public Collider btnReturn;

    public Transform CustomPoints;

    //Starters
    Vector2 Start, End;
    bool CanSwipe;
    /// <summary>
    /// Counts frames held during a swipe; it is incremented only while CanSwipe is true.
    /// </summary>
    int FrameRate;

	// Update is called once per frame
	void Update () 
    {
        if (MyControl.CameraPoint != CameraNavigation.Module.Custom)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            // A press on either button resets the count and disables swiping, so tapping a button
            // does not also slide.
            if (RaycastImpact(btnSelect))
            {
                FrameRate = 0;
                CanSwipe = false;
            }
            else if (RaycastImpact(btnReturn))
            {
                FrameRate = 0;
                CanSwipe = false;
            }
            else
            {
                CanSwipe = true;
                Start = Input.mousePosition;
            }
        }
        if (Input.GetMouseButton(0) && CanSwipe)
        {
            FrameRate += 1;
        }

        // && binds tighter than ||, so this fires when ten held frames are reached, judged with
        // the current pointer while still held, or on a release before that. Example: held for 4
        // frames and released, it is judged on release.
        if (FrameRate == 10 || Input.GetMouseButtonUp(0) && CanSwipe && FrameRate < 10)
        {
            CanSwipe = false;
            FrameRate = 0;

            End = Input.mousePosition;
            Vector2 Vector = End - Start;


            // Vertical swipes are ignored. Example: Start (300,200), End (100,220) gives dx -200,
            // so Slide(-1) is called.
            if (Mathf.Abs(Vector.x) > Mathf.Abs(Vector.y))
            {
                if (Start.x > End.x)
                {
                    MyCamera.Slide(-1);
                }
                else
                {

                    MyCamera.Slide(1);
                }
            }
        }
	}

    public void CancelCustom()
    {
        foreach (Transform Customizacao in CustomPoints)
        {
            // The collider is disabled so fading points cannot be clicked, and the colour is reset
            // to opaque white so the alpha tween starts from 1.
            Customizacao.collider.enabled = false;
            Customizacao.renderer.material.color = new Color(1f, 1f, 1f, 1f);
            iTween.ColorTo(Customizacao.gameObject, iTween.Hash("a", 0, "time", 0.25f));
        }


        //Tirar transparencia do que eu cliquei e voltar com a camera para o inicio
        UnableCarousel();
        MyCamera.ReturnToStart();
        Invoke("UnfadeInterface", 0.5f);
    }

    void UnableCarousel()
    {
        // Only the container for the current phase fades; its named object must exist, or Find
        // returns null.
        if (CameraBehaviour.State == CameraBehaviour.Phase.CustomWheels)
        {
            foreach (Transform Wheels in GameObject.Find("WheelsContainer").transform)
            {
                iTween.ColorTo(Wheels.gameObject, iTween.Hash("a", 0f, "time", 0.25));
            }
        }
        else if (CameraBehaviour.State == CameraBehaviour.Phase.CustomChasis)
        {
            foreach (Transform Chasis in GameObject.Find("ChasisContainer").transform)
            {
                iTween.ColorTo(Chasis.gameObject, iTween.Hash("a", 0f, "time", 0.25));
            }
        }
        else if (CameraBehaviour.State == CameraBehaviour.Phase.CustomEscape)
        {
            foreach (Transform Escape in GameObject.Find("EscapesContainer").transform)
            {
                iTween.ColorTo(Escape.gameObject, iTween.Hash("a", 0f, "time", 0.25));
            }
        }
    }

    void UnfadeInterface()
    {
        CustomPoints.gameObject.SetActive(false);
        // Only children with a renderer are restored; ArrowLeft and ArrowRight are skipped and
        // keep their current state.
        foreach (Transform Interface in transform)
        {
            if (Interface.renderer)
            {

                if (Interface.name == "ArrowLeft" || Interface.name == "ArrowRight")
                {
                    continue;
                }

                Interface.gameObject.SetActive(true);
                iTween.ColorTo(Interface.gameObject, iTween.Hash("a", 1, "time", 0.25));
                if (Interface.collider)
                {
                    Interface.collider.enabled = true;
                }
            }
        }

        // The state changes only after the 0.5 s delay from CancelCustom.
        CameraBehaviour.State = CameraBehaviour.Phase.SelectMoto;
    }

    bool RaycastImpact(Collider Objetive)
    {
        RaycastHit hit;
        // Collider.Raycast tests just the given collider, within 25 units, along a ray from this
        // object's camera.
        Ray ray = camera.ScreenPointToRay(Input.mousePosition);
        if (Objetive.Raycast(ray, out hit, 25f))
        {
            return true;
        }
        return false;
    }

    void EnableAgain()
    {
        collider.enabled = true;
    }
}
