/*
 * While alive, answers GM.RepositionIten by sending the item to a random GM.mainPath point;
 * integer Random.Range excludes the upper bound, so the index stays in range.
 */
using UnityEngine;

public class ItenPlacement : MonoBehaviour 
{
	void Awake()
	{
		GM.RepositionIten += RepositionIten;
	}

	void OnDestroy()
	{
		GM.RepositionIten -= RepositionIten;
	}

	void RepositionIten(Iten iten)
	{
		iten.SetPosition(GM.mainPath[Random.Range(0, GM.mainPath.Length)]);
	}
}
