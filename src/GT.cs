using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Game-wide static state: the current mode, the unlocked content, and tournaments keyed by
/// integer.
/// </summary>
public class GT : MonoBehaviour
{
	public enum TypeGame { Adventure, Cups }
	public enum Content { AdventureTime, Gumball, Ben10, RegularShow, Mistery, None }

    public static TypeGame Game = TypeGame.Adventure; //Set adventure like default type game
	public static Content UnlockedContent = Content.None; //Set None content like default unlocked content

    public static Dictionary<int, string> Tournaments = new Dictionary<int, string>();
}
