/// <summary>
/// One racer's setup and results: character, bike parts, stats, race time and places.
/// </summary>
[System.Serializable]
public class VehicleProperties
{
	public string character;
	public string chasis;
	public string escape;
	public string wheels;
	public float speed;
	public float acceleration;
	public float health;
	public float turboTime;
	public float time;
	public int position;
	public int lastRacePos;
	public int points;
}
