/*
 * Builds the NGUI menu scene in code. MainUI creates the camera, UI Root and the UIManager held in
 * the static ui field, then the header panels, the mode screens, the cups screen, the garage, the
 * store and the shared pop-ups. Several helpers write their results into ui, so they work only
 * after MainUI has set it. Buttons are bound to handler names given as strings, with optional
 * parameters and a localized caption label. Each pop-up is a UIPopUp whose content goes under its
 * Center child. The type command feeds text into the open on-screen keyboard.
 */
using System.Linq;
using UnityEngine;
using static Play.Scenes;

namespace Play
{
	/// <summary>
	/// The NGUI menu "MainUI": UIManager and the screens it sets up, their buttons wired to the public handlers as
	/// in the inspector. Zone panels hide by scaling to zero, so a hidden zone drops out of the printed screen.
	/// </summary>
	static class MainUIScene
	{
		/// <summary>
		/// This field is set at the start of MainUI. Settings, Store, CupsScreen, Garage, Stats and
		/// Characters each write their component into it.
		/// </summary>
		static UIManager ui;

		static ShowAndHide Panel(string name, Transform parent)
		{
			var p = Add<ShowAndHide>(name, parent);
			// Show and hide both take 0.3 seconds. Move is off, so only the scale changes.
			p.move = false; p.scale = true; p.scaleAmount = 0; p.time = p.hideTime = 0.3f; p.Immediatly = true;
			return p;
		}

		/// <summary>A button with its localized caption (TxName) and, if given, the arguments its handler takes.</summary>
		static UIButton Btn(string name, Transform parent, MonoBehaviour target, string method, string locId = null, params object[] args)
		{
			var b = Button(name, parent, target, method);
			// The arguments go onto onClick[0], the delegate that Button bound. With no arguments
			// that delegate is left as Button made it.
			if (args.Length > 0) b.onClick[0].parameters = args;
			// The caption name comes from the button name: BtnBack gives TxBack, and a name
			// without Btn, such as English, gives TxEnglish. A null locId adds no caption.
			if (locId != null) Label("Tx" + (name.StartsWith("Btn") ? name.Substring(3) : name), b.transform, "", locId);
			return b;
		}

		static UIPopUp PopUp(string name, Transform parent, out Transform center)
		{
			var p = Add<UIPopUp>(name, parent);
			// The same Center is wired into the pop-up and handed back through out, so callers put
			// content under it.
			center = Obj("Center", p.transform).transform;
			Set(p, "Center", center);
			return p;
		}

		static UIToggle Toggle(string name, Transform parent, MonoBehaviour target, string method, string locId, params object[] args)
		{
			var t = Add<UIToggle>(name, parent);
			// The collider sits on a child named after the toggle, such as TglSoundCollider.
			Add<BoxCollider>(name + "Collider", t.transform);
			var d = new EventDelegate(target, method);
			if (args.Length > 0) d.parameters = args;
			t.onChange.Add(d);
			// Substring(3) drops a three-letter prefix, so TglSound gives TxSound. A captioned
			// toggle therefore needs a name of at least three characters.
			if (locId != null) Label("Tx" + name.Substring(3), t.transform, "", locId);
			return t;
		}

		/// <summary>A list entry named after its item id, with the price tag the screens read while it is locked.</summary>
		static UIButton Item(string id, Transform list, MonoBehaviour target, string method, string caption)
		{
			var b = Button(id, list, target, method);
			b.gameObject.AddComponent<UI2DSprite>();
			// The handler is called with the item's own transform as its only parameter.
			b.onClick[0].parameters = new object[] { b.transform };
			Label("TxItem", b.transform, caption);
			Label("txItemPriceValue", Obj("ItemPrice", b.transform).transform);
			return b;
		}

		/// <summary>
		/// The id is also used as the metric.
		/// </summary>
		static UICustomize.ItemGame Game(string id, int price) { return new UICustomize.ItemGame { id = id, metric = id, price = price }; }

