/// <summary>
/// Six tag names: four road surfaces, water and rocks.
/// </summary>
public static class TAG
{
	public const string ROAD_METAL = "RoadMetal";
	public const string ROAD_ASPHALT = "RoadAsphalt";
	public const string ROAD_DIRT = "RoadDirt";
	public const string ROAD_WOOD = "RoadWood";
	public const string WATER = "Water";
	public const string ROCKS = "Rocks";
}
