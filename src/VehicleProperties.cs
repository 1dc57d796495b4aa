[System.Serializable]
public class VehicleProperties
{
	public string character;
	public float speed;
	public float acceleration;
	public float health;
	public float turboTime;
	public float time;
	public int position;
	public int lastRacePos;
	public int points;
}
