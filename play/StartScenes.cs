/*
 * Builds the first scenes' objects by hand: each method, tagged with its scene name and a build
 * index where it has one, adds the components the game's scripts expect and wires their fields
 * with Set. In Logos the legal pop-up gets its centre, labels and three buttons bound to
 * LogosManager handlers, then is deactivated.
 */
using UnityEngine;
using static Play.Scenes;

namespace Play
{
	/// <summary>The first scenes: the expansion-file check (scene 0), the logo and legal screen (scene 1), the loading screen.</summary>
	static class StartScenes
	{
		[Scene("ObbCheck", Index = 0)]
		static void ObbCheck()
		{
			Add<DownloadObbExample>("ObbCheck");
			Add<TextMesh>("txtPercent");
		}

		[Scene("Logos", Index = 1)]
		static void Logos()
		{
			// The MainCamera tag lets Camera.main find it when pointing at objects.
			Obj("Camera").AddComponent<Camera>().tag = "MainCamera";
			var logos = Add<LogosManager>("Logos");
			logos.gameObject.AddComponent<SpriteRenderer>();
			var loader = Obj("Loader", logos.transform);
			loader.SetActive(false);
			var popUp = Add<UIPopUp>("PopUpLegal");
			var center = Obj("Center", popUp.transform).transform;
			Set(popUp, "Center", center);
			Label("TxLegalTitle", center, "", "txLegalTitle");
			Label("TxLegal", center, "", "txLegal").gameObject.AddComponent<UIUpdateText>();
			Button("BtnAccept", center, logos, "OnAcceptTerms", "btnAccept");
			Button("BtnPrivacy", center, logos, "OnClickPrivacy", "btnPrivacy");
			Button("BtnTerms", center, logos, "OnClickTerms", "btnTerms");
			popUp.gameObject.SetActive(false);
			Set(logos, "loader", loader);
			Set(logos, "popUpLegal", popUp);
		}

		[Scene("LoadCircuit")]
		static void LoadCircuitScene()
		{
			Obj("Camera").AddComponent<Camera>().tag = "MainCamera";
			Add<LoadCircuit>("LoadCircuit");
			Label("TxLoading", null, "", "txLoading");
		}
	}
}
