/*
 * Builds and swaps the chassis, exhaust and wheel models of a vehicle hierarchy from prefabs under
 * Resources/Moto/Parts, records each choice in UserInfo, and can play iTween punch, scale and
 * rotation effects on the neighbouring parts. It finds parts among the vehicle's direct children
 * in two ways: by tag prefix through AnalizePart when removing them, and by a substring of the
 * child's name through FindThisPart when animating them. Chasis, Escape and Wheels each destroy
 * the old part of their kind before cloning the new one at the pivot_master child or at the wheel
 * pivots. LoadCustom rebuilds all three from UserInfo without animation. GetPartsOriginalPos and
 * SetPartsOriginalPos save and restore child local positions.
 */
using UnityEngine;

public class CustomizeVehicle : MonoBehaviour {

    /// <summary>
    /// Tag prefixes that AnalizePart compares with the text before the first '-' in a part's tag.
    /// </summary>
    public enum CodePart { WHL,CHS,ESC}

    public static string MyWheels;
    public static string MyChasis;
    public static string MyEscape;
    /// <summary>
    /// Local positions saved by GetPartsOriginalPos: one slot per child, plus a last slot for the
    /// parent's own local position.
    /// </summary>
    private static Vector3[] PartsStartPosition;
    private static CodePart Code = CodePart.WHL;


    /// <summary>
    /// Get world position of each vehicle part whit diferents axles
    /// </summary>
    public static void GetPartsOriginalPos(Transform Parent)
    {
        // Example: a parent with 6 children gives 7 slots, where indices 0-5 hold the children and
        // index 6 holds the parent itself. All values are local positions, relative to each
        // object's parent.
        PartsStartPosition = new Vector3[Parent.childCount+1];
        for (int i = 0; i < PartsStartPosition.Length - 1; i++)
        {
            PartsStartPosition[i] = Parent.GetChild(i).localPosition;
        }
        PartsStartPosition[PartsStartPosition.Length-1] = Parent.localPosition;
    }

    /// <summary>
    /// Set world position of each vehicle part whit diferents axles
    /// </summary>
    public static void SetPartsOriginalPos(Transform Parent)
    {
        // GetPartsOriginalPos must have run first on a parent with the same children in the same
        // order, because slot i is written back to child i.
        for (int i = 0; i < PartsStartPosition.Length - 1; i++)
        {
            // Stopping its tweens first keeps a running punch or scale tween from moving the part
            // again after its position is restored.
            iTween.Stop(Parent.GetChild(i).gameObject);
            Parent.GetChild(i).localPosition = PartsStartPosition[i];
        }
        iTween.Stop(Parent.gameObject);
        Parent.localPosition = PartsStartPosition[PartsStartPosition.Length - 1];
    }