		[Scene("MainUI")]
		static void MainUI()
		{
			// This camera gets no position. It is tagged MainCamera and later also carries the
			// UICamera.
			var cam = Obj("Camera");
			cam.AddComponent<Camera>();
			cam.tag = "MainCamera";
			var root = Obj("UI Root").transform;
			ui = Add<UIManager>("UIManager", root);
			var loader = Obj("Loader", root);
			Label("TxLoader", loader.transform, "", "txLoading");
			loader.SetActive(false);
			Set(ui, "loader", loader);
			Set(ui, "MaskGarage", Obj("MaskGarage", root).transform);

			var am = Add<AnimationsManager>("Animations", root);
			Set(ui, "animations", am);
			am.UICam = cam.AddComponent<UICamera>();
			// Empty arrays are used here, not null.
			am.buttonScales = new UIButtonScale[0];
			am.Characters = new Animator[0];
			// The header panels sit directly under UI Root, each holding its own button or labels.
			am.money = Panel("Economy", root);
			Set(ui, "txMoney", Label("TxMoney", am.money.transform));
			Set(ui, "txDiamonds", Label("TxDiamonds", am.money.transform));
			am.btnBack = Panel("Back", root);
			Btn("BtnBack", am.btnBack.transform, ui, "OnClickBack", "mnBack");
			am.btnGo = Panel("Go", root);
			Btn("BtnGo", am.btnGo.transform, ui, "OnClickGo", "mnGo");
			am.tournamentTimer = Panel("TournamentTimer", root);
			am.btnSettings = Panel("Settings", root);
			var btnSettings = Btn("BtnSettings", am.btnSettings.transform, ui, "OnClickSettings", "settings");
			am.btnStore = Panel("StoreButton", root);
			Btn("BtnStore", am.btnStore.transform, ui, "OnClickStore", "mnStore");
			// Settings is built before MoreGames, because that button targets the GameSettings it
			// returns.
			var gs = Settings(root, btnSettings);
			am.btnMoreGames = Panel("MoreGames", root);
			Btn("BtnMoreGames", am.btnMoreGames.transform, gs, "OnClickMore", "mnMore");

			var main = Panel("MainPanel", root);
			Label("TxTitle", main.transform, "", "mnTitle");
			Btn("BtnPlay", main.transform, ui, "OnClickPlay", "mnPlay");
			am.animationsMain = new[] { main };
			var mode = Panel("ModePanel", root);
			Btn("BtnAdventure", mode.transform, ui, "OnClickAdventure", "mnAdventure");
			Btn("BtnCups", mode.transform, ui, "OnClickCups", "mnCups");
			am.animationsSelectMode = new[] { mode };
			// The timer label lives in the header's TournamentTimer panel but is handed to the
			// cups manager.
			am.animationsTournament = new[] { CupsScreen(root, Label("TxTournamentTimer", am.tournamentTimer.transform)) };
			Garage(root, am);

			Store(root);
			// The pack reveal comes from InterfaceScene.Pack, so both scenes build it the same
			// way.
			Set(ui, "unlockPack", InterfaceScene.Pack());
			Transform c;
			// c is reused as the out Center of each pop-up in turn.
			var msg = PopUp("PopUpMessage", root, out c).gameObject.AddComponent<UIMessagePopUp>();
			Set(msg, "iconMessage", Add<UI2DSprite>("IconMessage", c));
			Set(msg, "textMessage", Label("TxMessage", c));
			Fill(msg).gameObject.SetActive(false);
			Set(ui, "messages", msg);
			var pc = PopUp("PopUpParental", root, out c).gameObject.AddComponent<UIParentalControl>();
			Label("TxParentalQuestion", c, "", "mnParental");
			Set(pc, "mathOperation", Label("TxOperation", c));
			// The answer label sits inside the keyboard button.
			Set(pc, "userResult", Label("TxAnswer", Btn("BtnAnswer", c, pc, "OnClickKeyboard").transform));
			var error = Obj("ErrorBadge", c);
			Label("TxWrong", error.transform, "", "mnWrong");
			Set(pc, "errorBadge", error);
			// acceptButton takes the button's GameObject, not the UIButton.
			Set(pc, "acceptButton", Btn("BtnParentalAccept", c, pc, "OnClickAccept", "mnOk").gameObject);
			pc.gameObject.SetActive(false);
			Set(ui, "parentalControl", pc);
			var age = PopUp("PopUpAge", root, out c);
			Label("TxAgeInfo", c, "", "mnAgeInfo");
			// The close button calls Hide on the pop-up itself.
			Btn("BtnAgeClose", c, age, "Hide", "mnClose");
			age.gameObject.SetActive(false);
			ui.popUpAge = age;
			var names = PopUp("PopUpUserName", root, out c);
			var toon = names.gameObject.AddComponent<ToonUserName>();
			Set(toon, "popUp", names);
			Label("TxUserNameTitle", c, "", "mnUserName");
			// There are three name columns. Column i has BtnNameiUp and BtnNameiDown, bound to
			// UpNamesi and DownNamesi, around its label TxNamei.
			for (int i = 1; i <= 3; i++)
			{
				Btn("BtnName" + i + "Up", c, toon, "UpNames" + i);
				Set(toon, "name" + i, Label("TxName" + i, c));
				Btn("BtnName" + i + "Down", c, toon, "DownNames" + i);
			}
			Btn("BtnNameOk", c, toon, "OnNameSelected", "mnOk");
			names.gameObject.SetActive(false);
			Set(ui, "toonUserName", toon);
		}

