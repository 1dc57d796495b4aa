using UnityEngine;

public class CharracterSelection : MonoBehaviour
{
	public class CharacterInfo
	{
		public string name;
		public string price;
	}

	public static bool buyBlocked;

	public CharacterInfo lastChar;

	public void Arrows(bool activate)
	{
		// pending: show or hide the carousel arrows
	}

	public void UnlockCharacterSeed()
	{
		// pending: unlock the character just bought
	}

	public void UnchaseCharacters()
	{
		// pending: re-read the unlock state of every character
	}
}
