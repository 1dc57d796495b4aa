/// <summary>
/// Flags, so Cup and Adventure combine; 3 means both.
/// </summary>
[System.Flags]
public enum GameTypeFilter { Cup = 1, Adventure = 2 }
