using UnityEngine;

public static class VehicleManager
{
	public static void Start(TextAsset resourceList)
	{
		// pending: read the part and character names from resourceList
	}

	public static void CreateNewTourment()
	{
		// pending: fill GM.mainPlayerProperties, GM.competitorsProterties and GM.tournamentProperties
	}
}