		static GameSettings Settings(Transform root, UIButton btnSettings)
		{
			var gs = Add<GameSettings>("GameSettings", root);
			var t = gs.transform;
			Transform c;
			// All windows of the settings screen are pop-ups under GameSettings, and c points at
			// the Center of the window being filled.
			var wSettings = PopUp("WindowSettings", t, out c);
			Btn("BtnHelp", c, gs, "OnClickHelp", "help");
			Btn("BtnGameSettings", c, gs, "OnClickSettingsGame", "settings");
			Btn("BtnCredits", c, gs, "OnClickCredits", "setCred");
			Set(gs, "btnRateGame", Btn("BtnRate", c, gs, "OnClickRate", "mnRate"));
			Set(gs, "btnMoreGames", Btn("BtnMore", c, gs, "OnClickMore", "mnMore"));
			Btn("BtnRestore", c, gs, "OnClickRestore", "mnRestore");
			Btn("BtnAchievements", c, gs, "OnClickAchievements", "mnAchievements");
			var wGame = PopUp("WindowGameSettings", t, out c);
			// Each toggle carries its lever as a child, and both the toggle and the lever are set
			// on GameSettings.
			var snd = Toggle("TglSound", c, gs, "OnSoundChange", "mnSound");
			Set(gs, "tglSound", snd);
			Set(gs, "leverSounds", Obj("LeverSounds", snd.transform).transform);
			var mus = Toggle("TglMusic", c, gs, "OnMusicChange", "mnMusic");
			Set(gs, "tglMusic", mus);
			Set(gs, "leverMusic", Obj("LeverMusic", mus.transform).transform);
			Btn("BtnLeft", c, gs, "OnControlChangeLeft", "mnLeft");
			Btn("BtnRight", c, gs, "OnControlChangeRight", "mnRight");
			Set(gs, "controlMarker", Obj("ControlMarker", c).transform);
			Btn("BtnAge", c, gs, "OnClickChangeAge", "mnAge");
			Set(gs, "txUserAge", Label("TxUserAge", c));
			Btn("BtnLanguage", c, gs, "OnClickChangeLanguage", "mnLanguage");
			Set(gs, "txUserLanguage", Label("TxUserLanguage", c));
			var wHelp = PopUp("WindowHelp", t, out c);
			Label("TxHelp", c, "", "txHelp");
			var wCredits = PopUp("WindowCredits", t, out c);
			var grdCredits = Obj("GrdCredits", c).transform;
			Label("TxCredits", grdCredits, "", "txCredits");
			var popLanguage = PopUp("PopUpLanguage", t, out c);
			var grdLanguages = Obj("GrdLanguages", c).transform;
			// English uses locId en and Spanish uses es. Btn gets no arguments here, so the next
			// line gives each button its own transform as the parameter.
			foreach (var lang in new[] { "English", "Spanish" })
			{
				var b = Btn(lang, grdLanguages, gs, "OnLanguageChanged", lang == "English" ? "en" : "es");
				b.onClick[0].parameters = new object[] { b.transform };
			}
			// The marker sits inside the language grid, beside the language buttons.
			Set(gs, "languageMarker", Obj("LanguageMarker", grdLanguages).transform);
			Btn("BtnLanguageOk", c, gs, "ChangeLanguage", "mnOk");
			Btn("BtnLanguageClose", c, popLanguage, "Hide", "mnClose");
			var title = Panel("Title", t).gameObject.AddComponent<SettingsTitle>();
			Set(title, "txTitle", Label("TxSettingsTitle", title.transform));
			var back = Panel("SettingsBack", t);
			Btn("BtnSettingsBack", back.transform, gs, "OnClickBack", "mnBack");
			Set(gs, "btnSettingsBack", back);
			Set(gs, "title", Fill(title));
			Set(gs, "wSettings", wSettings);
			Set(gs, "wGameSettings", wGame);
			Set(gs, "wHelp", wHelp);
			Set(gs, "wCredits", wCredits);
			Set(gs, "popUpLanguage", popLanguage);
			Set(gs, "grdCredits", grdCredits);
			Set(gs, "grdLanguages", grdLanguages);
			Set(gs, "btnSettings", btnSettings);
			// All five windows start hidden, while the title and back panels stay active.
			foreach (var p in new[] { wSettings, wGame, wHelp, wCredits, popLanguage }) p.gameObject.SetActive(false);
			Set(ui, "settings", gs);
			return gs;
		}

