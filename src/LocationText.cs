/// <summary>
/// One localized entry: the text and the name of the font it needs (empty for the default font).
/// </summary>
public class LocationText {
	public string text;
	public string font;
}
