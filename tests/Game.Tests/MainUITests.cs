/*
 * Tests the MainUI scene: its zones and back key, saved settings, the language reload, the
 * parental quiz and the cup name prompt. Online points GAME_SERVER at a loopback HttpListener that
 * closes every request's response with no body. Solve reads the quiz's product from the screen and
 * answers it. Saved settings are checked by reusing one run's prefs file in a second Game.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	public class MainUITests
	{
		/// <summary>A loopback server answering every request, so the connectivity probe passes (GAME_SERVER).</summary>
		internal sealed class Online : IDisposable
		{
			readonly HttpListener http = new HttpListener();
			public Online()
			{
				// Binding to port 0 lets the system pick a free port. Its number builds the
				// prefix, and the listener is stopped so that HttpListener can take the port.
				var l = new TcpListener(IPAddress.Loopback, 0);
				l.Start();
				var url = "http://127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port + "/";
				l.Stop();
				http.Prefixes.Add(url);
				http.Start();
				// Only one request is awaited at a time; Answer closes each response and then asks
				// for the next.
				http.BeginGetContext(Answer, null);
				Environment.SetEnvironmentVariable("GAME_SERVER", url);
			}
			void Answer(IAsyncResult r)
			{
				// Once the listener is closed, EndGetContext throws, and the swallowed exception
				// ends the loop.
				try { http.EndGetContext(r).Response.Close(); http.BeginGetContext(Answer, null); } catch (Exception) { }
			}
			/// <summary>
			/// Clears GAME_SERVER, which later runs in the same process would otherwise still read.
			/// </summary>
			public void Dispose() { Environment.SetEnvironmentVariable("GAME_SERVER", null); http.Close(); }
		}

		/// <summary>Answers the open parental quiz right ("AxB").</summary>
		internal static string Solve(Game g)
		{
			var m = Regex.Match(g.Screen(), @"TxOperation: (\d)x(\d)");
			// For example, "TxOperation: 6x7" types 42 and accepts. The returned output includes
			// whatever the accept printed, such as an opened url.
			return g.Do("click BtnAnswer", "type " + int.Parse(m.Groups[1].Value) * int.Parse(m.Groups[2].Value), "click BtnParentalAccept", "wait 1");
		}

		[Fact]
		public void J13_ZonesOpenAndBackStepsOutButNotUnderAPopUp()
		{
			using var g = new Game("MainUI");
			g.Do("click BtnPlay", "wait 1");
			Assert.Contains("TxCups: Weekly cups", g.Screen());
			// Escape while the store is open leaves the store up and the cups zone under it.
			g.Do("click BtnStore", "wait 0.5", "key Escape", "wait 1");
			var s = g.Screen();
			Assert.Contains("[open] Store", s);
			Assert.Contains("TxCups: Weekly cups", s);
			// Once the store is closed, Escape steps out to the top menu with Play.
			g.Do("click BtnStoreClose", "wait 1", "key Escape", "wait 1");
			Assert.Contains("TxPlay: Play", g.Screen());
			g.Do("click BtnPlay", "click BtnAdventure", "wait 1");
			s = g.Screen();
			// On a fresh prefs file the adventure garage shows 1000 money and 50 diamonds.
			Assert.Contains("TxMoney: 0001000", s);
			Assert.Contains("TxDiamonds: 0000050", s);
			Assert.Contains("TxCustomVehicle: Bike", s);
			Assert.DoesNotContain("TxCups", s);
		}

		[Fact]
		public void J13_MenuReopensTheZoneItWasLeftIn()
		{
			using var g = new Game("MainUI");
			// Go leaves for the 3D menu's tournament list; its back key returns here.
			g.Do("click BtnPlay", "click BtnAdventure", "wait 1", "click BtnCustomStats", "wait 1", "click BtnGo", "wait 2", "key Escape", "wait 2");
			var s = g.Screen();
			// The stats tab, left through Go, is the zone the menu reopens.
			Assert.Contains("TxStatSpeed: Speed", s);
			Assert.DoesNotContain("TxPlay", s);
		}

		[Fact]
		public void J14_SettingsAreSavedAcrossARestart()
		{
			string prefs;
			using (var g = new Game("MainUI"))
			{
				// Sound and music are toggled off and controls set to left, then the same prefs
				// file is restarted.
				g.Do("click BtnSettings", "click BtnGameSettings", "wait 1", "click TglSound", "click TglMusic", "click BtnLeft");
				Assert.Equal("0", g.Pref("SoundVolume"));
				prefs = g.Prefs;
			}
			using (var g = new Game("MainUI", prefs))
			{
				Assert.Equal("Left", g.Pref("GameControl"));
				// The toggle came back off, so a click turns the sound on again.
				g.Do("click BtnSettings", "click BtnGameSettings", "wait 1", "click TglSound");
				Assert.Equal("1", g.Pref("SoundVolume"));
				Assert.Equal("0", g.Pref("MusicVolume"));
			}
		}

		[Fact]
		public void J14_J4_NewLanguageReloadsTheMenuThroughTheLoadingScreen()
		{
			using var g = new Game("MainUI");
			// One frame after confirming, the loading scene is up; a second later MainUI is back,
			// and in Spanish.
			g.Do("click BtnSettings", "click BtnGameSettings", "wait 1", "click BtnLanguage", "wait 1", "click Spanish", "click BtnLanguageOk", "frames 1");
			Assert.Contains("== LoadCircuit", g.Screen());
			g.Do("wait 1");
			var s = g.Screen();
			Assert.Contains("== MainUI", s);
			Assert.Contains("TxPlay: Jugar", s);
			Assert.Equal("Spanish", g.Pref("Language"));
		}

		[Fact]
		public void J14_ParentalQuizRefusesWrongAndEmptyAnswersBeforeRating()
		{
			using var online = new Online();
			using var g = new Game("MainUI");
			g.Do("click BtnSettings", "wait 1", "click BtnRate", "wait 1");
			// Accepting with no answer opens nothing and shows the wrong-answer text.
			Assert.DoesNotContain("[open url]", g.Do("click BtnParentalAccept", "wait 1"));
			Assert.Contains("TxWrong: Wrong answer", g.Screen());
			g.Do("wait 2", "click BtnRate", "wait 1");
			// 99 is larger than any product of two single digits, so it is refused too, and the
			// quiz closes.
			Assert.DoesNotContain("[open url]", g.Do("click BtnAnswer", "type 99", "click BtnParentalAccept", "wait 3"));
			Assert.DoesNotContain("[open] PopUpParental", g.Screen());
			g.Do("click BtnRate", "wait 1");
			// Only the right answer opens the store url.
			Assert.Contains("[open url] market://", Solve(g));
		}

		[Fact]
		public void J21_CupsAskForACartoonNameOnce()
		{
			using var g = new Game("MainUI");
			g.Do("click BtnPlay", "click BtnCups", "wait 1");
			var before = Regex.Match(g.Screen(), "TxName1: (.*)").Groups[1].Value;
			// BtnName1Up changes the first name part. The saved UserName starts with that part and
			// a space.
			g.Do("click BtnName1Up");
			var name = Regex.Match(g.Screen(), "TxName1: (.*)").Groups[1].Value.Trim();
			Assert.NotEqual(before.Trim(), name);
			g.Do("click BtnNameOk", "wait 1");
			Assert.StartsWith(name + " ", g.Pref("UserName"));
			Assert.Contains("TxCupName: Forest Cup", g.Screen());
			// Leaving cups and coming back skips the name pop-up once a name is saved.
			g.Do("key Escape", "wait 1", "click BtnCups", "wait 1");
			var s = g.Screen();
			Assert.DoesNotContain("[open] PopUpUserName", s);
			Assert.Contains("TxCupName: Forest Cup", s);
		}
	}
}