		static void Store(Transform root)
		{
			Transform c;
			var pop = PopUp("Store", root, out c);
			var st = pop.gameObject.AddComponent<Store>();
			Set(st, "btnCoins", Btn("BtnAreaCoins", c, st, "OnClickAreaCoins", "mnCoins"));
			Set(st, "btnDiamonds", Btn("BtnAreaDiamonds", c, st, "OnClickAreaDiamonds", "mnDiamonds"));
			Set(st, "btnPacks", Btn("BtnAreaPacks", c, st, "OnClickAreaPacks", "mnPacks"));
			// Coin buttons show +1500, +4000 and +10000, and diamond buttons show +100, +900 and
			// +3500. The handlers are OnClickCoins1 to 3 and OnClickDiamonds1 to 3, with price
			// labels txPriceCoins1 and so on.
			foreach (var kind in new[] { "Coins", "Diamonds" })
			{
				var area = Obj("Area" + kind, c).transform;
				Set(st, "area" + kind, area.gameObject);
				var amounts = kind == "Coins" ? new[] { 1500, 4000, 10000 } : new[] { 100, 900, 3500 };
				for (int i = 1; i <= 3; i++)
				{
					var b = Btn("Btn" + kind + i, area, st, "OnClick" + kind + i);
					Label("TxAmount" + kind + i, b.transform, "+" + amounts[i - 1]);
					Set(st, "txPrice" + kind + i, Label("TxPrice" + kind + i, b.transform));
				}
			}
			var packs = Obj("AreaPacks", c).transform;
			Set(st, "areaPacks", packs.gameObject);
			// Each entry is short id, handler and caption, split on colons. Adv gives the object
			// PackAdv, the label TxPackAdv and the field txPriceAdv.
			foreach (var p in new[] { "Adv:OnClickAdventurePack:Adventure Time", "Ben10:OnClickBen10:Ben 10", "Regular:OnClickRegularShowPack:Regular Show",
				"Gumball:OnClickGumballPack:Gumball", "Clarence:OnClickClarencePack:Clarence", "StevenUniverse:OnClickStevenPack:Steven Universe" })
			{
				var f = p.Split(':');
				var pack = Obj("Pack" + f[0], packs).transform;
				Label("TxPack" + f[0], pack, f[2]);
				Set(st, "txPrice" + f[0], Label("TxPrice" + f[0], Button("btnBuyStorePack", pack, st, f[1]).transform));
				// The label's parent, PackagePurchased, is the object that starts hidden.
				Label("TxPurchased", Obj("PackagePurchased", pack).transform, "", "mnPurchased").transform.parent.gameObject.SetActive(false);
			}
			Btn("BtnStoreRestore", c, st, "OnClickRestore", "mnRestore");
			// The close button hides the pop-up object, not the Store component.
			Btn("BtnStoreClose", c, pop, "Hide", "mnClose");
			pop.gameObject.SetActive(false);
			Set(ui, "store", st);
		}

		/// <summary>A grid of ranking rows (position, name, time), empty until a ranking fills them.</summary>
		static UIGrid Rows(string name, Transform parent, int count, bool shown = true)
		{
			// Rows are named Row1 to RowN. A count of 0 gives an empty grid, and shown = false
			// starts the grid inactive.
			var grid = Add<UIGrid>(name, parent);
			for (int i = 0; i < count; i++)
			{
				var row = Add<UIRankingItem>("Row" + (i + 1), grid.transform);
				Set(row, "txUserPosition", Label("TxUserPosition", row.transform));
				Set(row, "txUserName", Label("TxUserName", row.transform));
				Set(row, "txUserTime", Label("TxUserTime", row.transform));
			}
			grid.gameObject.SetActive(shown);
			return grid;
		}

