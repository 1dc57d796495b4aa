/// <summary>
/// Effects volume shared in memory only, not saved, starting at 1.
/// </summary>
public static class SoundEffectInGame
{
	public static float Volume = 1f;
}
