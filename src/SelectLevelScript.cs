/*
 * Drives a vertical level-selection carousel. When the object is enabled, the children are stacked
 * downward from the first child's start position and each slot position is recorded in
 * ObjectsPosition. A vertical mouse drag on this object's own collider tweens every child one slot
 * up or down, then wraps the child that passed the top or bottom slot to the other end. It also
 * highlights whichever child lands near slot 3 and publishes that child's name suffix in the
 * static LevelName. A click on dbgBtnNext hands LevelName to LoadCircuit and loads the LoadCircuit
 * scene.
 */
using UnityEngine;
using System.Collections;

public class SelectLevelScript : MonoBehaviour
{
    /// <summary>
    /// CurrentScale is the first child's local scale; its y plus DivisorLine is the height of one
    /// slot, and the whole vector is the unselected scale.
    /// </summary>
    private Vector3 CurrentFingerPos, CurrentScale, StartPosition;
    /// <summary>
    /// Slot positions filled by DistributeItems: index 0 is the top slot and the last index the
    /// bottom one; Carousel and MainObject compare children against them.
    /// </summary>
    private Vector3[] ObjectsPosition;
    private bool IsSlide;
    public float DivisorLine;
    private int Posisionator;


    public Texture2D Normal, Selected;
    public Camera SlideCam;
    public AudioSource SlideSound;
    public bool ScaleItem = true;
    public bool ChangeColorText;
    /// <summary>
    /// Static, so the value set by MainObject is still readable when dbgBtnNext is clicked.
    /// </summary>
    public static string LevelName;

    public Collider dbgBtnNext;

    /// <summary>
    /// Awake runs before OnEnable and Start, so these reference values are read before
    /// DistributeItems moves any child; the first child's values are used for all children.
    /// </summary>
    void Awake()
    {
        StartPosition = transform.GetChild(0).localPosition;
        CurrentScale = transform.GetChild(0).localScale;
    }

    void Start()
    {
        DistributeItems();
        // Child 3 is treated as the selected slot, so at least four children are needed or
        // GetChild throws.
        StartCoroutine(MainObject(transform.GetChild(3)));
    }

    void OnEnable()
    {
        // DistributeItems first resets every child to StartPosition, so calling it from both
        // OnEnable and Start gives the same layout.
        DistributeItems();
        StartCoroutine(MainObject(transform.GetChild(3)));
    }