		/// <summary>
		/// The weekly cups (zone Tournament): TournamentsManager and one UITournament card a cup (T0 to T6, the
		/// server's series 1 to 7), each on four circuits of ListLevels; the trophies, rewards, end-of-week notice
		/// and no-connection pop-ups of the ranking server.
		/// </summary>
		static ShowAndHide CupsScreen(Transform root, UILabel timer)
		{
			var panel = Panel("CupsPanel", root);
			var tm = Add<TournamentsManager>("Cups", panel.transform);
			var list = Add<UICenterOnChild>("CupList", tm.transform);
			// Cup i takes four circuits starting at i and wrapping around. With five circuits, T3
			// gets circuits 3, 4, 0 and 1. An empty ListLevels makes the modulo throw.
			var circuits = Data.Circuits();
			var names = new[] { "Forest", "Beach", "Desert", "Snow", "City", "Volcano", "Rainbow" };
			var cups = Enumerable.Range(0, 7).Select(i => new CupsManager.CupData {
				id = "T" + i, name = names[i] + " Cup", circuit = Enumerable.Range(0, 4).Select(j => circuits[(i + j) % circuits.Length]).ToArray(),
				charracters = new[] { "Finn", "Ben", "Gumball", "Mordecai", "Me" } }).ToArray();
			tm.Cup = cups;
			tm.Frames = cups.Select(cup => {
				var f = Add<UITournament>(cup.id, list.transform);
				Label("TxCupName", f.transform, cup.name);
				Set(f, "btnCuttentWeek", Btn("BtnCurrentWeek", f.transform, f, "OnClickCurrentTournament", "mnThisWeek"));
				Set(f, "btnLastWeek", Btn("BtnLastWeek", f.transform, f, "OnClickLastTournament", "mnLastWeek"));
				// FindChild looks up the two week buttons just made, by name, to give them 2D
				// colliders.
				foreach (var b in new[] { "BtnCurrentWeek", "BtnLastWeek" }) f.transform.FindChild(b).gameObject.AddComponent<Collider2D>();
				Set(f, "grdCurrentRanking", Rows("GrdCurrentRanking", f.transform, 5));
				Set(f, "grdLastRanking", Rows("GrdLastRanking", f.transform, 5, false));
				Set(f, "txTrackTime", Label("TxTrackTime", f.transform));
				Set(f, "txPriceToPlay", Label("TxPriceToPlay", f.transform));
				Btn("BtnPlayCup", f.transform, f, "OnClickPlayTournament", "mnPlay");
				return Fill(f);
			}).ToArray();
			Set(tm, "tournamentList", list);
			// The arrow fields receive the UI2DSprite added to each button, not the button itself.
			Set(tm, "btnSwipeLeft", Btn("BtnCupLeft", tm.transform, tm, "MoveLeft").gameObject.AddComponent<UI2DSprite>());
			Set(tm, "btnSwipeRight", Btn("BtnCupRight", tm.transform, tm, "MoreRight").gameObject.AddComponent<UI2DSprite>());
			Set(tm, "txTournamentTimer", timer);

			Transform c;
			var rewards = PopUp("PopUpRewards", root, out c);
			Label("TxRewardsTitle", c, "", "txRewards");
			// One reward row is made per cup, seven in all.
			Set(rewards.gameObject.AddComponent<UIFinishTournament>(), "grdRewards", Rows("GrdRewards", c, cups.Length));
			Btn("BtnRewardsClose", c, rewards, "Hide", "mnClose");
			rewards.gameObject.SetActive(false);
			Set(tm, "finisTournament", rewards.GetComponent<UIFinishTournament>());

			var trophies = PopUp("PopUpTrophies", root, out c);
			var ut = trophies.gameObject.AddComponent<UITrophies>();
			Set(ut, "popUp", trophies);
			Set(ut, "trophiesTitle", Label("TxTrophiesTitle", c));
			foreach (var tab in new[] { "MyTrophies", "RankingTrophies" })
			{
				// The MyTrophies tab uses its own name as locId, while RankingTrophies uses
				// TrophiesRanking. Each tab's sprite is stored as bgMyTrophies or
				// bgRankingTrophies.
				var b = Btn("Btn" + tab, c, ut, "OnClick" + tab, tab == "MyTrophies" ? tab : "TrophiesRanking");
				b.gameObject.AddComponent<Collider2D>();
				Set(ut, "bg" + tab, b.gameObject.AddComponent<UI2DSprite>());
			}
			var mine = Obj("GrdMyTrophies", c).transform;
			Set(ut, "grdMyTrophies", mine.gameObject.AddComponent<UIGrid>());
			// fields lines up with cups by index, so T0's count goes to numberGumball and T6's to
			// numberClarence. It needs at least as many entries as there are cups.
			var fields = new[] { "numberGumball", "numberBen10", "numberRegular", "numberAdventure", "numberRetro", "numberSteven", "numberClarence" };
			for (int i = 0; i < cups.Length; i++)
			{
				var row = Obj("Trophies" + cups[i].id, mine).transform;
				Label("TxTrophyCup", row, cups[i].name);
				Set(ut, fields[i], Label("TxTrophyCount", row));
			}
			Set(ut, "grdRankingTrophies", Rows("GrdRankingTrophies", c, 5, false));
			Btn("BtnTrophiesClose", c, trophies, "Hide", "mnClose");
			trophies.gameObject.SetActive(false);
			// The trophies button calls Show on UITrophies and sits on the manager, outside the
			// pop-up.
			Btn("BtnTrophies", tm.transform, ut, "Show", "mnTrophies");

			var notice = Add<UIHiding>("Notice", root);
			var pop = PopUp("PopUpNotice", notice.transform, out c);
			Set(notice, "popUp", pop);
			Set(notice, "tx", Label("TxNotice", c));
			pop.gameObject.SetActive(false);

			// The no-connection pop-up lives under WebConnection, and the retry button calls back
			// into it.
			var web = Add<WebConnection>("WebConnection", root);
			pop = PopUp("PopUpNoConnection", web.transform, out c);
			Set(web, "popUp", pop);
			Label("TxNoConnection", c, "", "txLostConnection");
			Btn("BtnRetry", c, web, "OnClickRetry", "mnRetry");
			pop.gameObject.SetActive(false);

			// The manager starts inactive while its panel stays active.
			tm.gameObject.SetActive(false);
			ui.tournamentManager = tm;
			return panel;
		}

