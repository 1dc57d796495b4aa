/*
 * Destroys its object on Awake when gameType's flags lack the current GT.Game mode; other modes
 * keep it.
 */
using UnityEngine;

public class GameTypeActivate : MonoBehaviour
{
	[BitMask(typeof(GameTypeFilter))]
	public GameTypeFilter gameType;

	void Awake()
	{
		bool destroy = false;
		switch (GT.Game)
		{
			case GT.TypeGame.Cups:
				destroy = (gameType & GameTypeFilter.Cup) == 0;
				break;
			case GT.TypeGame.Adventure:
				destroy = (gameType & GameTypeFilter.Adventure) == 0;
				break;
		}
		if (destroy)
		{
			Destroy(gameObject);
		}
	}
}