    void DistributeItems()
    {

        // Resetting first keeps each re-enable from stacking on top of the previous layout.
        foreach (Transform item in transform)
        {
            item.localPosition = StartPosition;
        }

        Posisionator = 0;
        ObjectsPosition = new Vector3[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform parts = transform.GetChild(i);
            //LevelName
            parts.transform.FindChild("LevelName").GetComponent<TextMesh>().text = "Circuit " + (i + 1);

            // Posisionator equals -i, so child i sits i slots below the start: with CurrentScale.y
            // 1 and DivisorLine 0.2, child 2 is 2.4 units lower.
            parts.transform.position = new Vector3(parts.transform.position.x, parts.transform.position.y + (CurrentScale.y + DivisorLine) * Posisionator, parts.transform.position.z);
            ObjectsPosition[i] = parts.transform.position;
            Posisionator -= 1;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // A slide starts only on a press whose ray, within 30 units, hits this object's collider;
        // the button is the only other target.
        if (Input.GetMouseButtonDown(0))
        {
            //Raycast
            RaycastHit hit;
            Ray ray = SlideCam.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, 30f))
            {
                if (hit.collider == collider)
                {
                    CurrentFingerPos = Input.mousePosition;
                    IsSlide = true;
                }
                else if (hit.collider == dbgBtnNext)
                {
                    LoadCircuit.levelName = LevelName;
                    Application.LoadLevel("LoadCircuit");
                }
            }
        }
        else if (Input.GetMouseButtonUp(0) && IsSlide)
        {
            IsSlide = false;

            // The slide is judged on release: it counts only when |dy| > |dx|. Example: press at
            // (100,100), release at (110,180), dx 10 and dy 80, so every child moves up one slot.
            Vector3 SlideOrientation = Input.mousePosition - CurrentFingerPos;
            Vector3 _currentFingerPos = Input.mousePosition;
            if (Mathf.Abs(SlideOrientation.x) < Mathf.Abs(SlideOrientation.y))
            {
                //Gira para o lado de cima para baixo
                if (_currentFingerPos.y > CurrentFingerPos.y)
                {
                    // The collider stays off until EnableCollider runs 0.35 s later, after the
                    // 0.25 s move and the wrap, so a new drag cannot start mid-slide.
                    collider.enabled = false;
                    SlideSound.Play();
                    foreach (Transform parts in transform)
                    {
                        // The target is computed from the child's current y, so each child moves
                        // exactly one slot height.
                        iTween.MoveTo(parts.gameObject, iTween.Hash("y", parts.transform.position.y + (CurrentScale.y + DivisorLine),
                                                                   "time", .25f));

                        // Both coroutines wait 0.25 s, the tween time, so they see the final
                        // positions.
                        StartCoroutine(MainObject(parts));
                        StartCoroutine(Carousel(parts, true));
                    }
                    Invoke("EnableCollider", 0.35f);
                }
                else
                {
                    collider.enabled = false;
                    SlideSound.Play();

                    foreach (Transform parts in transform)
                    {
                        iTween.MoveTo(parts.gameObject, iTween.Hash("y", parts.transform.position.y - (CurrentScale.y + DivisorLine),
                                                                   "time", .25f));

                        StartCoroutine(MainObject(parts));
                        StartCoroutine(Carousel(parts, false));
                    }
                    Invoke("EnableCollider", 0.35f);
                }
            }
        }
    }

    /// <summary>
    /// After a move, a child pushed above slot 0 (up) is snapped to the bottom slot, or one pushed
    /// below the bottom slot (down) to slot 0. iTween.Stop keeps any remaining tween from moving it
    /// afterwards. Example: with 5 children sliding up, the child at slot 0 rises past it and jumps
    /// to slot 4.
    /// </summary>
    IEnumerator Carousel(Transform Son, bool Up)
    {
        yield return new WaitForSeconds(0.25f);
        if (Up)
        {
            if (Son.position.y > ObjectsPosition[0].y)
            {
                iTween.Stop(Son.gameObject);
                Son.position = ObjectsPosition[transform.childCount - 1];
            }
        }
        else
        {
            if (Son.position.y < ObjectsPosition[transform.childCount - 1].y)
            {
                iTween.Stop(Son.gameObject);
                Son.position = ObjectsPosition[0];
            }
        }
    }

    void EnableCollider()
    {
        collider.enabled = true;
    }

    /// <summary>
    /// A child within DivisorLine of slot 3's y becomes selected: it is doubled in scale, gets the
    /// Selected texture and sets LevelName. Any other child returns to normal; yield break skips
    /// that reset for the selected one.
    /// </summary>
    IEnumerator MainObject(Transform Part)
    {
        yield return new WaitForSeconds(0.25f);
        if (Part.transform.position.y >= ObjectsPosition[3].y - DivisorLine)
        {
            if (Part.transform.position.y <= ObjectsPosition[3].y + DivisorLine)
            {
                if (ScaleItem)
                {
                    iTween.ScaleTo(Part.gameObject, iTween.Hash("scale", CurrentScale * 2f, "time", .25));
                }
                if (ChangeColorText)
                {
                    Part.transform.FindChild("LevelName").GetComponent<Renderer>().material.color = new Color32(142, 86, 33, 255);
                }
                Part.GetComponent<Renderer>().material.mainTexture = Selected;
                // The name must contain '-', or nameParts[1] is out of range; e.g. "Level-Snow"
                // gives "Snow".
                string[] nameParts = Part.name.Split('-');
                LevelName = nameParts[1];
                yield break;
            }
        }
        if (ScaleItem)
        {
            iTween.ScaleTo(Part.gameObject, iTween.Hash("scale", CurrentScale, "time", .25));
        }
        if (ChangeColorText)
        {
            Part.transform.FindChild("LevelName").GetComponent<Renderer>().material.color = Color.white;
        }
        Part.GetComponent<Renderer>().material.mainTexture = Normal;
    }
}