		/// <summary>The garage (zones Vehicle, Stats, Character): bike parts, upgrades and drivers.</summary>
		static void Garage(Transform root, AnimationsManager am)
		{
			var uic = Add<UICustomize>("Garage", root);
			var g = uic.transform;
			var tabs = Panel("GarageTabs", g);
			Set(uic, "btnCustomVehicle", Btn("BtnCustomVehicle", tabs.transform, uic, "ChangeCustomVehicle", "mnVehicle"));
			Set(uic, "btnCustomStats", Btn("BtnCustomStats", tabs.transform, uic, "ChangeCustomStats", "mnStats"));
			Set(uic, "btnCustomCharacter", Btn("BtnCustomCharacter", tabs.transform, uic, "ChangeCustomCharacter", "mnCharacter"));
			am.animationsCustomScene = new[] { tabs };

			var vehicle = Panel("PnlCustomVehicle", g);
			// One purchase pop-up is shared by all three part lists.
			var partPopUp = PartPopUp(root);
			foreach (var part in new[] { "Wheels:WHL", "Chasis:CHS", "Escape:ESC" })
			{
				var f = part.Split(':');
				// Each toggle passes itself to ChangeCustomArea, replacing the parameter list that
				// Toggle left empty.
				var tgl = Toggle("Tgl" + f[0], vehicle.transform, uic, "ChangeCustomArea", "mn" + f[0]);
				tgl.onChange[0].parameters = new object[] { tgl };
				tgl.gameObject.AddComponent<UI2DSprite>();
				Set(uic, "tgl" + f[0], tgl);
				var sclv = Add<UIScrollView>("Sclv" + f[0], vehicle.transform);
				Set(uic, "sclv" + f[0], sclv);
				var moto = Add<UICustomMoto>("List" + f[0], sclv.transform);
				// Enum.Parse needs Part to have members spelled Wheels, Chasis and Escape, or it
				// throws.
				moto.MotoPart = (UICustomMoto.Part)System.Enum.Parse(typeof(UICustomMoto.Part), f[0]);
				// Item i is priced 0, 400 or 900 and gets an id such as CHS-001 to CHS-003, which
				// matches the tags Bike.Build gives its part prefabs.
				moto.Items = new[] { 0, 400, 900 }.Select((p, i) => Game(f[1] + "-00" + (i + 1), p)).ToList();
				moto.popUpPurchasePart = partPopUp;
				foreach (var it in moto.Items) Item(it.id, moto.transform, moto, "OnCliciItem", it.id);
				Fill(moto);
			}
			Set(uic, "drgCustomList", Add<UIDragScrollView>("DrgCustomList", vehicle.transform));
			uic.EventListenerMoto = Add<Collider2D>("EventListenerMoto", vehicle.transform);
			// The bike sits under MotoCenter, and its frame pieces are looked up by name as
			// Bike.Build makes them.
			Set(uic, "Moto", Bike.Build("Moto", Obj("MotoCenter", vehicle.transform).transform));
			Set(uic, "pnlCustomVehicle", vehicle.gameObject);
			am.animationsCustomVehicle = new[] { vehicle };

			var stats = Panel("PnlCustomStats", g);
			Stats(root, stats.transform);
			Set(uic, "pnlCustomStats", stats.gameObject);
			am.animationsCustomStats = new[] { stats };

			var chars = Panel("PnlCustomCharacter", g);
			Characters(root, chars.transform);
			Set(uic, "pnlCustomCharacter", chars.gameObject);
			am.animationsCustomChars = new[] { chars };
			// The three panels and the garage start hidden. The tabs panel is left active inside
			// the hidden garage.
			foreach (var p in new[] { vehicle, stats, chars }) p.gameObject.SetActive(false);
			Fill(uic).gameObject.SetActive(false);
			ui.uiCustomize = uic;
		}

