/*
 * Builds the 3D menu scene and two standalone screens in code. Each [Scene] method creates named
 * objects, adds the components the game scripts expect, and points their fields at the new
 * children, either directly or through Set with a field-name string, before passing each component
 * to Fill. Interface first makes the header pieces on IM: money, pop-ups, tutorial, purchase gate,
 * main menu and energy. It then runs Garage, Tournaments, Cups, Store and Settings, and calls
 * Fill(im) only after all of them have set IM's fields. The swipe command drives pointer input
 * across a named collider.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Play.Scenes;

namespace Play
{
	/// <summary>
	/// The older 3D menu "InteractiveInterface" (collider buttons, TextMesh texts, some NGUI pop-ups), and the level
	/// select and multiplayer lobby screens that nothing in the code loads (started with --scene).
	/// </summary>
	static class InterfaceScene
	{
		/// <summary>
		/// Every visual object gets a MeshRenderer, so later code can fetch it with
		/// GetComponent&lt;Renderer&gt;, as the tournament frames and the pack contents do.
		/// </summary>
		static GameObject R(string name, Transform parent)
		{
			var g = Obj(name, parent);
			g.AddComponent<MeshRenderer>();
			return g;
		}

		/// <summary>
		/// The camera sits at z = -10 with no rotation, so it looks along +z at objects near the
		/// origin. Its MainCamera tag makes it the one Camera.main returns.
		/// </summary>
		static Camera Cam()
		{
			var cam = Obj("Camera");
			cam.transform.position = new Vector3(0, 0, -10);
			cam.tag = "MainCamera";
			return cam.AddComponent<Camera>();
		}

		/// <summary>A collider button of the 3D menu; label is the text of its art.</summary>
		static BasicButton Btn(string name, Transform parent, string label = null)
		{
			// R supplies the renderer and the BoxCollider gives the button a hit area. A button
			// made without a label carries no TextMesh, as with the coin and diamond amount
			// buttons.
			var b = R(name, parent).AddComponent<BasicButton>();
			b.gameObject.AddComponent<BoxCollider>();
			if (label != null) b.gameObject.AddComponent<TextMesh>().text = label;
			return b;
		}

		static TextMesh Text(string name, Transform parent, string text = "")
		{
			var t = Add<TextMesh>(name, parent);
			t.text = text;
			return t;
		}

		/// <summary>
		/// Used for fields typed as Collider: it builds the same button and returns only its
		/// collider, so the BasicButton stays on the object.
		/// </summary>
		static Collider Coll(string name, Transform parent, string label = null) { return Btn(name, parent, label).collider; }

		/// <summary>
		/// Creates an empty texture that carries only a name. Texs numbers from 1, so Texs("bw", 3)
		/// gives bw1, bw2 and bw3, matching the names the part items use for n = 1 to 3.
		/// </summary>
		static Texture Tex(string name) { return new Texture { name = name }; }

		static Texture[] Texs(string name, int n) { return Enumerable.Range(1, n).Select(i => Tex(name + i)).ToArray(); }

		/// <summary>
		/// Deactivates the component's object and returns the same component, so it can wrap an
		/// assignment such as im.popUp = Off(...).
		/// </summary>
		static T Off<T>(T c) where T : Component { c.gameObject.SetActive(false); return c; }

		/// <summary>An NGUI pop-up: a UIPopUp with its Center.</summary>
		static T NPop<T>(string name) where T : Component
		{
			var p = Add<UIPopUp>(name);
			// The Center child is wired while the object is still active. The pop-up is
			// deactivated before any T is added.
			Set(p, "Center", Obj("Center", p.transform).transform);
			p.gameObject.SetActive(false);
			// For T = UIPopUp the pop-up itself is returned. Otherwise T is added beside it on the
			// same inactive object, which is why PurchaseAdventure can later reach the pop-up with
			// GetComponent<UIPopUp>.
			return typeof(T) == typeof(UIPopUp) ? p as T : p.gameObject.AddComponent<T>();
		}

		/// <summary>
		/// Drivers are listed in selection order, with prices kept as strings and the first two
		/// free. The same array goes to CharracterSelection and also names one child per driver
		/// under Drivers.
		/// </summary>
		static readonly CharracterSelection.CharacterInfo[] drivers = {
			new CharracterSelection.CharacterInfo { name = "Jake", price = "0" }, new CharracterSelection.CharacterInfo { name = "Gumball", price = "0" },
			new CharracterSelection.CharacterInfo { name = "Princess", price = "30" }, new CharracterSelection.CharacterInfo { name = "Darwin", price = "40" },
			new CharracterSelection.CharacterInfo { name = "Gwen", price = "40" } };

		// Garage parts as the MainUI garage lists them: id, price in coins.
		static readonly string[] parts = { "WHL", "CHS", "ESC" };
		/// <summary>
		/// This array gives the price of the n-th item in every carousel, so item 1 costs 0, item 2
		/// costs 400 and item 3 costs 900. Its length also sets how many items each carousel gets.
		/// The parts array is indexed by carousel position, so its order must follow Wheels,
		/// Chasis, Escape in Garage.
		/// </summary>
		static readonly int[] partPrices = { 0, 400, 900 };

		/// <summary>
		/// The build order matters. Garage creates im.interfaceMenu, which Tournaments reads, and
		/// the upgrade pop-up reuses im.money, so the header must exist first.
		/// </summary>
		[Scene("InteractiveInterface")]
		static void Interface()
		{
			var camera = Cam();
			var im = Add<IM>("IM");
			var me = im.transform;
			im.money = Text("TxMoney", me);
			im.diamonds = Text("TxDiamonds", me);
			im.loader = Text("Loader", me, "Loading...").gameObject;
			// The loader starts hidden, and UIReturn is handed this same object.
			im.loader.SetActive(false);
			im.popUp = Off(Add<PopUpBasic>("PopUpBasic"));
			im.popUp.text = Text("TxMessage", im.popUp.transform);
			im.hidePopUp = Add<HidePopUp>("HidePopUp");
			im.hidePopUp.tx = Text("TxNotice", im.hidePopUp.transform);
			Fill(im.hidePopUp);
			im.hidePopUp.gameObject.AddComponent<ShowAndHideAnim>();
			var ret = Add<UIReturn>("Return");
			Set(ret, "loader", im.loader);
			// The blocker starts inactive under Return.
			var blocker = Obj("Blocker", ret.transform);
			blocker.SetActive(false);
			Set(ret, "blokcker1", blocker);

			// Tutorial badges; while one is open, parts cannot be tapped.
			im.tm = Add<TutorialManager>("Tutorial");
			// The tutorial text and close button sit under Center, which has its own
			// ShowAndHideAnim. Bg sits beside Center, directly under the tutorial.
			im.tm.center = Obj("Center", im.tm.transform).transform;
			im.tm.center.gameObject.AddComponent<ShowAndHideAnim>();
			im.tm.text = Text("TxTutorial", im.tm.center);
			im.tm.btnClose = Btn("BtnCloseTutorial", im.tm.center, "OK");
			im.tm.bg = R("Bg", im.tm.transform).transform;
			Fill(im.tm);

			// The purchase gate: hold its button for timeLimit seconds.
			var gate = im.parentalControl = Add<ParentalControl>("ParentalControl");
			gate.title = Text("TxGateTitle", gate.transform, "Ask a grown-up");
			gate.warning = Text("TxGateWarning", gate.transform, "Hold the button to buy");
			gate.Counter = Obj("Counter", gate.transform);
			gate.CounText = Text("TxCount", gate.Counter.transform);
			// The counter starts hidden, and TxCount lives under it, so the count shows only
			// together with the counter.
			gate.Counter.SetActive(false);
			gate.myButton = Coll("BtnHold", gate.transform, "Hold");
			gate.myCloseButton = Btn("BtnCloseGate", gate.transform, "X");
			gate.BG = R("Bg", gate.transform);
			// The gate is filled first and only then deactivated, because Fill hands the same
			// component back.
			Fill(gate).gameObject.SetActive(false);

			// NGUI pop-ups the tournament unlock and the packs use.
			im.messagePopUp = NPop<UIMessagePopUp>("MessagePopUp");
			// The message label is an NGUI label set on the UIMessagePopUp that NPop added.
			Set(im.messagePopUp, "textMessage", Label("TxMessage", im.messagePopUp.transform));
			Fill(im.messagePopUp);
			// The quiz pop-up is filled and stored on im in one step.
			im.parentalQuiz = Fill(NPop<UIParentalControl>("ParentalQuiz"));

			// Main menu.
			var mm = im.mainMenu = Add<MainMenu>("MainMenu");
			mm.QuickRaceButton = Btn("BtnQuickRace", mm.transform, "Quick race");
			mm.CupButton = Btn("BtnCups", mm.transform, "Cups");
			mm.AdventureButton = Btn("BtnAdventure", mm.transform, "Adventure");
			mm.MoneyButton = Btn("BtnStore", mm.transform, "Store");
			mm.ConfigButton = Btn("BtnSettings", mm.transform, "Settings");
			// The New badge starts hidden.
			mm.New = Text("New", mm.transform, "New!").gameObject;
			mm.New.SetActive(false);
			Fill(mm);
			// The camera movement must exist before Garage, which hands it to OptionsController as
			// MainCameraControl.
			im.camMove = Add<CameraMovement>("CameraMovement");

			// Energy: five batteries, the repair countdown and its pop-up.
			var health = Add<HealthMoto>("Health");
			health.bateriesContainer = Obj("Batteries", health.transform).transform;
			health.mnuRepair = Obj("RepairMenu", health.transform);
			health.btnRepair = Btn("BtnRepair", health.mnuRepair.transform, "Repair");
			health.txTime = Text("TxRepairTime", health.mnuRepair.transform);
			health.mnuRepair.SetActive(false);
			var energy = health.energyS = Add<EnergyPopUp>("EnergyPopUp");
			energy.center = Obj("Center", energy.transform);
			energy.bg = R("Bg", energy.transform);
			energy.btnRepair = Btn("BtnRepairDiamonds", energy.center.transform, "Repair now");
			energy.btnClose = Btn("BtnCloseEnergy", energy.center.transform, "X");
			energy.remainingTime = Text("TxRemaining", energy.center.transform);
			energy.repairPrice = Text("TxRepairPrice", energy.center.transform);
			energy.bateriesContainer = Obj("Batteries", energy.center.transform).transform;
			// Five batteries are made twice, Battery0 to Battery4, once under the header's
			// container and once under the pop-up's container.
			for (int i = 0; i < 5; i++)
			{
				Add<SpriteRenderer>("Battery" + i, health.bateriesContainer);
				Add<SpriteRenderer>("Battery" + i, energy.bateriesContainer);
			}
			// The energy pop-up is filled and hidden before health is filled, and health's energyS
			// field already points at it.
			Fill(energy).gameObject.SetActive(false);
			Fill(health);

			Garage(im, camera);
			Tournaments(im);
			Cups(im);
			Store(im);
			Settings(im);
			Fill(im);
		}

		/// <summary>The garage: tabs, part carousels, the bike, stats with upgrades, drivers, and their buy pop-ups.</summary>
		static void Garage(IM im, Camera camera)
		{
			// OptionsController and MainMenu point at each other: oc.myMenu here and
			// mainMenu.control on the next lines. MainMenu must therefore already exist from
			// Interface.
			var menu = im.interfaceMenu = Add<InterfaceMenu>("InterfaceMenu");
			var oc = menu.controller = Add<OptionsController>("Options");
			oc.myMenu = im.mainMenu;
			im.mainMenu.control = oc;
			oc.MainCameraControl = im.camMove;
			var tabs = menu.transform;
			oc.buttonCustomize = Btn("BtnCustomize", tabs, "Customize");
			oc.buttonStats = Btn("BtnStats", tabs, "Stats");
			oc.buttonCharacter = Btn("BtnCharacters", tabs, "Drivers");
			oc.buttonRun = Btn("BtnRun", tabs, "Go!");
			oc.CustomWheels = Btn("customWheels", tabs, "Wheels");
			oc.CustomChasis = Btn("customChasis", tabs, "Chassis");
			oc.CustomEscape = Btn("customEscape", tabs, "Exhausts");

			// The bike the garage shows, CameraBehaviour on the menu camera.
			var cb = camera.gameObject.AddComponent<CameraBehaviour>();
			// Rotation starts disabled. Its target is set once the bike exists.
			var rot = camera.gameObject.AddComponent<RotateCameraVehicle>();
			rot.enabled = false;
			cb.NavCam = camera.gameObject.AddComponent<CameraNavigation>();
			cb.InterfaceCamera = camera;
			cb.Target = Obj("Motos").transform;
			// The bike is built under Motos/Moto. Bike.Build also registers the wheel, chassis and
			// exhaust prefabs under their Moto/Parts paths, tagged with their ids.
			var moto = Bike.Build("MotoModel", Obj("Moto", cb.Target).transform);
			rot.target = moto;
			oc.collMoto = moto.gameObject.AddComponent<BoxCollider>();
			cb.ArrowLeft = R("ArrowLeft", camera.transform);
			cb.ArrowRight = R("ArrowRight", camera.transform);
			cb.ButtonsBehaviour = Add<InterfaceButtons>("InterfaceButtons");
			cb.ButtonsBehaviour.ConfirmPopUp = Obj("ConfirmPopUp", cb.ButtonsBehaviour.transform);
			cb.ButtonsBehaviour.ConfirmPopUp.SetActive(false);
			// SlideVehicle shares the camera object and gets the CameraBehaviour together with its
			// CameraNavigation.
			var slide = camera.gameObject.AddComponent<SlideVehicle>();
			slide.MyCamera = cb;
			slide.MyControl = cb.NavCam;

			// Upgrade bars and buttons.
			cb.InterfaceControl = Fill(Add<InterfaceController>("InterfaceController"));
			var stats = Obj("Stats", tabs);
			var up = Add<BuyUpgrade>("BuyUpgrade");
			Text("Price", up.transform);
			Text("Money", Obj("MyMoney", up.transform).transform);
			R("BG", up.transform);
			up.CloseButton = Coll("BtnCloseUpgrade", up.transform, "X");
			up.BuyItemButton = Coll("BtnBuyUpgrade", up.transform, "Buy");
			up.BuyMinButton = Coll("BtnUpgradeCoins1", up.transform);
			up.BuyMedButton = Coll("BtnUpgradeCoins2", up.transform);
			up.BuyMaxButton = Coll("BtnUpgradeCoins3", up.transform);
			up.HeaderMoney = im.money;
			// Each stat maps to one of BuyUpgrade's own Transform arrays, and the loop fills those
			// arrays in place. An array with five slots gets Speed1 to Speed5 under UpgradeSpeed,
			// so the array lengths decide how many bar segments are made.
			var bars = new Dictionary<string, Transform[]> { { "Speed", up.uSpeed }, { "Acc", up.uAcc }, { "Turbo", up.uTurbo } };
			foreach (var kv in bars)
			{
				var stat = Obj("Upgrade" + kv.Key, stats.transform).transform;
				Text("Price", stat);
				R("ButtonColor", stat);
				var b = Btn("BtnUpgrade" + kv.Key, stat, "+ " + kv.Key);
				// The key decides which pair of fields, on BuyUpgrade and on OptionsController,
				// gets this row and its button. Any key other than Speed or Acc falls through to
				// Turbo.
				if (kv.Key == "Speed") { up.UpgradeSpeed = stat; oc.UpgradeSpeed = b; }
				else if (kv.Key == "Acc") { up.UpgradeAcc = stat; oc.UpgradeAcc = b; }
				else { up.UpgradeTurbo = stat; oc.UpgradeTurbo = b; }
				for (int i = 0; i < kv.Value.Length; i++) kv.Value[i] = R(kv.Key + (i + 1), stat).transform;
			}
			// The upgrade pop-up is filled before it is hidden, and one object is shared by
			// im.buyUpgrade and oc.puUpgrade.
			im.buyUpgrade = oc.puUpgrade = Off(Fill(up));
			oc.BuyPopUp = up.gameObject;

			// A part's buy pop-up (coins), then the three part carousels ("order_id_name", each with its price box).
			var be = Add<BuyElement>("BuyElement");
			be.MyCam = camera;
			Text("Price", be.transform);
			Text("Money", Obj("MyMoney", be.transform).transform);
			R("ItemIMG", be.transform);
			R("BG", be.transform);
			be.CloseButton = Coll("BtnCloseItem", be.transform, "X");
			be.BuyItemButton = Coll("BtnBuyItem", be.transform, "Buy");
			be.BuyMinButton = Coll("BtnItemCoins1", be.transform);
			be.BuyMedButton = Coll("BtnItemCoins2", be.transform);
			be.BuyMaxButton = Coll("BtnItemCoins3", be.transform);
			oc.puItems = Off(be);
			var carousels = new List<CustomPart>();
			// carousels.Count is 0, 1 and 2 across this loop and indexes parts, so Wheels pairs
			// with WHL, Chasis with CHS and Escape with ESC.
			foreach (var kind in new[] { "Wheels", "Chasis", "Escape" })
			{
				var holder = Obj("Part" + kind, tabs).transform;
				var cp = Add<CustomPart>("cnt" + kind, holder);
				cp.parent = holder;
				cp.MyMoto = moto;
				cp.BuyPopUp = be.gameObject;
				cp.MotoCollider = oc.collMoto;
				cp.StaticCollider = cp.gameObject.AddComponent<BoxCollider>();
				cp.SlideCam = camera;
				cp.backBW = Texs("bw", 3);
				cp.backColor = Texs("color", 3);
				cp.YLimit = 5;
				cp.PartSound = holder.gameObject.AddComponent<AudioSource>();
				for (int n = 1; n <= partPrices.Length; n++)
				{
					// Item names follow order_id_name. For Chasis, n = 1 gives 1_CHS-001_Basic and
					// n = 2 gives 2_CHS-002_Pro2.
					var item = R(n + "_" + parts[carousels.Count] + "-00" + n + "_" + (n == 1 ? "Basic" : "Pro" + n), cp.transform);
					item.GetComponent<Renderer>().material.mainTexture = Tex("bw" + n);
					item.AddComponent<BoxCollider>();
					R("Quad", item.transform);
					var box = R("PriceBoxItems", item.transform);
					box.AddComponent<BoxCollider>();
					// The price box shows partPrices[n - 1], so item 1 reads 0 and item 3 reads
					// 900.
					Text("PriceTextChar", box.transform, partPrices[n - 1].ToString());
				}
				carousels.Add(Fill(cp));
			}
			im.partsManager = carousels.ToArray();
			// OptionsController gets the holder objects, which all start inactive. CameraBehaviour
			// instead gets the CustomPart objects themselves.
			oc.partWheels = carousels[0].transform.parent.gameObject;
			oc.partChasis = carousels[1].transform.parent.gameObject;
			oc.partEscape = carousels[2].transform.parent.gameObject;
			foreach (var c in carousels) c.transform.parent.gameObject.SetActive(false);
			cb.Wheels = carousels[0].gameObject; cb.Chasiss = carousels[1].gameObject; cb.Escapes = carousels[2].gameObject;
			cb.BuyPopUp = be.gameObject;
			// Only the wheels carousel's static collider is handed to collItens.
			oc.collItens = carousels[0].StaticCollider;
			// The buy pop-up is filled only after every carousel has taken its object as BuyPopUp.
			Fill(be);
			Fill(cb);
			Fill(slide);
			Fill(cb.ButtonsBehaviour);

			// Drivers and their buy pop-up (diamonds, or the pack that holds them).
			var cs = im.charsManager = oc.charsManager = Add<CharracterSelection>("Characters", tabs);
			cs.characters = drivers;
			cs.drivers = Obj("Drivers", cs.transform).transform;
			foreach (var d in drivers) Obj(d.name, cs.drivers);
			cs.btnChar = Btn("BtnChar", cs.transform);
			cs.arrowLeft = Btn("BtnArrowLeft", cs.transform, "<");
			cs.arrowRight = Btn("BtnArrowRight", cs.transform, ">");
			// Arrows(false) is called as soon as both arrow buttons exist, before Fill.
			cs.Arrows(false);
			cs.txName = Text("TxDriver", cs.transform);
			cs.txPrice = Text("TxDriverPrice", cs.transform);
			cs.selected = Text("Selected", cs.transform, "(your driver)").gameObject;
			// One BuyCharracter is shared by the selection, by im and by oc, and it points back at
			// the selection through CharSelect.
			var bc = cs.buyPopUp = im.buyCharracter = oc.puChar = Add<BuyCharracter>("BuyCharracter");
			bc.CharSelect = cs;
			var t = bc.transform;
			bc.CloseButton = Btn("BtnCloseChar", t, "X");
			bc.BuyItemButton = Btn("BtnBuyChar", t, "Buy");
			bc.BuyMinButton = Btn("BtnCharDiamonds1", t);
			bc.BuyMedButton = Btn("BtnCharDiamonds2", t);
			bc.BuyMaxButton = Btn("BtnCharDiamonds3", t);
			bc.btnChar = Btn("BtnCharArea", t);
			bc.btnPack = Btn("BtnPackArea", t);
			bc.btnBuyPack = Btn("BtnBuyPack", t, "Buy pack");
			bc.bg = R("Bg", t);
			bc.areaCenter = Obj("Area", t).transform;
			Text("Money", Obj("MyMoney", bc.areaCenter).transform);
			Text("Price", bc.areaCenter);
			Add<SpriteRenderer>("CharIMG", bc.areaCenter);
			bc.packArea = Obj("PackArea", t);
			var suggested = Obj("SugeredPacks", bc.packArea.transform).transform;
			foreach (var pack in new[] { "AdventureTime", "Ben10", "Gumball", "RegularShow" }) Obj(pack, suggested);
			Off(Fill(bc));
			Fill(oc);
			Fill(menu);
		}

		/// <summary>The adventure list: one card per tournament under TournamentContainer, the unlock pop-up and the circuit frames.</summary>
		static void Tournaments(IM im)
		{
			// This must run after Garage, because it writes into im.interfaceMenu.controller.
			var tc = im.tournamentControl = Add<TournamentControl>("TournamentControl");
			im.interfaceMenu.controller.ControlTorneo = tc;
			var list = Obj("List", tc.transform).transform;
			tc.SwipeCol = Btn("SwipeCol", list);
			tc.btnUnlock = Btn("BtnUnlock", list, "Unlock");
			tc.unlockPrices = Text("TxUnlockPrice", tc.btnUnlock.transform);
			tc.buttonTitle = Text("TxTournament", list);
			tc.buttonTitleShadow = Text("Shadow", tc.buttonTitle.transform);
			tc.stars = Text("TxStars", list);
			var container = Obj("TournamentContainer", tc.transform);
			tc.SwipeTournaments = container;
			var tm = tc.tournamentMode = container.AddComponent<TournamentMode>();
			// The card count follows the Tournaments resource, one card per parsed line. Cards are
			// laid out 3 units apart on x, so the third card sits at x = 6.
			tm.tournaments = Data.Tournaments();
			var cards = new List<Transform>();
			foreach (var d in tm.tournaments)
			{
				var card = R(d.name, container.transform);
				card.transform.localPosition = new Vector3(3 * cards.Count, 0, 0);
				card.AddComponent<BoxCollider>();
				Text("Need", Obj("Locked", card.transform).transform);
				R("Frame", card.transform);
				Obj("FrameUnlocked", card.transform);
				Obj("ClearTournament", card.transform).SetActive(false);
				cards.Add(card.transform);
			}
			// Swipe and SwipeControl point at each other, and the swipe area is the SwipeCol
			// button's collider.
			var swipe = container.AddComponent<Swipe>();
			swipe.objs = cards.ToArray();
			swipe.area = tc.SwipeCol.collider;
			swipe.swipeCtrl = container.AddComponent<SwipeControl>();
			swipe.swipeCtrl.swipe = swipe;

			// A tournament's circuits: frames for 3 to 6 of them.
			var mode = tc.ModeTournaments = Obj("ModeTournaments", tc.transform);
			tc.tournamentTitle = Text("TxTournamentTitle", mode.transform);
			tc.tournamentTitleShadow = Text("Shadow", tc.tournamentTitle.transform);
			tc.startLevel = Text("TxTournamentStars", mode.transform);
			var frames = new TournamentFrame[4];
			// Frame3 to Frame6 hold n circuit slots each and are stored at frames[n - 3]. A
			// five-circuit tournament therefore uses frames[2], which becomes tc.frame5.
			for (int n = 3; n <= 6; n++)
			{
				var f = frames[n - 3] = Add<TournamentFrame>("Frame" + n, mode.transform);
				f.gameObject.AddComponent<ShowAndHideAnim>();
				f.frames = new TournamentFrame.Frame[n];
				for (int i = 0; i < n; i++)
				{
					var slot = Btn("Circuit" + (i + 1), f.transform);
					f.frames[i] = new TournamentFrame.Frame { buttonFrame = slot, frame = R("Frame", slot.transform).GetComponent<Renderer>(),
						position = R("Position", slot.transform).GetComponent<Renderer>(), star1 = R("Star1", slot.transform).GetComponent<Renderer>(),
						star2 = R("Star2", slot.transform).GetComponent<Renderer>(), star3 = R("Star3", slot.transform).GetComponent<Renderer>() };
				}
				f.gameObject.SetActive(false);
			}
			tc.frame3 = frames[0]; tc.frame4 = frames[1]; tc.frame5 = frames[2]; tc.frame6 = frames[3];
			// Five position textures are made, position1 to position5.
			tc.positions = Texs("position", 5);
			// Both animation lists are empty arrays, not null.
			tc.tournamentListAnims = new ShowAndHideAnim[0];
			tc.tournamentAnims = new ShowAndHideAnim[0];

			// Unlock pop-up (NGUI): pay the price in diamonds, or buy diamonds behind the quiz.
			var pa = tc.purchaseAdv = NPop<PurchaseAdventure>("PurchaseAdventure");
			// NPop built pa, so its UIPopUp sits on the same object.
			Set(pa, "popUp", pa.GetComponent<UIPopUp>());
			Set(pa, "tournControl", tc);
			Set(pa, "txUpgradePrice", Label("TxAdventurePrice", pa.transform));
			Button("BtnPurchase", pa.transform, pa, "OnClickPurchase");
			Button("BtnPack1", pa.transform, pa, "OnClickPack1");
			// The close button calls Hide on the UIPopUp, not on PurchaseAdventure.
			Button("BtnCloseAdventure", pa.transform, pa.GetComponent<UIPopUp>(), "Hide", "mnClose");
			Fill(pa);
			Fill(tc);
		}

		/// <summary>Three ranking rows: position, name, time.</summary>
		static Transform Rows(string name, Transform parent)
		{
			// Rows are named after the group plus 1 to 3, such as Ranking1. Each row's three
			// labels take the same strings as child names and as the names passed to Set.
			var rows = Obj(name, parent).transform;
			for (int r = 1; r <= 3; r++)
			{
				var row = Add<UIRankingItem>(name + r, rows);
				foreach (var l in new[] { "txUserPosition", "txUserName", "txUserTime" }) Set(row, l, Label(l, row.transform));
			}
			return rows;
		}

		/// <summary>The weekly cups page: one card per cup (a page each), arrows, timer, about and trophy pop-ups.</summary>
		static void Cups(IM im)
		{
			// cm.Cup and cm.Frames are written by index below, not assigned, so both must already
			// hold at least five slots.
			var cm = im.cupsManager = Add<CupsManager>("CupsManager");
			var bt = im.buyTournament = Add<BuyTournament>("BuyTournament");
			bt.value = Text("TxCupPrice", bt.transform);
			bt.btnBuy = Btn("BtnBuyCup", bt.transform, "Unlock");
			bt.btnClose = Btn("BtnCloseCup", bt.transform, "X");
			bt.btnDiamonds1 = Btn("BtnCupDiamonds1", bt.transform);
			bt.btnDiamonds2 = Btn("BtnCupDiamonds2", bt.transform);
			bt.btnDiamonds3 = Btn("BtnCupDiamonds3", bt.transform);
			bt.bg = R("Bg", bt.transform).transform;
			Off(Fill(bt));
			// Each entry is an id, a name and four circuits, and Skip(2) takes the circuits.
			string[][] cups = { new[] { "T0", "Gumball Cup", "Forest", "Beach", "Desert", "City" }, new[] { "T1", "Ben 10 Cup", "Beach", "Snow", "Forest", "Volcano" },
				new[] { "T2", "Regular Show Cup", "City", "Volcano", "Snow", "Desert" }, new[] { "T3", "Adventure Time Cup", "Desert", "City", "Beach", "Snow" },
				new[] { "T4", "Retro Cup", "Volcano", "Forest", "City", "Beach" } };
			// Four racers a cup, the player ("Me") among them: ModeCup has points for four; T4's first is the girl of the week.
			for (int i = 0; i < cups.Length; i++)
			{
				var c = cups[i];
				cm.Cup[i] = new CupsManager.CupData { id = c[0], name = c[1], circuit = c.Skip(2).ToArray(), charracters = new[] { "Finn", "Ben", "Gumball", "Me" } };
				var f = cm.Frames[i] = Add<CupFrame>("Cup" + c[0], cm.transform);
				// Cup cards sit 4 units apart, so T3 is at x = 12.
				f.transform.localPosition = new Vector3(4 * i, 0, 0);
				f.txName = Text("TxCupName", f.transform);
				f.txTrackTime = Text("TxBestTime", f.transform);
				f.txPriceToPlay = Text("TxPlayPrice", f.transform);
				f.trackImage = R("Track", f.transform).GetComponent<Renderer>();
				f.btnPlay = Btn("BtnPlay" + c[0], f.transform, "Play");
				f.btnCurrentWeek = Btn("BtnThisWeek" + c[0], f.transform, "This week");
				f.btnLastWeek = Btn("BtnLastWeek" + c[0], f.transform, "Last week");
				f.buyTournament = bt;
				f.currentRanking = Rows("Ranking", f.transform);
				f.lastRanking = Rows("LastRanking", f.transform);
				f.lastRanking.gameObject.SetActive(false);
			}
			var sldr = Add<SliderIndex>("Pages");
			// One page sprite is made per cup, Page0 to Page4.
			for (int i = 0; i < cups.Length; i++) Add<SpriteRenderer>("Page" + i, sldr.transform);
			Set(cm, "sldr", sldr);
			Set(cm, "arrowLeft", Btn("BtnCupLeft", sldr.transform, "<"));
			Set(cm, "arrowRight", Btn("BtnCupRight", sldr.transform, ">"));
			// The arrows are read back through Get after Set and then given a SpriteRenderer each.
			foreach (var a in new[] { "arrowLeft", "arrowRight" }) ((BasicButton)Get(cm, a)).gameObject.AddComponent<SpriteRenderer>();
			Set(cm, "provisionalTimer", Text("TxCupTimer", sldr.transform));
			cm.btnShowTrophies = Btn("BtnTrophies", sldr.transform, "Trophies");
			var about = Add<PopUp>("AboutPopUp");
			about.btnClose = Btn("BtnCloseAbout", about.transform, "X");
			Set(about, "center", Obj("Center", about.transform));
			Set(about, "bg", R("Bg", about.transform));
			cm.aboutPopUp = Off(about);
			Set(cm, "wbc", Fill(Add<WebConnection>("WebConnection")));
			var rt = Add<RankingTrophies>("RankingTrophies");
			// Seven series texts are made, TxSeries1 to TxSeries7.
			rt.seriesTrophies = Enumerable.Range(1, 7).Select(i => Text("TxSeries" + i, rt.transform)).ToArray();
			rt.ranking = Rows("TrophyRanking", rt.transform);
			rt.btnClose = Btn("BtnCloseTrophies", rt.transform, "X");
			Set(cm, "rankingTrophies", Off(rt));
			cm.gameObject.AddComponent<BoxCollider>();
			cm.gameObject.AddComponent<SwipeCupControl>();
			var finish = Add<CupFinish>("CupFinish");
			finish.txRewards = Text("TxRewards", finish.transform);
			finish.btnClose = Btn("BtnCloseRewards", finish.transform, "OK");
			Fill(cm);
		}

		/// <summary>The store pop-up: coin and diamond packs behind the hold gate, the character packs and their reveal.</summary>
		static void Store(IM im)
		{
			// The coin area starts visible, while the diamond and pack areas start hidden.
			var s = im.store = Add<BuyPopUpManager>("Store");
			var t = s.center = Obj("Center", s.transform).transform;
			s.bg = R("Bg", s.transform).transform;
			s.buttonClose = Btn("BtnCloseStore", t, "X");
			s.btnCoins = Btn("BtnCoinsArea", t, "Coins");
			s.btnDiamonds = Btn("BtnDiamondsArea", t, "Diamonds");
			s.btnPacks = Btn("BtnPacksArea", t, "Packs");
			s.AreaCoins = Obj("AreaCoins", t);
			s.AreaDiamonds = Obj("AreaDiamonds", t);
			s.AreaPacks = Obj("AreaPacks", t);
			s.Coins01 = Btn("BtnCoins1", s.AreaCoins.transform, "1500 coins");
			s.Coins02 = Btn("BtnCoins2", s.AreaCoins.transform, "4000 coins");
			s.Coins03 = Btn("BtnCoins3", s.AreaCoins.transform, "10000 coins");
			s.Diamonds01 = Btn("BtnDiamonds1", s.AreaDiamonds.transform, "100 diamonds");
			s.Diamonds02 = Btn("BtnDiamonds2", s.AreaDiamonds.transform, "900 diamonds");
			s.Diamonds03 = Btn("BtnDiamonds3", s.AreaDiamonds.transform, "3500 diamonds");
			s.AreaDiamonds.SetActive(false);
			// The packs, one a page: a swipe turns the page, Buy buys the one shown.
			var packs = Obj("Packs", s.AreaPacks.transform);
			// Button names drop the spaces, so Gumball pack becomes BtnGumballpack.
			foreach (var pack in new[] { "Gumball pack", "Adventure Time pack", "Regular Show pack", "Ben 10 pack", "Restore purchases" })
				s.CameraButtons.Add(Btn("Btn" + pack.Replace(" ", ""), packs.transform, pack));
			s.btnPressPacks = Btn("BtnBuyPack", s.AreaPacks.transform, "Buy");
			var area = packs.AddComponent<BoxCollider>();
			s.packsSwipe = packs.AddComponent<SwipeCupControl>();
			var shop = packs.AddComponent<ItemStore>();
			shop.MySwipe = packs.AddComponent<Swipe>();
			// The swipe pages follow the CameraButtons order: five entries, ending with Restore
			// purchases.
			shop.MySwipe.objs = s.CameraButtons.Select(b => b.transform).ToArray();
			shop.MySwipe.area = area;
			shop.MySwipeControl = packs.AddComponent<SwipeControl>();
			shop.MySwipeControl.swipe = shop.MySwipe;
			// The pack swipe and its control point at each other, the same pairing the tournament
			// list uses.
			shop.MySwipe.swipeCtrl = shop.MySwipeControl;
			// Each pack page gets its own btnBuy and btnCancel collider children.
			foreach (var b in s.CameraButtons) { Obj("btnBuy", b.transform).AddComponent<BoxCollider>(); Obj("btnCancel", b.transform).AddComponent<BoxCollider>(); }
			s.AreaPacks.SetActive(false);
			s.CamPacks = Obj("CamPacks", s.transform);
			s.CamPacks.SetActive(false);
			Fill(s);
			im.unlockPack = Pack();
		}

		/// <summary>The pack reveal (also in MainUI): the pack to cut open and, under content, what it holds.</summary>
		internal static UnlockPack Pack()
		{
			// Five content renderers, Content1 to Content5, sit under content. There are ten pack
			// textures, five per named pack and two for mistery.
			var up = Add<UnlockPack>("UnlockPack");
			up.content = Obj("Content", up.transform).transform;
			up.renderPacks = Enumerable.Range(1, 5).Select(i => R("Content" + i, up.content).GetComponent<Renderer>()).ToArray();
			up.iconPack = R("Pack", up.transform).GetComponent<Renderer>();
			up.BG = R("Bg", up.transform);
			up.cutZone = Coll("CutZone", up.transform);
			up.packTextures = Texs("pack", 10);
			up.GumballPackContent = Texs("gumball", 5);
			up.Ben10PackContent = Texs("ben10", 5);
			up.AdventurePackContent = Texs("adventure", 5);
			up.RegularPackContent = Texs("regular", 5);
			up.MisteryContent = Texs("mistery", 2);
			// The reveal is returned filled and hidden. InterfaceScene stores it as im.unlockPack,
			// and MainUIScene stores it on its UIManager.
			return Off(Fill(up));
		}

		/// <summary>The NGUI settings window and the zone animations it asks for.</summary>
		static void Settings(IM im)
		{
			// The same string names each child and is passed to Set.
			var am = im.animations = Add<AnimationsManager>("Animations");
			foreach (var f in new[] { "btnBack", "btnGo", "money", "tournamentTimer", "btnSettings", "btnStore", "btnMoreGames" })
				Set(am, f, Add<ShowAndHide>(f, am.transform));
			// All seven zone lists share one empty array.
			am.animationsMain = am.animationsTournament = am.animationsSelectMode = am.animationsCustomScene = am.animationsCustomVehicle
				= am.animationsCustomStats = am.animationsCustomChars = new ShowAndHide[0];
			Fill(am);
			var gs = im.settings = Add<GameSettings>("Settings");
			foreach (var w in new[] { "popUpLanguage", "wSettings", "wHelp", "wGameSettings", "wCredits" })
			{
				// NPop makes each pop-up at the root. It is then moved under Settings with
				// SetParent(..., false), which keeps its local position, rotation and scale.
				var p = NPop<UIPopUp>(w);
				p.transform.SetParent(gs.transform, false);
				Set(gs, w, p);
			}
			// GetChild(0) is the Center that NPop created first.
			var center = ((UIPopUp)Get(gs, "wSettings")).transform.GetChild(0);
			Label("TxSettings", center, "Settings");
			Button("BtnSettingsBack", center, gs, "OnClickBack");
			Set(gs, "btnSettingsBack", Add<ShowAndHide>("Back", gs.transform));
			var title = Add<SettingsTitle>("Title", gs.transform);
			title.gameObject.AddComponent<ShowAndHide>();
			Set(gs, "title", Fill(title));
			Fill(gs).gameObject.SetActive(false);
		}

		/// <summary>A swipe over the named object: press on it, drag 300 pixels that way (left, right, up, down) across it, release past it.</summary>
		[Command("swipe")]
		static void SwipeOver(Session s, string arg)
		{
			// A name that finds nothing ends the command without any input.
			var a = arg.Split(' ');
			var under = Session.Find(a[0]);
			if (under == null) return;
			s.Do("hold " + a[0]);
			// The direction defaults to left when it is missing or not recognised.
			var dir = a.Length < 2 ? Vector3.left : a[1] == "right" ? Vector3.right : a[1] == "up" ? Vector3.up : a[1] == "down" ? Vector3.down : Vector3.left;
			// Four steps of 75 pixels make the 300. Each step moves on from the current pointer
			// and lets one frame run.
			for (int i = 0; i < 4; i++)
			{
				Input.HostPointer(Input.mousePosition + dir * 75, under.GetComponent<Collider>());
				s.Frame();
			}
			// The pointer leaves every collider before the release, so the release lands past the
			// object.
			Input.HostPointer(Input.mousePosition, null);
			s.Do("release");
		}

		/// <summary>Level select: vertical cards named "Level-circuit" (at least four; the fourth is the centre) and a next button.</summary>
		[Scene("SelectLevel")]
		static void SelectLevel()
		{
			var camera = Cam();
			var sl = Add<SelectLevelScript>("SelectLevel");
			sl.gameObject.AddComponent<BoxCollider>();
			// One card is made per ListLevels circuit, named Level-<circuit>, each with a
			// LevelName text.
			foreach (var c in Data.Circuits())
				Text("LevelName", R("Level-" + c, sl.transform).transform).gameObject.AddComponent<MeshRenderer>();
			sl.SlideCam = camera;
			sl.SlideSound = camera.gameObject.AddComponent<AudioSource>();
			sl.DivisorLine = 0.5f;
			// The Next button has no parent, so it is a root object.
			sl.dbgBtnNext = Coll("BtnNext", null, "Next");
			Fill(sl);
		}

		/// <summary>The multiplayer lobby: connection type, then join or create, then the drivers joining.</summary>
		[Scene("Multiplayer")]
		static void Multiplayer()
		{
			// Only the connection-type buttons start visible. The game-type and waiting groups
			// start inactive.
			var mc = Add<MultiplayerConnection>("Multiplayer");
			mc.IfaceCam = Cam();
			var type = Obj("TypeConnection", mc.transform).transform;
			mc.btnWiFi = Coll("BtnWiFi", type, "Wi-Fi");
			mc.btnBluetooth = Coll("BtnBluetooth", type, "Bluetooth");
			var game = Obj("TypeGame", mc.transform).transform;
			mc.btnJoinGame = Coll("BtnJoinGame", game, "Join a game");
			mc.btnCreateGame = Coll("BtnCreateGame", game, "Create a game");
			game.gameObject.SetActive(false);
			var join = Obj("JoinCharracters", mc.transform).transform;
			R("TxWaiting", join).AddComponent<TextMesh>().text = "Waiting for players...";
			join.gameObject.SetActive(false);
		}
	}
}
