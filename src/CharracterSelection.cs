using UnityEngine;

/// <summary>
/// The 3D driver carousel (twin of UICharacters): arrows step through the drivers, a tap on the
/// shown one picks it when unlocked or opens its purchase, unless buying is blocked by another tab.
/// </summary>
public class CharracterSelection : MonoBehaviour
{
	[System.Serializable]
	public class CharacterInfo
	{
		public string name;
		public string price;
	}

	public static bool buyBlocked;

	public CharacterInfo lastChar;
	public CharacterInfo[] characters;
	public Transform drivers;
	public BasicButton btnChar, arrowLeft, arrowRight;
	public BuyCharracter buyPopUp;
	public TextMesh txName, txPrice;
	public GameObject selected;
	int current;

	void Start()
	{
		for (int i = 0; i < characters.Length; i++)
			if (characters[i].name == RaceCharracterSelection.CharracterName)
				current = i;
		arrowLeft.onClick += () => Step(-1);
		arrowRight.onClick += () => Step(1);
		btnChar.onClick += OnClickCharacter;
		UnchaseCharacters();
	}

	void Step(int direction)
	{
		current = Mathf.Clamp(current + direction, 0, characters.Length - 1);
		UnchaseCharacters();
	}

	/// <summary>
	/// Unlocked (saved under the driver's name, or free) drivers are picked; others open the
	/// purchase, with the pack that holds them offered too.
	/// </summary>
	void OnClickCharacter()
	{
		if (Unlocked(lastChar))
		{
			RaceCharracterSelection.CharracterName = lastChar.name;
			UnchaseCharacters();
		}
		else if (!buyBlocked)
		{
			BuyCharracter.megatron = lastChar.name;
			BuyCharracter.currentPackage = System.Array.IndexOf(Money.AdventureTimeContent, lastChar.name) >= 0 ? 0
				: System.Array.IndexOf(Money.Ben10Content, lastChar.name) >= 0 ? 1
				: System.Array.IndexOf(Money.GumballContent, lastChar.name) >= 0 ? 2
				: System.Array.IndexOf(Money.RegularShowContent, lastChar.name) >= 0 ? 3 : -1;
			buyPopUp.gameObject.SetActive(true);
		}
	}

	static bool Unlocked(CharacterInfo c)
	{
		return c.price == "0" || CryptoPlayerPrefs.GetInt(c.name, 0) == 1;
	}

	public void Arrows(bool activate)
	{
		arrowLeft.gameObject.SetActive(activate);
		arrowRight.gameObject.SetActive(activate);
	}

	public void UnlockCharacterSeed()
	{
		CryptoPlayerPrefs.SetInt(lastChar.name, 1);
		CloudStorage.SetInt(lastChar.name, 1);
		OnClickCharacter();
	}

	/// <summary>
	/// Shows the current driver with its price while locked, and marks the one picked.
	/// </summary>
	public void UnchaseCharacters()
	{
		lastChar = characters[current];
		foreach (Transform d in drivers)
			d.gameObject.SetActive(d.name == lastChar.name);
		txName.text = lastChar.name;
		txPrice.text = Unlocked(lastChar) ? string.Empty : lastChar.price;
		selected.SetActive(lastChar.name == RaceCharracterSelection.CharracterName);
	}
}