		static PurchasePart PartPopUp(Transform root)
		{
			Transform c;
			var pop = PopUp("PopUpPurchasePart", root, out c);
			var pp = pop.gameObject.AddComponent<PurchasePart>();
			Set(pp, "popUp", pop);
			Set(pp, "iconItem", Add<UI2DSprite>("IconItem", c));
			Set(pp, "itemPrice", Label("TxPartPrice", Btn("BtnBuyPart", c, pp, "OnClickPurchase", "mnBuy").transform));
			// Three pack buttons, OnClickPack1 to 3, each carry their label txPack1 to txPack3.
			for (int i = 1; i <= 3; i++) Set(pp, "txPack" + i, Label("TxPartPack" + i, Btn("BtnPartPack" + i, c, pp, "OnClickPack" + i).transform));
			Btn("BtnPartClose", c, pop, "Hide", "mnClose");
			pop.gameObject.SetActive(false);
			return pp;
		}

		static void Stats(Transform root, Transform panel)
		{
			var us = Add<UpgradeStats>("Stats", panel);
			// For each stat the loop builds a row: a level label, a price button bound to
			// OnClick<stat> with its price label and icon, and three Point sprites in
			// grd<stat>Points.
			foreach (var s in new[] { "Speed", "Acc", "Turbo" })
			{
				var row = Obj("Stat" + s, us.transform).transform;
				Label("TxStat" + s, row, "", "mn" + s);
				Set(us, "txLevel" + s, Label("TxLevel" + s, row));
				var price = Btn("Btn" + s, row, us, "OnClick" + s).transform;
				Set(us, "txPrice" + s, Label("TxPrice" + s, Obj("Price" + s, price).transform));
				Set(us, "iconPrice" + s, Add<UI2DSprite>("IconPrice" + s, price));
				var list = Obj("grd" + s + "Points", row).transform;
				for (int i = 0; i < 3; i++) Add<UI2DSprite>("Point" + i, list);
				Set(us, "list" + s, list);
			}
			Transform c;
			var pop = PopUp("PopUpPurchaseUpgrade", root, out c);
			var pu = pop.gameObject.AddComponent<PurchaseUpgrade>();
			// popUp is set directly here, while the other fields go through Set.
			pu.popUp = pop;
			Set(pu, "txUpgradePrice", Label("TxUpgradePrice", Btn("BtnBuyUpgrade", c, pu, "OnClickPurchase", "mnBuy").transform));
			for (int i = 1; i <= 3; i++)
			{
				var b = Btn("BtnUpgradePack" + i, c, pu, "OnClickPack" + i).transform;
				Set(pu, "txQuantityPack" + i, Label("TxQuantityPack" + i, b));
				Set(pu, "txPack" + i, Label("TxUpgradePack" + i, b));
			}
			Btn("BtnUpgradeClose", c, pop, "Hide", "mnClose");
			Fill(pu).gameObject.SetActive(false);
			Set(us, "pUpgrade", pu);
			// The stats component is filled last, after its pop-up, and then stored on ui.
			Set(ui, "upgradeStats", Fill(us));
		}