    /// <summary>
    /// Instance chasis the complet vehicle
    /// </summary>
    public static void Chasis(Transform Parent,string TypeChasis,bool _Animation,bool lights=false)
    {
        // Anchor for the new chassis; the clone copies its world pose and its local position.
        Transform Master = Parent.FindChild("pivot_master");

        //Destroy privius purchace
        foreach (Transform p in Parent)
        {
            if (AnalizePart(p.tag, CodePart.CHS))
            {
                // Destroy only takes effect at the end of the frame, so removed parts still count
                // as children for the rest of this call.
                Destroy(p.gameObject);
            }
        }
        Object obj = Resources.Load("Moto/Parts/Chasis/"+ TypeChasis);

        // At least load initial chasis
        if(obj==null)
        {
           // If the requested prefab does not exist, this falls back to CHS-001 and saves that
           // name in GhostPrefs under MyChasis; UserInfo then records CHS-001 as well.
           GhostPrefs.SetString("MyChasis","CHS-001");
           TypeChasis = "CHS-001";
           obj = Resources.Load("Moto/Parts/Chasis/" + TypeChasis);
        }

        // The prefab's own local scale is kept so the animation can grow the chassis back to it.
        GameObject _Chasis = Instantiate(obj, Master.position, Master.rotation) as GameObject;
        Vector3 scale = _Chasis.transform.localScale;
        _Chasis.transform.parent = Parent;
        // The chassis and the pivot share the same parent, so copying localPosition places the
        // chassis on the pivot.
        _Chasis.transform.localPosition = Master.localPosition;

        //Manubrio
        Transform M = _Chasis.transform.FindChild("manubrio");
        // This lookup runs before the new handlebar is moved under Parent, so it finds the
        // handlebar already on the vehicle rather than the one just taken from the chassis. The
        // prefab must contain a manubrio child, and the vehicle must already hold one.
        Transform BadManubrio = FindThisPart("manubrio", Parent).transform;
        M.parent = Parent;
        // Escape and Wheels restore the handlebar to this same rest position before punching it,
        // so keep the three values in step.
        M.localPosition = new Vector3(0.3412605f, 0.4374467f, -0.05524467f);
        // The new handlebar takes the old one's scale, and then the old one is removed, so only
        // one handlebar remains once the frame ends.
        M.localScale = BadManubrio.localScale;
        Destroy(BadManubrio.gameObject);

        //PLAYER DATA
        UserInfo.MotoChasis = TypeChasis;
        // With animation, the neighbouring parts get a short punch and the chassis grows in.
        // Without it, the chassis keeps its prefab scale.
        if (_Animation)
        {
            // Each lookup returns the first direct child whose name contains the given text.
            GameObject[] Parts = new GameObject[5] 
                                      {FindThisPart("ESC",Parent),
                                       FindThisPart("Armason", Parent),
                                       FindThisPart("amortiguadores", Parent),
                                       M.gameObject,
                                       FindThisPart("motor", Parent)};

            // Rest position for the exhaust, shared with Wheels; it is set before the punch so the
            // punch starts from there.
            Parts[0].transform.localPosition = new Vector3(0.427f, 0.33f, -0.055f);
            // The exhaust starts 0.05 s after the other parts (delay 0.15 instead of 0.1). The
            // motor, last in the array, is punched along y instead of z.
            iTween.PunchPosition(Parts[0], iTween.Hash("z", -0.1f, "islocal", true, "time", 0.75f, "delay", 0.15f));
            iTween.PunchPosition(Parts[1], iTween.Hash("z", -0.1f,"islocal", true, "time", 0.75f, "delay", 0.1f));
            iTween.PunchPosition(Parts[2], iTween.Hash("z", -0.1f, "islocal", true, "time", 0.75f, "delay", 0.1f));
            iTween.PunchPosition(Parts[3], iTween.Hash("z", -0.1f, "islocal", true, "time", 0.75f, "delay", 0.1f));
            iTween.PunchPosition(Parts[4], iTween.Hash("y", -0.1f, "islocal", true, "time", 0.75f, "delay", 0.1f));

            // The first child of each wheel pivot wobbles by 10 degrees about y.
            iTween.PunchRotation(FindThisPart("pivot_rueda_DI", Parent).transform.GetChild(0).gameObject, iTween.Hash("y",10, "islocal", true, "time", 0.75f, "delay", 0.1f));
            iTween.PunchRotation(FindThisPart("pivot_rueda_DR", Parent).transform.GetChild(0).gameObject, iTween.Hash("y", 10, "islocal", true, "time", 0.75f, "delay", 0.1f));
            iTween.PunchRotation(FindThisPart("pivot_rueda_TI", Parent).transform.GetChild(0).gameObject, iTween.Hash("y", 10, "islocal", true, "time", 0.75f, "delay", 0.1f));
            iTween.PunchRotation(FindThisPart("pivot_rueda_TD", Parent).transform.GetChild(0).gameObject, iTween.Hash("y", 10, "islocal", true, "time", 0.75f, "delay", 0.1f));

            // The whole vehicle is nudged by -0.05 along local x, with no delay.
            iTween.PunchPosition(Parent.gameObject, iTween.Hash("x", -.05f, "islocal", true, "time", 0.75f));

            // The chassis is flattened to zero depth and tilted, then over 0.25 s it grows back to
            // its prefab z scale and rotates back to x = 0. Vector3.left is (-1,0,0), so
            // subtracting it times 60 adds 60 degrees to the x angle.
            _Chasis.transform.localScale = new Vector3(scale.x, scale.y, 0f);
            _Chasis.transform.localEulerAngles -= Vector3.left * 60f;
            iTween.ScaleTo(_Chasis, iTween.Hash("z", scale.z, "islocal", true, "time", 0.25f));
            iTween.RotateTo(_Chasis, iTween.Hash("x", 0, "islocal", true, "time", 0.25f));
        }
        else
            _Chasis.transform.localScale = scale;
        //Lights
        foreach (Transform item in _Chasis.transform)
        {
            // Only direct children of the chassis named exactly light_vehicle are switched. The
            // lights flag defaults to off.
            if (item.name.Equals("light_vehicle"))
                item.gameObject.SetActive(lights);
        }
    }

