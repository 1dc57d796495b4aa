/// <summary>
/// Player profile: bike part ids and user name kept in GhostPrefs with starting defaults and read
/// afresh on each get, the age taken from GameSettings.MaxAge, and whether the Social API's local
/// user is signed in.
/// </summary>
public static class UserInfo
{
	public static string MotoChasis {
		get { return GhostPrefs.GetString("MyChasis", "CHS-001"); }
		set { GhostPrefs.SetString("MyChasis", value); }
	}

	public static string MotoEscape {
		get { return GhostPrefs.GetString("MyEscape", "ESC-001"); }
		set { GhostPrefs.SetString("MyEscape", value); }
	}

	public static string MotoWheels {
		get { return GhostPrefs.GetString("MyWheels", "WHL-001"); }
		set { GhostPrefs.SetString("MyWheels", value); }
	}

	public static int Age {
		get { return GameSettings.MaxAge; }
	}

	public static string userName {
		get { return GhostPrefs.GetString("UserName", ""); }
		set { GhostPrefs.SetString("UserName", value); }
	}

	public static bool IsAutenticated {
		get { return UnityEngine.Social.localUser.authenticated; }
	}
}