		static void Characters(Transform root, Transform panel)
		{
			var uc = Add<UICharacters>("Characters", panel);
			var groups = new[] { new[] { "Jake:0", "Finn:800", "Princess:1500", "Marcelline:2500" },
				new[] { "Ben:0", "Gwen:1200", "Rook:1800", "Kevin:2500" }, new[] { "Gumball:0", "Darwin:1000", "Penny:1500", "Richard:2000" } };
			// Twelve characters are flattened in group order. Each entry is name:price, so
			// Princess:1500 gives id Princess at 1500.
			uc.Characters = groups.SelectMany(l => l).Select(s => Game(s.Split(':')[0], int.Parse(s.Split(':')[1]))).ToList();
			for (int i = 0; i < 3; i++)
			{
				var list = Obj("List" + (i + 1), uc.transform).transform;
				// List1 to List3 hold the three groups in the same order as the flattened list.
				foreach (var s in groups[i]) Item(s.Split(':')[0], list, uc, "OnClickCharacter", s.Split(':')[0]);
				Set(uc, "list" + (i + 1), list);
			}
			foreach (var side in new[] { "Left", "Right" })
			{
				// The side buttons call OnPressLeft and OnPressRight and get 2D colliders.
				var b = Btn("BtnChars" + side, uc.transform, uc, "OnPress" + side);
				b.gameObject.AddComponent<Collider2D>();
				Set(uc, "btn" + side, b);
			}

			var pc = Add<PurchaseCharacter>("PurchaseCharacter", root);
			Transform c;
			var basic = PopUp("PopUpCharacter", pc.transform, out c);
			Set(pc, "basicCharPrice", Label("TxCharPrice", Btn("BtnBuyChar", c, pc, "OnClickPurchase", "mnBuy").transform));
			for (int i = 1; i <= 3; i++) Set(pc, "txPack" + i, Label("TxCharPack" + i, Btn("BtnCharPack" + i, c, pc, "OnClickPack" + i).transform));
			// Close runs two delegates in order: it hides the pop-up, then calls Hide on
			// PurchaseCharacter.
			Btn("BtnCharClose", c, basic, "Hide", "mnClose").onClick.Add(new EventDelegate(pc, "Hide"));
			var packs = PopUp("PopUpCharacterPack", pc.transform, out c);
			Set(pc, "packCharPrice", Label("TxCharPrice", Btn("BtnBuyCharCoins", c, pc, "OnClickPurchase", "mnBuy").transform));
			Set(pc, "packContentPrice", Label("TxPackPrice", Btn("BtnBuyCharPack", c, pc, "OnClickPack", "mnBuyPack").transform));
			Btn("BtnCharPackClose", c, packs, "Hide", "mnClose").onClick.Add(new EventDelegate(pc, "Hide"));
			Set(pc, "popUpBasic", basic);
			Set(pc, "popUpPackages", packs);
			// Six pack icons are created as sprites that carry only a name, Pack0 to Pack5.
			Set(pc, "bigPackIcons", Enumerable.Range(0, 6).Select(i => new Sprite { name = "Pack" + i }).ToArray());
			basic.gameObject.SetActive(false);
			packs.gameObject.SetActive(false);
			// The purchase component is filled while its pop-ups are already hidden, and then
			// hidden itself.
			Fill(pc).gameObject.SetActive(false);
			Set(uc, "purchaseCharacter", pc);
			ui.characters = uc;
		}

		/// <summary>Types text into the on-screen keyboard the game opened last (the parental quiz answer).</summary>
		[Command("type")]
		static void Type(Session s, string text)
		{
			// When no keyboard is open, or the current one is no longer active, the command prints
			// a notice and changes nothing.
			if (TouchScreenKeyboard.current == null || !TouchScreenKeyboard.current.active) { System.Console.Out.WriteLine("no keyboard open"); return; }
			TouchScreenKeyboard.current.text = text;
			// One frame runs so the game can read the new text.
			s.Frame();
		}
	}
}
