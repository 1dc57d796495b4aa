public static class UIHiding
{
	public enum Type { FinishTournament }

	public static void Show(string textId, Type type)
	{
		// pending: show a self-hiding notice with the localized text (like HidePopUp)
	}
}