    /// <summary>
    /// Instance escape the complet vehicle
    /// </summary>
    public static void Escape(Transform Parent, string TypeEscape,bool _Animation)
    {
        // Removes every direct child whose tag reads ESC before the first '-'.
        foreach (Transform p in Parent)
        {
            if (AnalizePart(p.tag, CodePart.ESC))
                Destroy(p.gameObject);
        }
        Transform Master = Parent.FindChild("pivot_master");
        // There is no fallback here, so the named prefab must exist under Moto/Parts/Escape.
        // Setting the parent keeps the world pose, which leaves the exhaust on pivot_master.
        GameObject _Esc = Instantiate(Resources.Load("Moto/Parts/Escape/" + TypeEscape), Master.position, Master.rotation) as GameObject;
        Vector3 scale = _Esc.transform.localScale;
        _Esc.transform.parent = Parent;

        //PLAYER DATA
        UserInfo.MotoEscape = TypeEscape;
        if (_Animation)
        {
            GameObject[] Parts = new GameObject[4] 
                                      {FindThisPart("CHS",Parent),
                                       FindThisPart("Armason", Parent),
                                       FindThisPart("amortiguadores", Parent),
                                       FindThisPart("manubrio", Parent)};
            // The chassis and handlebar are snapped to their rest spots before being punched;
            // these are the same spots that Chasis and Wheels use.
            Parts[0].transform.localPosition = Parent.FindChild("pivot_master").localPosition;
            Parts[3].transform.localPosition = new Vector3(0.3412605f, 0.4374467f, -0.05524467f);

            // A stronger shake than the chassis swap: a 0.1 punch instead of -0.1, the wheels at
            // 45 degrees, the vehicle at -0.125 on x, and no delays.
            iTween.PunchPosition(Parts[0], iTween.Hash("y", 0.1f, "islocal", true, "time", 0.75f));
            iTween.PunchPosition(Parts[1], iTween.Hash("z", 0.1f, "islocal", true, "time", 0.75f));
            iTween.PunchPosition(Parts[2], iTween.Hash("z", 0.1f, "islocal", true, "time", 0.75f));
            iTween.PunchPosition(Parts[3], iTween.Hash("z", 0.1f, "islocal", true, "time", 0.75f));

            iTween.PunchRotation(FindThisPart("pivot_rueda_DI", Parent).transform.GetChild(0).gameObject, iTween.Hash("y", 45, "islocal", true, "time", 0.75f));
            iTween.PunchRotation(FindThisPart("pivot_rueda_DR", Parent).transform.GetChild(0).gameObject, iTween.Hash("y", 45, "islocal", true, "time", 0.75f));
            iTween.PunchRotation(FindThisPart("pivot_rueda_TI", Parent).transform.GetChild(0).gameObject, iTween.Hash("y", 45, "islocal", true, "time", 0.75f));
            iTween.PunchRotation(FindThisPart("pivot_rueda_TD", Parent).transform.GetChild(0).gameObject, iTween.Hash("y", 45, "islocal", true, "time", 0.75f));

            iTween.PunchPosition(Parent.gameObject, iTween.Hash("x", -.125f, "islocal", true, "time", 0.75f));

            // The exhaust is flattened along z and grows back to its prefab depth over 0.25 s,
            // with no tilt.
            _Esc.transform.localScale = new Vector3(scale.x, scale.y, 0f);
            iTween.ScaleTo(_Esc, iTween.Hash("z", scale.z, "islocal", true, "time", 0.25f));
        }
        else
            _Esc.transform.localScale = scale;
    }

