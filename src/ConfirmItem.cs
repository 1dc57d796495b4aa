/// <summary>
/// Holds in MyType one of three part kinds, shared as static state.
/// </summary>
public static class ConfirmItem
{
	public enum NextType { Wheel, Chas, Esc }

	public static NextType MyType;
}
