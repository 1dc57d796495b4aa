using UnityEngine;
using System.Collections;

public class DownloadObbExample : MonoBehaviour
{
	private string		mainPath;
	private string		expPath;
	private string		Debugger;
	private bool		dymamicEntry;
	private bool		dynamicEntry2;
	private WWW			zeroconfig = null;

	public DownloadObbExample()
	{
	}
	void Update () 
	{
		expPath = GooglePlayDownloader.GetExpansionFilePath ();
		if(!string.IsNullOrEmpty(expPath))
		{
			mainPath = GooglePlayDownloader.GetMainOBBPath (expPath);
			if(mainPath != null)
			{
				LoadingAssets( true );
				if(zeroconfig != null)
				{
					GameObject.Find("txtPercent").GetComponent<TextMesh>().text = zeroconfig.error == null ? (zeroconfig.progress * 100).ToString("#"):zeroconfig.error;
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
			if(!dymamicEntry)
			{
				StartCoroutine( LoadMainAssets( mainPath ) );
				dymamicEntry = true;
			}
		}
		else
		{
			if( !dynamicEntry2 )
			{
				GooglePlayDownloader.FetchOBB();
				dynamicEntry2 = true;
			}
		}

	}
	private IEnumerator LoadMainAssets(string path)
	{
		string direction = "file://" + path;
		
		Debugger = direction;
		zeroconfig = WWW.LoadFromCacheOrDownload(direction,0);
		yield return zeroconfig;
		// On an error Update keeps showing it in txtPercent and the next level is not loaded.
		if(zeroconfig.error != null)
			yield break;
		try
		{	
			Application.LoadLevel( Application.loadedLevel+1);
		}
		catch(UnityException ex)
		{
			Debugger = ex.Message;
		}
	}
}