    /// <summary>
    /// Instance wheels the complet vehicle
    /// </summary>
    /// <param name="Parent"></param>
    /// <param name="TypeWheel"></param>
    public static void Wheels(Transform Parent,string TypeWheel,bool _Animation)
    {    
        // Visits every direct child of the vehicle. It first removes that child's WHL-tagged
        // children, then mounts a new wheel if the child is one of the four wheel pivots.
        foreach (Transform p in Parent)
        {
            foreach (Transform pp in p)
            {
                if (AnalizePart(pp.tag, CodePart.WHL))
                {
                    Destroy(pp.gameObject);
                }
            }
            // DI and DR use the _FR prefab, while TD and TI use _BK. DI and TI get the prefab
            // scale negated on all three axes. Children that are not wheel pivots match no case
            // and are left alone.
            switch (p.name)
            {
                case "pivot_rueda_DI":
                    GameObject wheel = Instantiate(Resources.Load("Moto/Parts/Wheels/" + TypeWheel + "_FR"), p.position, p.rotation) as GameObject;
                    // Example: a prefab scale of (1,1,1) becomes (-1,-1,-1).
                    Vector3 scale = wheel.transform.localScale * -1;
                    wheel.transform.parent = p;                   
                    // The wheel starts at zero scale. It then either tweens up over 0.35 s with an
                    // overshooting easeOutBack or jumps straight to its target.
                    wheel.transform.localScale = Vector3.zero;
                    if (_Animation)
                        iTween.ScaleTo(wheel, iTween.Hash("scale", scale, "islocal", true, "time", 0.35f,"easetype",iTween.EaseType.easeOutBack));
                    else
                        wheel.transform.localScale=scale;
                    break;

                case "pivot_rueda_DR":
                    GameObject R_wheel = Instantiate(Resources.Load("Moto/Parts/Wheels/" + TypeWheel + "_FR"), p.position, p.rotation) as GameObject;
                    Vector3 R_scale = R_wheel.transform.localScale;
                    R_wheel.transform.parent = p;
                    R_wheel.transform.localScale = Vector3.zero;
                    if (_Animation)
                        iTween.ScaleTo(R_wheel, iTween.Hash("scale", R_scale, "islocal", true, "time", 0.35f, "easetype", iTween.EaseType.easeOutBack));
                    else
                        R_wheel.transform.localScale = R_scale;
                    break;
                case "pivot_rueda_TD":
                    GameObject B_wheel = Instantiate(Resources.Load("Moto/Parts/Wheels/" + TypeWheel + "_BK"), p.position, p.rotation) as GameObject;
                    Vector3 scale_B = B_wheel.transform.localScale;
                    B_wheel.transform.parent = p;
                    B_wheel.transform.localScale = Vector3.zero;
                    if (_Animation)
                        iTween.ScaleTo(B_wheel, iTween.Hash("scale", scale_B, "islocal", true, "time", 0.35f,"easetype",iTween.EaseType.easeOutBack));
                    else
                        B_wheel.transform.localScale = scale_B;
                    break;

                case "pivot_rueda_TI":
                    GameObject BB_wheel = Instantiate(Resources.Load("Moto/Parts/Wheels/" + TypeWheel + "_BK"), p.position, p.rotation) as GameObject;
                    Vector3 scale_BB = BB_wheel.transform.localScale * -1;
                    BB_wheel.transform.parent = p;
                    BB_wheel.transform.localScale = Vector3.zero;
                    if (_Animation)
                        iTween.ScaleTo(BB_wheel, iTween.Hash("scale", scale_BB, "islocal", true, "time", 0.35f,"easetype",iTween.EaseType.easeOutBack));
                    else
                        BB_wheel.transform.localScale = scale_BB;
                    break;
            }

        }
        //PLAYER DATA
        UserInfo.MotoWheels = TypeWheel;
        // After the wheel change the frame parts bounce by 0.25. Armason, amortiguadores and the
        // handlebar move along z, and the chassis and exhaust move along y.
        if (_Animation)
        {
            // Array order matters: the chassis at index 0, the handlebar at 3 and the exhaust at 4
            // are reset to their rest spots before their punches.
            GameObject[] Parts = new GameObject[5] 
                                      {FindThisPart("CHS",Parent),
                                       FindThisPart("Armason", Parent),
                                       FindThisPart("amortiguadores", Parent),
                                       FindThisPart("manubrio", Parent),
                                       FindThisPart("ESC", Parent)};

            iTween.PunchPosition(Parts[1], iTween.Hash("z", 0.25f, "islocal", true, "time", 0.75f));
            iTween.PunchPosition(Parts[2], iTween.Hash("z", 0.25f,"islocal", true, "time", 0.75f));

            Parts[3].transform.localPosition = new Vector3(0.3412605f, 0.4374467f, -0.05524467f); ;
            iTween.PunchPosition(Parts[3], iTween.Hash("z", 0.25f, "islocal", true, "time", 0.75f));

            Parts[0].transform.localPosition = Parent.FindChild("pivot_master").localPosition;
            iTween.PunchPosition(Parts[0], iTween.Hash("y", 0.25f, "islocal", true, "time", 0.75f));

            Parts[4].transform.localPosition = new Vector3(0.427f, 0.33f, -0.055f);
            iTween.PunchPosition(Parts[4], iTween.Hash("y", 0.25f, "islocal", true, "time", 0.75f));
        }
    }

