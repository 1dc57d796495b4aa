/*
 * Drives a loading scene that waits for the Android expansion (OBB) file. Update polls for the
 * expansion path every frame. If the main OBB is present it starts one coroutine that loads the
 * file and shows its progress; if not, it asks GooglePlayDownloader to fetch the file once. When
 * loading succeeds, the coroutine moves on to the next scene by build index.
 */
using UnityEngine;
using System.Collections;

public class DownloadObbExample : MonoBehaviour
{
	private string		mainPath;
	private string		expPath;
	private string		Debugger;
	private bool		loadStarted;
	private bool		fetchStarted;
	private WWW			obbRequest = null;

	void Update () 
	{
		// When the path is null or empty nothing happens this frame, so loading and fetching both
		// wait until a path appears.
		expPath = GooglePlayDownloader.GetExpansionFilePath ();
		if(!string.IsNullOrEmpty(expPath))
		{
			mainPath = GooglePlayDownloader.GetMainOBBPath (expPath);
			if(mainPath != null)
			{
				LoadingAssets( true );
				if(obbRequest != null)
				{
					// Progress is formatted with "#": 0.42 becomes "42" and 0 becomes an empty
					// string. Once the request has an error, the error text is shown instead.
					GameObject.Find("txtPercent").GetComponent<TextMesh>().text = obbRequest.error == null ? (obbRequest.progress * 100).ToString("#"):obbRequest.error;
				}
			}
			else
			{
				LoadingAssets( false );
			}
		}
	}
	private void LoadingAssets( bool assets )
	{
		if(assets)
		{
			// The two flags make the load coroutine and FetchOBB start at most once each, even
			// though Update calls this every frame.
			if(!loadStarted)
			{
				StartCoroutine( LoadMainAssets( mainPath ) );
				loadStarted = true;
			}
		}
		else
		{
			if( !fetchStarted )
			{
				GooglePlayDownloader.FetchOBB();
				fetchStarted = true;
			}
		}

	}
	private IEnumerator LoadMainAssets(string path)
	{
		string direction = "file://" + path;
		
		Debugger = direction;
		obbRequest = WWW.LoadFromCacheOrDownload(direction,0);
		yield return obbRequest;
		// On an error Update keeps showing it in txtPercent and the next level is not loaded.
		if(obbRequest.error != null)
			yield break;
		try
		{	
			// The scene after the current one in build order is loaded, so this scene must sit
			// directly before the game's first scene.
			Application.LoadLevel( Application.loadedLevel+1);
		}
		catch(UnityException ex)
		{
			Debugger = ex.Message;
		}
	}
}
