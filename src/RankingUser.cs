/*
 * Fills one row of the ranking. It loads the character portrait from Resources at DATAPATH + name
 * + "_3", colours the name, and sets the time text. The displayed name is localised when a text
 * exists for it.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingUser : MonoBehaviour
{
    const string DATAPATH = "Textures/CharactersInterface/";

    [SerializeField] RawImage character;
    [SerializeField] Text characterName;
    [SerializeField] Text pointsText;

    public void Configue(string charName, Color nameColor, string points)
    {
        character.texture = (Texture)Resources.Load(DATAPATH + charName + "_3", typeof(Texture));
        characterName.color = nameColor;

        pointsText.text = points;

        // The lookup key is the name with its spaces removed, so "Some Name" is looked up as
        // "SomeName".
        var lt = LocalizationManager.GetText(charName.Replace(" ", string.Empty));

        // With no localised entry, the raw character name is shown and the font is left unchanged.
        if (lt == null)
            characterName.text = charName;
        else
        {
            characterName.text = lt.text;
            if (!string.IsNullOrEmpty(lt.font))
            {
                // The font is replaced only when the entry names one and FontStore finds it.
                Font f = FontStore.GetFont(lt.font);
                if (f != null)
                    characterName.font = f;
            }
        }

    }
}