    /// <summary>
    /// Find especific part wheithin Transformconstraint
    /// </summary>
    /// <param name="PartName">Part name</param>
    /// <param name="Patern">Transform patern </param>
    /// <returns>GaameObject find </returns>
    private static GameObject FindThisPart(string PartName,Transform Patern)
    {
        // Returns the first direct child, in sibling order, whose name contains PartName, or null
        // if none does. Substring matching lets a cloned name such as CHS-001(Clone) match CHS.
        for (int i = 0; i < Patern.childCount; i++)
        {
            if (Patern.GetChild(i).name.Contains(PartName))
                return Patern.GetChild(i).gameObject;
        }
        return null;
    }

    /// <summary>
    /// Analize tag from parts is Wheel, Chasis or escape and returns 
    /// true or false
    /// </summary>
    /// <param name="Tag">Part tag</param>
    /// <param name="Cod">Part code</param>
    private static bool AnalizePart(string Tag, CodePart Cod)
    {
        // Example: the tag CHS-001 splits into CHS and 001, so it matches CodePart.CHS. A tag with
        // no '-' is compared whole.
        string[] Tags = Tag.Split('-');
        if (Tags[0] == Cod.ToString())
            return true;
        else
            return false;          
    }

    /// <summary>
    /// Load Chasis, escape and wheel into scene (player's game)
    /// </summary>
    /// <param name="Moto">Transform vehicle</param>
    public static void LoadCustom(Transform Moto,bool lights=false)
    {
        // Rebuilds all three parts from the saved UserInfo choices without animation. Each call
        // writes the same value back to UserInfo, except that a missing chassis becomes CHS-001.
        Chasis(Moto, UserInfo.MotoChasis, false, lights);
        Escape(Moto, UserInfo.MotoEscape, false);
        Wheels(Moto, UserInfo.MotoWheels, false);
        // Frees assets that are no longer referenced after the old parts are swapped out.
        Resources.UnloadUnusedAssets();
    }
}
