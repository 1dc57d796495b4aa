/*
 * Shows the circuits of the selected tournament in a fixed set of frames, each with a level
 * picture, a finishing-position badge and up to three stars. Configure gives each Frame a circuit
 * name or an empty string. Each frame loads its texture from Resources under Textures/Levels; if
 * nothing loads, it shows outFrame and is blocked. Clicking an active frame punches it, sets the
 * shared cantSelect flag and asks the parent TournamentFrame to load that level after 0.5 s, when
 * loadLevelFrame clears the flag and calls LoadCircuit.Show.
 */
using UnityEngine;
using ZKWCryptoPlayerPrefs;

public class TournamentFrame : MonoBehaviour
{

    public Frame[] frames;

    [System.Serializable]
    public class Frame
    {
        public BasicButton buttonFrame;
        public Renderer frame;
        public Renderer position;
        public Renderer star1;
        public Renderer star2;
        public Renderer star3;

        /// <summary>
        /// Static and shared by all frames: after one click, any further click is ignored until
        /// loadLevelFrame clears it.
        /// </summary>
        public static bool cantSelect;

        Texture imag;
        string nameL;

        public void Configure(string levelName, Texture outFrame, Texture[] positions)
        {
            // Releases the previously loaded texture before loading the new one.
            Unload();
            imag = Resources.Load("Textures/Levels/" + levelName, typeof(Texture)) as Texture;
            nameL = levelName;

            // The key is the tournament name, then the level name, then "P". The stored value is
            // clamped to the badge array: with 4 badges, a stored 5 becomes 3.
            string prefsName = TournamentControl.lastTournament.name + nameL + "P";
            if (CryptoPlayerPrefs.HasKey(prefsName))
            {
                int p = Mathf.Clamp(
                    CryptoPlayerPrefs.GetInt(prefsName, 5),
                    0, positions.Length - 1);

                position.material.mainTexture = positions[p];
                position.enabled = true;

                star1.enabled = false;
                star2.enabled = false;
                star3.enabled = false;
                // Position 0 lights three stars, 1 two, 2 one, and 3 or more none.
                switch (p)
                {
                    case 0: //ouro
                        star1.enabled = true;
                        star2.enabled = true;
                        star3.enabled = true;
                        break;
                    case 1: //prata
                        star1.enabled = true;
                        star2.enabled = true;
                        break;
                    case 2: //bronze
                        star1.enabled = true;
                        break;
                }
            }
            else
            {
                position.enabled = false;
                star1.enabled = false;
                star2.enabled = false;
                star3.enabled = false;
            }

            //tira o lock, caso seja o anim dele
            if (imag == null)
            {
                frame.material.mainTexture = outFrame;

                buttonFrame.onClick = null;
                buttonFrame.block = true;
            }
            else
            {
                frame.material.mainTexture = imag;
                // onClick is replaced rather than added to, so reconfiguring a frame never stacks
                // handlers.
                buttonFrame.onClick = () => { OnClick(); };
                buttonFrame.block = false;
            }
        }

        void OnClick()
        {
            if (cantSelect) return;

            if (Swipe.BlockSwipe) return;

            iTween.PunchScale(frame.transform.parent.gameObject, iTween.Hash("x", 1, "y", 1, "islocal", true));
            cantSelect = true;
            PlaySound.Play("ButtonGeneric");

            // The grandparent of the frame renderer must carry the TournamentFrame.
            frame.transform.parent.parent.GetComponent<TournamentFrame>().WaitLoadLevel(nameL);
        }

        public void Unload()
        {
            frame.material.mainTexture = null;
            if (imag != null)
            {
                Resources.UnloadAsset(imag);
            }
        }
    }

    [HideInInspector]
    public ShowAndHideAnim anim;

    public void SetUp()
    {
        anim = GetComponent<ShowAndHideAnim>();
        anim.HideImd();
    }

    string levelToLoad;

    public void Configure(TournamentMode.CircuitDesc[] circuits, Texture outFrame, Texture[] positions)
    {
        for (int i = 0; i < frames.Length; i++)
        {
            // Frames beyond the circuit count get an empty name and so show the placeholder.
            frames[i].Configure(i < circuits.Length ? circuits[i].name : string.Empty, outFrame, positions);
        }

        gameObject.SetActive(true);
    }

    public void WaitLoadLevel(string levelName)
    {
        levelToLoad = levelName;
        // The level loads 0.5 s after the click, while the punch plays.
        Invoke("loadLevelFrame", 0.5f);
    }

    void loadLevelFrame()
    {
        Frame.cantSelect = false;

        MainMenu.Echo = true;

        bool n = false;
        bool r = false;

        foreach (TournamentMode.CircuitDesc cD in TournamentControl.lastTournament.circuits)
        {
            if (cD.name == levelToLoad)
            {
                n = cD.night;
                r = cD.rain;
            }

            Debug.Log(cD.name + " " + levelToLoad);
        }

        // Loads the clicked level through LoadCircuit.Show, passing null as the second argument.
        LoadCircuit.Show(levelToLoad, null);
    }
}
