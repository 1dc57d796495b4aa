/*
 * Builds every race scene in code and adds the commands that drive it. Each circuit scene and the
 * tutorial call Circuit, which in order registers part prefabs, makes the cameras, the track, six
 * bikes, the gameplay manager with its power-ups, the intro, the HUD and the track items, then
 * returns the HUD root so the tutorial can add its own panels under it. Game components get their
 * private fields by name through Set and Fill. During play, Road moves every bike along the centre
 * line each physics step, and Hand keeps the host pointer on the steering wheel in the mode that
 * the drive and steer commands chose.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Play.Scenes;

namespace Play
{
	/// <summary>
	/// The circuit scenes: every circuit name gets the same generic track (a closed loop with four checkpoints, the
	/// first one the start and finish line), six bikes on the grid behind it, the HUD and the result screens.
	/// </summary>
	static class RaceScenes
	{
		/// <summary>
		/// All six circuit scenes call Circuit with the tutorial flag off, so they build the same
		/// track, grid and HUD and differ only in the scene name.
		/// </summary>
		[Scene("Forest")] static void Forest() { Circuit(); }
		[Scene("Beach")] static void Beach() { Circuit(); }
		[Scene("Desert")] static void Desert() { Circuit(); }
		[Scene("Snow")] static void Snow() { Circuit(); }
		[Scene("City")] static void City() { Circuit(); }
		[Scene("Volcano")] static void Volcano() { Circuit(); }

		/// <summary>
		/// Road lets a bike fall once its sideways distance from the nearest centre-line point
		/// passes this, so the drivable road is 3 units wide.
		/// </summary>
		public const float HalfWidth = 1.5f;

		/// <summary>The centre line: a stadium loop, two 12-unit straights joined by half circles of radius 5.</summary>
		static List<Vector3> Line()
		{
			// Builds 24 points, six per part, with each loop stopping one step short so that one
			// part's last point does not repeat the next part's first: the straight at z -5 from x
			// -6 to 4, the right arc about (6,0,0) from -90° to 60°, the straight at z 5 from x 6
			// to -4, then the left arc about (-6,0,0) from 90° to 240°.
			var l = new List<Vector3>();
			for (int x = -6; x < 6; x += 2) l.Add(new Vector3(x, 0, -5));
			// For a = -90 this gives (6,0,-5), where the first straight's next step would land.
			// Arc points lie 30° apart, about 2.6 units, and the straight points lie 2 units
			// apart.
			for (int a = -90; a < 90; a += 30) l.Add(new Vector3(6 + 5 * Mathf.Cos(a * Mathf.Deg2Rad), 0, 5 * Mathf.Sin(a * Mathf.Deg2Rad)));
			for (int x = 6; x > -6; x -= 2) l.Add(new Vector3(x, 0, 5));
			for (int a = 90; a < 270; a += 30) l.Add(new Vector3(-6 + 5 * Mathf.Cos(a * Mathf.Deg2Rad), 0, 5 * Mathf.Sin(a * Mathf.Deg2Rad)));
			return l;
		}

		/// <summary>
		/// The text defaults to empty, so callers that fill it later (counters, timers) leave out
		/// the third argument.
		/// </summary>
		static Text UText(string name, Transform parent, string text = "")
		{
			var t = Add<Text>(name, parent);
			t.text = text;
			return t;
		}

		/// <summary>A uGUI button (with its caption) whose onClick runs the call wired in the inspector.</summary>
		static Button UButton(string name, Transform parent, string caption, Action click)
		{
			var b = Add<Button>(name, parent);
			// The caption goes on a Text on the button's own object, not on a child.
			b.gameObject.AddComponent<Text>().text = caption;
			// Wrapping click in a lambda lets callers pass method groups and inline lambdas alike.
			b.onClick.AddListener(() => click());
			return b;
		}

		static GameObject Effect(string name) { return Prefab(name, g => g.AddComponent<ParticleSystem>()); }

		/// <summary>
		/// A bike on layer 8, facing +x (the direction of the start straight), with a box body,
		/// pivots, four wheel colliders synced by WheelSincronizeUnited, and the Car, TorqueLook,
		/// start and driver animation components.
		/// </summary>
		static Car MakeCar(string name, Transform parent, Vector3 pos, GameObject slip)
		{
			var go = Obj(name, parent);
			go.layer = 8;
			var t = go.transform;
			t.position = pos;
			t.rotation = Quaternion.LookRotation(Vector3.right);
			go.AddComponent<Rigidbody>();
			var box = go.AddComponent<BoxCollider>();
			box.center = new Vector3(0, 0.5f, 0);
			box.size = new Vector3(0.6f, 0.8f, 1.2f);
			Obj("pivot_master", t).transform.localPosition = new Vector3(0, 0.3f, 0);
			Obj("manubrio", t);
			var wheels = new List<WheelSincronizeUnited.Wheel>();
			foreach (var w in new[] { "DI", "DR", "TI", "TD" })
			{
				var p = Obj("pivot_rueda_" + w, t).transform;
				p.localPosition = new Vector3(w[1] == 'I' ? -0.25f : 0.25f, 0.3f, w[0] == 'D' ? 0.4f : -0.4f);
				var wc = Add<WheelCollider>("Collider_" + w, t);
				// Each collider sits at its pivot's position, so the synced wheel and its visual
				// pivot start at the same point.
				wc.transform.localPosition = p.localPosition;
				wc.radius = 0.3f;
				wc.suspensionDistance = 0.2f;
				wheels.Add(new WheelSincronizeUnited.Wheel { collider = wc, gameObject = p });
			}
			var ws = go.AddComponent<WheelSincronizeUnited>();
			Set(ws, "wheels", wheels.ToArray());
			Set(ws, "slipObject", slip);
			var car = go.AddComponent<Car>();
			car.properties = new VehicleProperties();
			Set(car, "_wheels", ws);
			Set(car, "turboEffect", Obj("TurboEffect", t).transform);
			// Find depends on the TurboEffect object that the line above created.
			Add<ParticleSystem>("Flames", car.transform.Find("TurboEffect"));
			go.AddComponent<TorqueLook>();
			go.AddComponent<VehicleStartAnimation>();
			go.AddComponent<PlayerAnimation>();
			return car;
		}

		/// <summary>The bike parts and drivers of the roster's list and the player's saved ones, as prefabs (CustomizeVehicle needs a chassis with a handlebar, PlayerAnimation the driver's Animation).</summary>
		static void Parts()
		{
			// Keeps the lines that don't start with '#' and that hold exactly two tab-separated
			// fields, keyed by the first field, with the second split on spaces. For example,
			// "chasis\tA B" gives ["chasis"] = {A, B}. ToDictionary throws on a repeated key, and
			// the lookups below throw if a key such as "chasis" or "characters" is absent.
			var list = Resources.Load<TextAsset>("VehicleResources").text.Split('\n').Where(l => !l.StartsWith("#")).Select(l => l.Trim().Split('\t')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1].Split(' '));
			var saved = new[] { UserInfo.MotoChasis, UserInfo.MotoEscape, UserInfo.MotoWheels };
			// Saved parts are added only when they carry the prefix of the folder being filled, so
			// a saved exhaust never lands among the chassis.
			foreach (var id in list["chasis"].Concat(saved.Where(s => s.StartsWith("CHS"))))
				Resources.Register("Moto/Parts/Chasis/" + id, Prefab(id, g => { g.tag = id; Obj("manubrio", g.transform); }));
			foreach (var id in list["escape"].Concat(saved.Where(s => s.StartsWith("ESC"))))
				Resources.Register("Moto/Parts/Escape/" + id, Prefab(id, g => g.tag = id));
			// Each wheel id is registered twice, with _FR and _BK suffixes, and every wheel prefab
			// carries the tag "WHL" rather than its id.
			foreach (var id in list["wheels"].Concat(saved.Where(s => s.StartsWith("WHL"))))
				foreach (var end in new[] { "_FR", "_BK" })
					Resources.Register("Moto/Parts/Wheels/" + id + end, Prefab(id + end, g => g.tag = "WHL"));
			// The player's selected character is appended so its driver prefab exists even when
			// the list leaves it out.
			foreach (var id in list["characters"].Append(RaceCharracterSelection.CharracterName))
				Resources.Register("Characters/" + id, Prefab(id, g => g.AddComponent<Animation>()));
		}

		/// <summary>
		/// The tutorial: the generic circuit with the tutorial's panels (control choice, free lap, power-ups, coin lap,
		/// end), the first-race hints, the hand over the wheel and the coins of the coin lap.
		/// </summary>
		[Scene("Tutorial")]
		static void Tutorial()
		{
			// The tutorial flag skips the intro flyover and sends the HUD's Skip straight to the
			// race.
			var hud = Circuit(true);
			var race = hud.Find("RaceHud");
			var ti = Add<TutorialInterface>("TutorialInterface", hud);
			var t = ti.transform;
			var a = ti.gameObject.AddComponent<Animator>();
			var states = new[] { "Controls", "Drive", "PowerUps", "Ready", "CoinLap", "End" };
			a.Play(states[0]);
			// Chains the states with a "Next" trigger, Controls → Drive → PowerUps → Ready →
			// CoinLap → End, and End has no way out.
			for (int i = 0; i + 1 < states.Length; i++) a.AddTransition(states[i], "Next", states[i + 1]);
			// Each state fires OnState with its own name at time 0, which Panels uses to switch
			// the shown panel.
			foreach (var st in states) a.AddEvent(st, 0, "OnState", st);
			var art = ti.gameObject.AddComponent<Panels>();
			var texts = Enumerable.Range(0, 4).Select(i => UText("TxTutorial" + i, t)).ToArray();
			var next = UButton("BtnNext", t, "Next", ti.OnClickNext).gameObject;
			art.states = states;
			// One entry per state, in the order of states: Controls shows text 0 with the side
			// buttons, PowerUps shows nothing (its lesson is a separate object), and the same Next
			// button serves both Ready and End.
			art.panels = new[] { new[] { texts[0].gameObject, UButton("BtnLeft", t, "Left", () => ti.SelectedLeft(true)).gameObject, UButton("BtnRight", t, "Right", () => ti.SelectedRight(true)).gameObject },
				new[] { texts[1].gameObject }, new GameObject[0], new[] { next }, new[] { texts[2].gameObject }, new[] { texts[3].gameObject, next } };
			UButton("BtnSkipTutorial", t, "Skip", ti.OnClickSkip);
			var powerUps = Obj("PowerUpsLesson", t);
			UText("TxPowerUps", powerUps.transform, "Drive through a box to get a power-up, then tap its button to use it.");
			UButton("BtnPowerUps", powerUps.transform, "OK", ti.OnClickPowerUps);
			var coins = Obj("LessonCoins");
			var line = Line();
			// Puts a coin on every other centre-line point, indices 0, 2 … 22, which gives 12
			// coins. The group is then hidden until it is switched on.
			for (int i = 0; i < line.Count; i += 2) Coin(Obj("Coin", coins.transform)).transform.position = line[i];
			coins.SetActive(false);
			// Passing true includes inactive children. Hud always adds one PauseMenu, so index 0
			// exists.
			Set(ti, "pause", hud.GetComponentsInChildren<PauseMenu>(true)[0]);
			Set(ti, "anim", a);
			Set(ti, "powerUps", powerUps);
			Set(ti, "coins", coins);
			Set(ti, "texts", texts);
			// Parallel to texts: textIds[i] belongs to texts[i].
			Set(ti, "textIds", new[] { "TutControls", "TutDrive", "TutCoins", "TutEnd" });

			var hints = Add<TutorialGame>("Hints", hud);
			foreach (var h in new[] { "Box", "Coins", "Control", "PowerUps", "Touch" })
			{
				var o = UText("TxHint" + h, hints.transform, new Dictionary<string, string> { ["Box"] = "Boxes on the track hold power-ups.", ["Coins"] = "Coins buy parts for your bike.",
					["Control"] = "Turn the wheel to steer.", ["PowerUps"] = "You got a power-up! Tap its button to use it.", ["Touch"] = "Hold the wheel to accelerate." }[h]).gameObject;
				// Each hint is stored in the public TutorialGame field "tutorial" plus the key. If
				// that field doesn't exist, GetField returns null and the call throws.
				hints.GetType().GetField("tutorial" + h).SetValue(hints, o);
			}
			// BtnPause and its BoxCollider come from Hud.
			hints.pauseCollider = race.Find("BtnPause").GetComponent<Collider>();
			var close = Add<BasicButton>("BtnCloseHint", hints.transform);
			close.gameObject.AddComponent<BoxCollider>();
			close.gameObject.AddComponent<Text>().text = "Close";
			hints.closeButton = close;
			hints.back = Obj("HintBack", hints.transform);

			// Follows the path WheelAnchor/Wheel, which Hud builds, so the hand image sits over
			// the steering wheel.
			var hand = Add<RawImage>("Hand", race.Find("WheelAnchor/Wheel"));
			hand.texture = new Texture { name = "Hand" };
			hand.gameObject.AddComponent<TutorialHand>();
		}

		/// <summary>
		/// The order is shared by index with the type arrays in PowerUps: 0 is the turbo, 1–6 leave
		/// hazards, and 7–9 only give an effect.
		/// </summary>
		static readonly string[] Power = { "Turbo", "Tomato", "Cloud", "Anchor", "Ice", "Bubble", "Water", "Double", "Magnet", "Shield" };

		/// <summary>A hazard left on the track (or fired along it) and the effect it puts on the bike that hits it.</summary>
		static GameObject Hazard(string name, Type ground, Type active, bool fired)
		{
			// Only the anchor's effect also gets a HingeJoint.
			var effect = Prefab(name + "Effect", g => { g.AddComponent(active); if (active == typeof(AnchorActive)) g.AddComponent<HingeJoint>(); });
			return Prefab(name, g =>
			{
				g.tag = "PUA";
				var box = g.AddComponent<BoxCollider>();
				box.isTrigger = true;
				// A trigger 5 units tall catches a bike at any height it passes through.
				box.size = new Vector3(1.2f, 5, 1.2f);
				g.AddComponent<Rigidbody>().isKinematic = true;
				g.AddComponent<MeshRenderer>();
				g.AddComponent<AudioSource>();
				// The ground component's "activate" field holds the effect prefab, the thing it
				// puts on the bike that touches it.
				Set(g.AddComponent(ground), "activate", effect);
				// Fired hazards follow the path at speed 8; the others stay where they were
				// dropped.
				if (fired) g.AddComponent<ObjectFollowPath>().speed = 8;
			});
		}

		static void PowerUps(GameplayManager play)
		{
			var grounds = new[] { null, typeof(TomatoGround), typeof(CloudGround), typeof(AnchorGround), typeof(IceGround), typeof(BubbleGround), typeof(WaterGround) };
			var actives = new[] { null, typeof(TomatoActive), typeof(CloudActive), typeof(AnchorActive), typeof(IceActive), typeof(BubbleActive), typeof(WaterActive), typeof(DoubleActive), typeof(MagnetActive), typeof(ShieldActive) };
			var users = new[] { typeof(TurboPUUser), typeof(TomatoPUUser), typeof(CloudPUUser), typeof(AnchorPUUser), typeof(IcePUUser), typeof(BubblePUUser), typeof(WaterPUUser), typeof(DoublePUUser), typeof(MagnetPUUser), typeof(ShieldPUUser) };
			play.powerUps = new GameObject[Power.Length];
			for (int i = 0; i < Power.Length; i++)
			{
				// k copies i because a for loop's i is one variable shared by every iteration, and
				// each builder closure needs its own index.
				int k = i;
				play.powerUps[i] = Prefab(Power[i] + "PowerUp", g =>
				{
					g.AddComponent<MeshRenderer>();
					// Only the turbo (k 0) gets PowerUpActive, and it has no release.
					if (k == 0) g.AddComponent<PowerUpActive>();
					var u = g.AddComponent(users[k]);
					// For k 1–6 the release is a hazard, fired when k ≥ 4 (Ice, Bubble, Water) and
					// dropped otherwise (Tomato, Cloud, Anchor). For k 7–9 (Double, Magnet,
					// Shield) it is an effect prefab.
					if (k > 0 && k < grounds.Length) Set(u, "release", Hazard(Power[k] + "Hazard", grounds[k], actives[k], k >= 4));
					else if (k > 0) Set(u, "release", Prefab(Power[k] + "Effect", e =>
					{
						e.AddComponent(actives[k]);
						// Only the magnet (k 8) gets a trigger sphere with a kinematic body.
						if (k == 8) { e.AddComponent<SphereCollider>().isTrigger = true; e.AddComponent<Rigidbody>().isKinematic = true; }
					}));
				});
			}
			// Index i of powerUps, powerUpsImages and powerUpChances describes the same power-up.
			play.powerUpsImages = Power.Select(n => new Texture { name = n }).ToArray();
			// Chances by place (0 leads, 1 is last): leaders get what they drop behind, the others what they fire ahead or keep.
			play.powerUpChances = Power.Select((n, i) => i == 0 ? AnimationCurve.Linear(0, 0, 1, 0) : i <= 3 ? AnimationCurve.Linear(0, 1, 1, 0.2f) : AnimationCurve.Linear(0, 0.2f, 1, 1)).ToArray();
			// The diamond is tagged "D" and picked up through a trigger sphere.
			play.diamond = Prefab("diamond_FC", g => { g.tag = "D"; g.AddComponent<SphereCollider>().isTrigger = true; });
		}

		/// <summary>
		/// Tags the object "C", gives it a 0.4-radius trigger sphere and returns the same object so
		/// calls can chain.
		/// </summary>
		static GameObject Coin(GameObject g)
		{
			g.tag = "C";
			g.AddComponent<MeshRenderer>();
			var c = g.AddComponent<SphereCollider>();
			c.radius = 0.4f;
			c.isTrigger = true;
			return g;
		}

		/// <summary>The items on the track: coin and power-up segments, coins and diamonds placed each lap, the falling turbo; and their HUD.</summary>
		static void Items(List<Vector3> line, Transform hud, Camera hudCam)
		{
			var items = Obj("Items").transform;
			var coins = Prefab("CoinsSegment", g =>
			{
				g.AddComponent<ItenSegmentDefinition>();
				// Eight rows (z 0 to 14 in steps of 2) of two coins (x ±0.5), shifted by -7.5 so
				// that the 16 coins centre on the segment, with z from -7.5 to 6.5.
				for (int z = 0; z < 16; z += 2)
					foreach (var x in new[] { -0.5f, 0.5f })
						Coin(Obj("Coin", g.transform)).transform.localPosition = new Vector3(x, 0, z - 7.5f);
			});
			var boxes = Prefab("PowerUpSegment", g =>
			{
				g.AddComponent<ItenSegmentDefinition>();
				for (int x = 0; x < 4; x++)
				{
					var b = Add<BoxCollider>("PowerUpBox", g.transform);
					b.size = Vector3.one * 0.5f;
					b.isTrigger = true;
					b.tag = "PU";
					// Four boxes tagged "PU" in a row at x -1.5, -0.5, 0.5, 1.5.
					b.transform.localPosition = new Vector3(x - 1.5f, 0, 0.5f);
					b.gameObject.AddComponent<PowerUpIten>();
					b.gameObject.AddComponent<MeshRenderer>();
				}
			});
			var segments = Add<SegmentManager>("SegmentManager", items);
			Set(segments, "segmentCoins", new[] { coins });
			Set(segments, "segmentPower", new[] { boxes });
			// Two segment anchors on each straight, at x ±3.
			foreach (var at in new[] { new Vector3(-3, 0, -5), new Vector3(3, 0, -5), new Vector3(3, 0, 5), new Vector3(-3, 0, 5) })
			{
				var seg = Add<ItenSegment>("Segment", items);
				seg.transform.position = at;
				// The lower straight (z < 0) is run toward +x and the upper one toward -x, so each
				// segment faces the way the bikes travel.
				seg.transform.rotation = Quaternion.LookRotation(at.z < 0 ? Vector3.right : Vector3.left);
				seg.distX = 2.4f;
				seg.distZ = 6;
			}
			var placer = Add<RandomObjectPlacer>("CoinPlacer", items);
			Set(placer, "item", Prefab("Coin", g => Coin(g)));
			var diamonds = Add<SecondaryCoinPlacement>("DiamondPlacer", items);
			// Takes points 2, 5, 8 … 23: even indices (2, 8, 14, 20) go to the coin placer and odd
			// ones (5, 11, 17, 23) to the diamond placer.
			for (int i = 2; i < line.Count; i += 3)
				Obj("Point" + i, (i % 2 == 0 ? placer : (Component)diamonds).transform).transform.position = line[i];
			Add<ItenPlacement>("TurboPlacement", items);
			var turbo = Add<TurboIten>("TurboItem", items);
			turbo.tag = "PUA";
			turbo.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			Set(turbo.gameObject.AddComponent<BoostPath>(), "powerUp", Prefab("Boost", g => g.AddComponent<BoostActive>()));
			// Fill runs after BoostPath got its powerUp prefab.
			Fill(turbo.GetComponent<BoostPath>());

			// HUD: wallet counters, the power-up button on either side, the turbo panel and the effects on screen.
			var race = hud.Find("RaceHud");
			Set(Add<MoneyCounter>("MoneyCounter", race), "text", UText("TxMoney", race));
			Set(Add<DiamondCounter>("DiamondCounter", race), "text", UText("TxDiamondsHud", race));
			var fly = Add<DiamondAnimation>("DiamondAnimation", race);
			Set(fly, "diamond", Prefab("FlyingDiamond"));
			Set(fly, "interfaceCam", hudCam);
			Fill(fly);
			foreach (var left in new[] { false, true })
			{
				var icon = Add<PowerUpIcon>(left ? "BtnPowerUpLeft" : "BtnPowerUpRight", race);
				icon.left = left;
				// The two power-up buttons sit 5 units either side of centre.
				icon.transform.localPosition = new Vector3(left ? -5 : 5, -2, 10);
				icon.gameObject.AddComponent<BoxCollider>();
				icon.gameObject.AddComponent<MeshRenderer>();
				icon.gameObject.AddComponent<AudioSource>();
				Set(icon, "button", icon.gameObject.AddComponent<BasicButton>());
				Fill(icon);
			}
			var tm = Add<TurboManager>("Turbo", race);
			var btnTurbo = UButton("BtnTurbo", tm.transform, "Turbo", tm.OnClickTurbo);
			var power = btnTurbo.gameObject.AddComponent<PowerUpTurbo>();
			var img = btnTurbo.gameObject.AddComponent<Image>();
			img.material = new Material { name = "TurboLevel" };
			Set(power, "image", img);
			Set(power, "button", btnTurbo);
			var charge = btnTurbo.gameObject.AddComponent<Animator>();
			charge.AddTransition("Any", "Disabled", "Disabled");
			charge.AddTransition("Any", "Normal", "Normal");
			// After 2 seconds in Disabled, the turbo button's animator fires Reactivate.
			charge.AddEvent("Disabled", 2, "Reactivate");
			Set(tm, "turboButton", btnTurbo);
			var btnBuy = UButton("BtnBuyTurbo", tm.transform, "Buy a turbo", tm.OnClickBuy);
			Set(tm, "buyButton", btnBuy);
			Set(tm, "priceText", UText("TxTurboPrice", btnBuy.transform));
			Set(tm, "counter", UText("TxTurbos", tm.transform));
			Set(tm, "price", 10);
			Set(tm, "deactiveButton", UText("TxNoTurbo", tm.transform, "No turbos").gameObject);
			Fill(tm);
			var fx = Obj("Effects", race).transform;
			// Index 0 of the names is never used, so effectIndex runs 1 to 8: Cloud, Ice, Tomato,
			// Oil, Shield, Double, Water, Bubble.
			for (int i = 1; i <= 8; i++)
			{
				var o = Obj(new[] { "", "Cloud", "Ice", "Tomato", "Oil", "Shield", "Double", "Water", "Bubble" }[i] + "Effect", fx);
				o.AddComponent<ParticleSystem>();
				o.AddComponent<AudioSource>();
				// Ice alone gets PowerUpEffecIce with a background object; every other effect gets
				// PowerUpEffectGUI.
				if (i == 2) { var ice = o.AddComponent<PowerUpEffecIce>(); ice.effectIndex = 2; ice.iceBack = Obj("IceBack", o.transform); ice.iceBack.AddComponent<MeshRenderer>(); }
				else Set(o.AddComponent<PowerUpEffectGUI>(), "effectIndex", i);
			}
		}

		static Animator Clips(GameObject go)
		{
			var a = go.AddComponent<Animator>();
			// Unscaled time lets show and hide clips keep running when Time.timeScale is 0.
			a.updateMode = AnimatorUpdateMode.UnscaledTime;
			a.AddTransition("Any", "Show", "Shown");
			a.AddTransition("Any", "Hide", "Hidden");
			return a;
		}

		static Transform Circuit(bool tutorial = false)
		{
			// Parts runs first so that the part and driver prefabs are registered before the rest
			// of the scene is built.
			Parts();
			var gameCam = Add<Camera>("GameCamera");
			var cam = gameCam.gameObject.AddComponent<Cam>();
			gameCam.transform.position = new Vector3(0, 12, -14);
			var hudCam = Add<Camera>("HudCamera");
			// The HUD camera carries the MainCamera tag and stands at z -50, away from the track,
			// in front of the wheel anchor at z -40.
			hudCam.tag = "MainCamera";
			hudCam.transform.position = new Vector3(0, 0, -50);

			// The track: centre line, checkpoints, the ground and, below it, the zone that puts fallen bikes back.
			var track = Add<RaceRanking>("Track");
			var path = Obj("Path", track.transform).transform;
			var line = Line();
			for (int i = 0; i < line.Count; i++) Obj("P" + i.ToString("00"), path).transform.position = line[i];
			var cps = Obj("Checkpoints", track.transform).transform;
			// CP0 is the start and finish line in the middle of the lower straight. CP1 and CP3
			// sit at the far ends of the arcs (x ±11, with centre ±6 and radius 5). Each faces the
			// way the bikes travel.
			var cpAt = new[] { new Vector3(0, 0, -5), new Vector3(11, 0, 0), new Vector3(0, 0, 5), new Vector3(-11, 0, 0) };
			var cpDir = new[] { Vector3.right, Vector3.forward, Vector3.left, Vector3.back };
			for (int i = 0; i < 4; i++)
			{
				var cp = Add<BoxCollider>("CP" + i, cps);
				cp.transform.position = cpAt[i];
				cp.transform.rotation = Quaternion.LookRotation(cpDir[i]);
				cp.size = new Vector3(3, 2, 3);
				cp.isTrigger = true;
				cp.tag = "CP";
				// Layer 2 is Unity's Ignore Raycast layer.
				cp.gameObject.layer = 2;
			}
			Set(track, "path", path);
			Set(track, "checkpoints", cps);
			var ground = Add<BoxCollider>("Ground", track.transform);
			ground.tag = TAG.ROAD_ASPHALT;
			// The ground's top surface is at y 0 (centre -0.5, height 1), where Line puts the
			// centre line.
			ground.transform.position = new Vector3(0, -0.5f, 0);
			ground.size = new Vector3(100, 1, 100);
			var outZone = Add<BoxCollider>("Out", track.transform);
			outZone.tag = "OUT";
			outZone.isTrigger = true;
			outZone.gameObject.layer = 2;
			// The out zone spans y -2.5 to -1.5, so a bike that Road lets fall at 4 units per
			// second reaches it about half a second after leaving the road.
			outZone.transform.position = new Vector3(0, -2, 0);
			outZone.size = new Vector3(100, 1, 100);

			var gm = Add<GM>("GM");
			Set(gm, "raceRanking", track);
			Set(gm, "_gameCamera", cam);

			var cars = Obj("Cars").transform;
			var slip = Prefab("Skidmark", g => g.AddComponent<Skidmark>());
			for (int i = 0; i < 6; i++)
				MakeCar("Car" + i, cars, new Vector3(-3 - 1.5f * (i / 2), 0, -5 + (i % 2 == 0 ? -0.6f : 0.6f)), slip);

			var play = Add<GameplayManager>("GameplayManager");
			Set(play, "gm", gm);
			Set(play, "loadCars", play.gameObject.AddComponent<LoadCars>());
			Set(play, "resourceList", Resources.Load<TextAsset>("VehicleResources"));
			play.carsFather = cars;
			// Six placeholder textures, Position1 to Position6, one for each place.
			play.positions = Enumerable.Range(1, 6).Select(i => new Texture { name = "Position" + i }).ToArray();
			play.effectAsphalt = Effect("EffectAsphalt");
			play.effectDirt = Effect("EffectDirt");
			play.effectWood = Effect("EffectWood");
			play.effectWater = Effect("EffectWater");
			play.effectCoin = Effect("EffectCoin");
			play.effectDiamond = Effect("EffectDiamond");
			Set(play, "effectRocks", Effect("EffectRocks"));
			play.rain = Obj("Rain");
			PowerUps(play);
			Fill(play);

			if (!tutorial)
			{
				var intro = Add<IntroAnimation>("Intro");
				var seqs = new List<IntroAnimation.AnimationSequence>();
				for (int s = 0; s < 2; s++)
				{
					var fly = Obj("Fly" + s, intro.transform).transform;
					// Two flyovers of three points each, at x -8, 0 and 8, one at height 4 in
					// front of the track (z -10) and one at height 5 behind it (z 10).
					for (int k = 0; k < 3; k++) Obj("F" + k, fly).transform.position = new Vector3(-8 + 8 * k, 4 + s, s == 0 ? -10 : 10);
					seqs.Add(new IntroAnimation.AnimationSequence { time = 2, track = fly });
				}
				Set(intro, "sequences", seqs.ToArray());
				Set(intro, "camLookDistance", 5f);
				Fill(intro);
			}
			Fill(Add<FinishAnimation>("FinishCams"));

			// Hud must come before Items, which looks up RaceHud under the HUD root.
			var hud = Hud(hudCam, tutorial);
			Items(line, hud, hudCam);

			// The engine's part: the road carries the bikes; the host's finger on the wheel.
			Add<Road>("Road");
			Add<Hand>("Hand");
			return hud;
		}

		static Transform Hud(Camera hudCam, bool tutorial)
		{
			var hud = Obj("Hud").transform;
			var gui = hud.gameObject.AddComponent<GUIManager>();
			var anim = hud.gameObject.AddComponent<Animator>();
			anim.Play("Intro");
			// The tutorial starts its race itself, with no countdown.
			anim.AddTransition("Intro", "Skip", tutorial ? "Race" : "Countdown");
			// With no trigger, Countdown moves to Race after 3.5 seconds.
			anim.AddTransition("Countdown", null, "Race", 3.5f);
			anim.AddTransition("Any", "End", "End");
			anim.AddEvent("Countdown", 0, "OnStartCountdown");
			// Fires OnCountDown with 3 at 0 s, 2 at 1 s and 1 at 2 s. OnEndCountdown follows at 3
			// s with "GO!".
			for (int c = 3; c > 0; c--) anim.AddEvent("Countdown", 3 - c, "OnCountDown", c);
			anim.AddEvent("Countdown", 3, "OnEndCountdown");
			anim.AddEvent("End", 0, "OnRaceEnd");
			anim.AddEvent("Race", 0, "OnRace");
			var clips = hud.gameObject.AddComponent<HudClips>();
			Set(gui, "anim", anim);
			UButton("BtnSkip", hud, "Skip", gui.OnPressSkip);
			clips.count = UText("TxCountDown", hud);

			var race = Obj("RaceHud", hud).transform;
			clips.hud = race.gameObject;
			// Finds the Skip button that the earlier UButton call made under the HUD root.
			clips.skip = hud.Find("BtnSkip").gameObject;
			Set(Add<LapCounter>("LapCounter", race), "text", UText("TxLap", race, "1"));
			Set(Add<LapsCounter>("LapsCounter", race), "text", UText("TxLaps", race));
			Set(Add<Chronometer>("Chronometer", race), "text", UText("TxTime", race));
			Obj("TxPosition", race).AddComponent<TextMesh>().gameObject.AddComponent<PositionCounter>();
			// C# evaluates arguments left to right, so PositionImg exists before race.Find looks
			// for it.
			Set(Add<PositionCounterImg>("PositionImg", race), "image", Add<RawImage>("Image", race.Find("PositionImg")));
			var line = Add<TrackLine>("TrackLine", race);
			Set(line, "left", Obj("Left", line.transform).transform);
			Set(line, "right", Obj("Right", line.transform).transform);
			// The Right end of the track line sits 4 units right of Left.
			line.transform.Find("Right").localPosition = new Vector3(4, 0, 0);
			Set(line, "main", Obj("Me", line.transform).transform);
			Set(line, "chars", Prefab("Rival"));
			var map = Add<MiniMap>("MiniMap", race);
			Set(map, "main", Obj("Me", map.transform).transform);
			var rival = Obj("Rival", map.transform);
			rival.SetActive(false);
			Set(map, "sub", rival);
			Fill(Add<LastLap>("LastLap", race));
			var anchor = Obj("WheelAnchor", race).transform;
			anchor.position = new Vector3(0, 0, -40);
			var wheel = Add<WheelRound>("Wheel", anchor);
			wheel.transform.localPosition = new Vector3(-4, -2, 0);
			Set(wheel, "cam", hudCam);
			Set(wheel, "wheelAnchor", anchor);
			Set(wheel, "invertObjs", new Transform[0]);
			Fill(wheel);
			var respawn = Add<ButtonRespaw>("Respawn", race);
			UButton("BtnRespawn", respawn.transform, "Respawn", respawn.OnButtonRespawClick);
			var best = Add<BestTimeText>("BestTime", race);
			// The best-time display applies only to the Cup game type.
			best.gameObject.AddComponent<GameTypeActivate>().gameType = GameTypeFilter.Cup;
			Set(best, "text", UText("TxBestTime", best.transform, "--:--:--"));
			Set(best, "username", UText("TxBestUser", best.transform));

			var pause = Add<PauseMenu>("PauseMenu", hud);
			var btnPause = UButton("BtnPause", race, "Pause", pause.OnButtonPause);
			btnPause.gameObject.AddComponent<BoxCollider>();
			foreach (var group in new[] { "buttonsTournament", "buttonsSimple" })
			{
				var g = Obj(group, pause.transform).transform;
				UButton("BtnContinue", g, "Continue", pause.Continue);
				UButton("BtnAgain", g, "Again", pause.Again);
				// Only the tournament group gets a Tournaments button. Each group is stored in the
				// PauseMenu field named after it.
				if (group == "buttonsTournament") UButton("BtnTournament", g, "Tournaments", pause.Tournament);
				UButton("BtnMenu", g, "Menu", pause.Menu);
				Set(pause, group, g.gameObject);
			}
			Set(pause, "pauseText", UText("TxPause", pause.transform, "PAUSE").gameObject);
			Set(gui, "pauseMenu", pause);

			var popup = Add<PopupInGame>("PopupInGame", hud);
			Set(popup, "textMessage", UText("TxPopup", popup.transform));
			Set(gui, "popup", popup);

			Set(gui, "score", EndGame(hud));
			Set(gui, "ranking", Ranking(hud));
			Set(gui, "league", EndLeague(hud));

			var parental = Add<ParentaslControlPopUpIngame>("ParentalPopUp", hud);
			var pa = Clips(parental.gameObject);
			pa.AddEvent("Hidden", 0.3f, "DisableMe");
			Set(parental, "anim", pa);
			Set(parental, "incorrect", UText("TxIncorrect", parental.transform, "Incorrect!").gameObject);
			Set(parental, "question", UText("TxQuestion", parental.transform));
			Set(parental, "field", Add<InputField>("Answer", parental.transform));
			UButton("BtnParentalOk", parental.transform, "OK", parental.OnButton);
			UButton("BtnParentalClose", parental.transform, "Close", () => parental.SendMessage("OnClose"));
			Set(gui, "popUpParentalControl", parental);

			var simple = Add<SimplePopUpInGame>("SimplePopUp", hud);
			var sa = Clips(simple.gameObject);
			sa.AddEvent("Hidden", 0.3f, "Disable");
			Set(simple, "anim", sa);
			Set(simple, "message", UText("TxMessage", simple.transform));
			Fill(simple);
			Set(gui, "simplepopup", simple);

			var buy = Add<BuyDiamondsPopUp>("BuyDiamondsPopUp", hud);
			var ba = Clips(buy.gameObject);
			ba.AddEvent("Hidden", 0.3f, "Disable");
			Set(buy, "anim", ba);
			// Three pack buttons, each with its price text as a child. The cast gives the nested
			// conditional a delegate type.
			Set(buy, "prices", new[] { 1, 2, 3 }.Select(i => UText("TxPricePack" + i, UButton("BtnPack" + i, buy.transform, "Diamonds pack " + i,
				i == 1 ? (Action)buy.OnBuyPack1 : i == 2 ? buy.OnBuyPack2 : buy.OnBuyPack3).transform)).ToArray());
			Set(buy, "loading", UText("TxLoading", buy.transform, "...").gameObject);
			UButton("BtnClose", buy.transform, "Close", buy.Hide);
			Set(gui, "buyDiamondsPopUp", buy);
			Fill(gui);
			return hud;
		}

		/// <summary>The coin and diamond counts of a result screen (EndGameGUI and EndLeagueGUI share the fields).</summary>
		static void Counts(MonoBehaviour end, Transform t)
		{
			// EndGame and EndLeague both call this with the result screen's own transform.
			Set(end, "coins", UText("TxCoins", t, "0000"));
			Set(end, "diamonds", UText("TxDiamonds", t, "0000"));
			Set(end, "coinsParticles", Add<ParticleSystem>("CoinsParticles", Obj("CoinsBox", t).transform));
			Set(end, "diamondsParticles", Add<ParticleSystem>("DiamondsParticles", Obj("DiamondsBox", t).transform));
		}

		/// <summary>The doubler offers of a result screen.</summary>
		static void Doublers(MonoBehaviour end, Transform t, Action coins, Action diamonds)
		{
			Set(end, "buyCoin", UButton("BtnDoubleCoins", t, "Double coins", coins).gameObject);
			Set(end, "hasDoubleCoins", UText("TxHasDoubleCoins", t, "x2").gameObject);
			Set(end, "buyDiamonds", UButton("BtnDoubleDiamonds", t, "Double diamonds", diamonds).gameObject);
			Set(end, "hasDoubleDiamonds", UText("TxHasDoubleDiamonds", t, "x2").gameObject);
			Set(end, "priceDoubleCoins", UText("TxPriceDoubleCoins", t));
			Set(end, "priceDoubleDiamonds", UText("TxPriceDoubleDiamonds", t));
			Set(end, "loading", UText("TxLoading", t, "...").gameObject);
		}

		static EndGameGUI EndGame(Transform hud)
		{
			var end = Add<EndGameGUI>("EndGame", hud);
			var t = end.transform;
			end.gameObject.AddComponent<GameTypeActivate>().gameType = GameTypeFilter.Adventure;
			// Result events fire one second apart: time at 0.5 s, coins at 1.5 s, diamonds at 2.5
			// s and stars at 3.5 s.
			var a = end.gameObject.AddComponent<Animator>();
			a.AddEvent("Result", 0.5f, "StartTimerCount");
			a.AddEvent("Result", 1.5f, "StartCoinCount");
			a.AddEvent("Result", 2.5f, "StartDiamondCount");
			a.AddEvent("Result", 3.5f, "ShowStars");
			Set(end, "anim", a);
			Set(end, "finalTime", UText("TxFinalTime", t));
			Counts(end, t);
			for (int i = 1; i <= 3; i++)
			{
				var star = Add<RawImage>("Star0" + i, t);
				star.texture = new Texture { name = "Star" };
				// The three stars start hidden.
				star.gameObject.SetActive(false);
				Set(end, "star0" + i, star.gameObject);
			}
			Set(end, "position", Add<RawImage>("Position", t));
			Doublers(end, t, end.OnBuyDoubleCoins, end.OnBuyDoubleDiamonds);
			UButton("BtnRetry", t, "Retry", end.OnButtonRetry);
			UButton("BtnConfigure", t, "Garage", end.OnButtonConfigure);
			UButton("BtnNext", t, "Next", end.OnButtonNext);
			return Fill(end);
		}

		static EndLeagueGUI EndLeague(Transform hud)
		{
			var end = Add<EndLeagueGUI>("EndLeague", hud);
			var t = end.transform;
			// EndLeague applies only to the Cup game type, while EndGame (above) applies to
			// Adventure. Its points field reuses the TxFinalTime object name.
			end.gameObject.AddComponent<GameTypeActivate>().gameType = GameTypeFilter.Cup;
			var a = end.gameObject.AddComponent<Animator>();
			a.AddEvent("Result", 0.5f, "StartPointsCount");
			a.AddEvent("Result", 1.5f, "StartCoinCount");
			a.AddEvent("Result", 2.5f, "StartDiamondCount");
			Set(end, "anim", a);
			Set(end, "points", UText("TxFinalTime", t));
			Counts(end, t);
			Set(end, "position", Add<RawImage>("Position", t));
			Doublers(end, t, end.OnBuyDoubleCoins, end.OnBuyDoubleDiamonds);
			UButton("BtnNext", t, "Next", end.OnButtonNext);
			return Fill(end);
		}

		static RankingGUI Ranking(Transform hud)
		{
			var r = Add<RankingGUI>("Ranking", hud);
			// One row for each of the six bikes on the grid.
			var rows = new RankingUser[6];
			for (int i = 0; i < rows.Length; i++)
			{
				rows[i] = Add<RankingUser>("Row" + (i + 1), r.transform);
				Set(rows[i], "characterName", UText("Name" + (i + 1), rows[i].transform));
				Set(rows[i], "pointsText", UText("Time" + (i + 1), rows[i].transform));
				Set(rows[i], "character", Add<RawImage>("Face" + (i + 1), rows[i].transform));
				Fill(rows[i]);
			}
			Set(r, "positions", rows);
			var badge = Obj("Badge", r.transform);
			Set(r, "badge", badge);
			Set(r, "badgePoints", UText("TxBadge", badge.transform));
			// Points awarded by place: 10 for first, down to 1 for sixth.
			Set(r, "points", new[] { 10, 8, 6, 4, 2, 1 });
			Set(r, "playerColor", Color.yellow);
			Set(r, "aiColor", Color.white);
			Set(r, "anim", r.gameObject.AddComponent<Animator>());
			UButton("BtnRankingNext", r.transform, "Next", r.OnComplete);
			return r;
		}

		// ---- commands ----

		static Car Player(Session s)
		{
			// Every race command calls this first and returns at once when there is no player's
			// bike.
			if (GM.mainCar == null) Console.Out.WriteLine("no race on screen");
			return GM.mainCar;
		}

		/// <summary>drive N: the finger holds the wheel and steers along the road until the player's bike has passed N more checkpoints.</summary>
		[Command("drive")]
		static void Drive(Session s, string arg)
		{
			var car = Player(s);
			if (car == null) return;
			// An argument that doesn't parse counts as 1. A change of currentNode counts as one
			// checkpoint passed.
			int n = int.TryParse(arg, out var v) ? v : 1, passed = 0;
			var node = car.currentNode;
			float start = Time.time;
			Hand.Hold(Hand.Mode.Track);
			// Stops at N checkpoints, at session end, when the player's bike is replaced or
			// finishes, or after 9000 frames.
			for (int f = 0; passed < n && !s.Ended && GM.mainCar == car && !car.finishedRace && f < 9000; f++)
			{
				s.Frame();
				if (car.currentNode != node) { passed++; node = car.currentNode; }
				// A paused or slowed game (a pop-up, a hint) or held controls wait for the player.
				if (Time.timeScale < 1 || !GM.controlEnabled) break;
			}
			// Releases the pointer only while the same bike is still racing, then runs one frame
			// so the release takes effect.
			if (!s.Ended && GM.mainCar == car && !car.finishedRace) { Input.HostRelease(); s.Frame(); }
			// With mode None, Hand.Update stops re-aiming the pointer.
			Hand.mode = Hand.Mode.None;
			Console.Out.WriteLine("drove " + passed + " checkpoint(s) in " + (Time.time - start).ToString("0.0", CultureInfo.InvariantCulture) + "s"
				+ (car ? ", lap " + car.lap + ", place " + (GM.GetPosition(car) + 1) : "") + (Time.timeScale < 1 || !GM.controlEnabled ? " (the game waits)" : ""));
		}

		/// <summary>steer left|right|none: holds the wheel with the finger to that side of the bike's heading (none: in the middle).</summary>
		[Command("steer")]
		static void Steer(Session s, string arg)
		{
			if (Player(s) == null) return;
			// Any argument other than left or right, "none" included, holds the wheel in the
			// middle.
			Hand.Hold(arg == "left" ? Hand.Mode.Left : arg == "right" ? Hand.Mode.Right : Hand.Mode.Middle);
			s.Frame();
		}

		/// <summary>cars: the roster in running order with each racer's stats, parts, lap and speed, and what its driver plays.</summary>
		[Command("cars")]
		static void Cars(Session s, string arg)
		{
			if (Player(s) == null) return;
			var c = GM.currentCircuit;
			var wheel = UnityEngine.Object.FindObjectOfType<WheelRound>();
			Console.Out.WriteLine("circuit " + Application.loadedLevelName + " of " + GM.tournamentProperties.name + ": " + GM.laps + " laps, rain "
				+ (c != null && c.rain ? "on" : "off") + (wheel && ((Vector3)Get(wheel, "screenPos")).x > UnityEngine.Screen.width / 2 ? ", wheel on the right" : ", wheel on the left"));
			// Uses the running order when GM.positions is set, and roster order otherwise.
			foreach (var car in GM.positions ?? GM.cars)
			{
				var p = car.properties;
				// Parts are the names of child objects ending in "(Clone)", without effects and
				// power-ups, deduplicated.
				var parts = string.Join(" ", car.GetComponentsInChildren<Transform>().Select(t => t.name).Where(x => x.EndsWith("(Clone)") && !x.StartsWith("Effect") && !x.Contains("PowerUp")).Select(x => x.Replace("(Clone)", "")).Distinct());
				Console.Out.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}. {1} {2}{3}: speed {4:0.00} accel {5:0.00} turbo {6:0.0}s | lap {7} (last {8}), {9:0.0} u/s{10} | {11}",
					GM.GetPosition(car) + 1, car.name, p.character, car == GM.mainCar ? " (you)" : "", p.speed, p.acceleration, p.turboTime,
					car.lap, car.currentNode != null ? car.currentNode.node.name : "-", car.velMag,
					car.transform.position.y < -0.01f ? ", off the road" : car.finishedRace ? ", finished " + Chronometer.GetTimeString(p.time) : "", parts)
					+ (Get(car, "powerUp") is PowerUpUser u && u ? " | holds " + u.GetType().Name.Replace("PUUser", "") : "")
					+ (car.powerUpEffect ? " | hit by " + car.powerUpEffect.GetType().Name.Replace("Active", "") : "") + (car.inTurbo ? " | turbo" : "")
					+ (car.anim && car.anim.current != null ? " | " + car.anim.current : ""));
			}
		}

		/// <summary>code CODE: the audio-code decoder hears a promotion code.</summary>
		[Command("code")]
		static void Code(Session s, string arg)
		{
			IntrasonicsManager.Hear(arg);
			s.Frame();
		}

		/// <summary>suspend: the app goes to the background (and comes back).</summary>
		[Command("suspend")]
		static void Suspend(Session s, string arg)
		{
			// The game gets one frame in the background before it is told it has come back.
			Engine.Broadcast("OnApplicationPause", true, true);
			s.Frame();
			Engine.Broadcast("OnApplicationPause", false, true);
		}
	}

	/// <summary>Stands in for the tutorial clips' keyframes (art): each state shows its own panel.</summary>
	class Panels : MonoBehaviour
	{
		public string[] states;
		public GameObject[][] panels;
		void OnState(string state)
		{
			// Hides every panel before showing the state's own, so the Next button shared by Ready
			// and End ends up shown only where it belongs. A state missing from states gives index
			// -1 and throws.
			foreach (var p in panels) foreach (var g in p) g.SetActive(false);
			foreach (var g in panels[Array.IndexOf(states, state)]) g.SetActive(true);
		}
	}

	/// <summary>Stands in for the HUD clips' keyframes (art): the countdown numbers, the skip button and the race HUD.</summary>
	class HudClips : MonoBehaviour
	{
		public Text count;
		public GameObject skip, hud;
		void OnStartCountdown() { skip.SetActive(false); }
		void OnRace() { skip.SetActive(false); }
		void OnCountDown(int c) { count.text = c.ToString(); }
		/// <summary>
		/// "GO!" stays for one second, then Clear empties the text.
		/// </summary>
		void OnEndCountdown() { count.text = "GO!"; Invoke("Clear", 1f); }
		void Clear() { count.text = ""; }
		void OnRaceEnd() { hud.SetActive(false); }
	}

	/// <summary>
	/// Stands in for the physics of the road: bikes move at the speed their own forces give them, along the centre
	/// line (the road turns them); the steering angle moves them across it. A bike that leaves the road falls into
	/// the zone below; wheel brakes slow bikes down.
	/// </summary>
	class Road : MonoBehaviour
	{
		/// <summary>
		/// Projects pos onto each segment between consecutive path points, with u clamped to 0..1,
		/// and keeps the nearest projection. It returns that segment's unit direction and, in
		/// closest, the projected point. For pos (0, 0, -4) and the segment from (-2, 0, -5) to (0,
		/// 0, -5), u is 1 and closest is (0, 0, -5). With fewer than two points it returns forward
		/// and pos.
		/// </summary>
		internal static Vector3 Tangent(Vector3 pos, out Vector3 closest)
		{
			var p = GM.mainPath;
			float best = float.MaxValue;
			Vector3 t = Vector3.forward;
			closest = pos;
			for (int i = 0; i + 1 < p.Length; i++)
			{
				var d = p[i + 1] - p[i];
				float u = Mathf.Clamp01(Vector3.Dot(pos - p[i], d) / d.sqrMagnitude);
				var q = p[i] + d * u;
				if ((q - pos).sqrMagnitude < best) { best = (q - pos).sqrMagnitude; closest = q; t = d.normalized; }
			}
			return t;
		}

		void FixedUpdate()
		{
			if (GM.cars == null || GM.mainPath == null) return;
			float dt = Time.fixedDeltaTime;
			foreach (var car in GM.cars)
			{
				if (!car) continue;
				var rb = car.rigidbody;
				var pos = car.transform.position;
				Vector3 q;
				var t = Tangent(pos, out q);
				// Cross(up, t) points to the right of the heading: for t = +x it is -z.
				var right = Vector3.Cross(Vector3.up, t);
				float lateral = Vector3.Dot(pos - q, right);
				// Speed is the bike's horizontal speed after its own forces have acted since the
				// last step.
				float speed = new Vector3(rb.velocity.x, 0, rb.velocity.z).magnitude;
				// While braking, speed drops by 6 units per second, to no less than zero.
				if (car.wheels.Brake > 0) speed = Mathf.Max(0, speed - 6 * dt);
				if (pos.y < -0.01f || Mathf.Abs(lateral) > RaceScenes.HalfWidth)
				{
					// An off-road bike keeps its forward speed and falls at 4 units per second,
					// and it is no longer held to the line.
					rb.velocity = t * speed + Vector3.down * 4;
					continue;
				}
				// The steering angle moves the bike across the road. At speed 10, 30° and a 0.02 s
				// step, it moves 0.1 units each step.
				lateral += speed * Mathf.Sin(car.GetComponent<TorqueLook>().angle * Mathf.Deg2Rad) * dt;
				// The bike is put back on the line at its new offset and turned along the road,
				// and any spin is removed, so the road itself turns it.
				car.transform.position = q + right * lateral;
				car.transform.rotation = Quaternion.LookRotation(t);
				rb.velocity = t * speed;
				rb.angularVelocity = Vector3.zero;
			}
		}
	}

	/// <summary>The host's finger on the steering wheel: where drive and steer hold it, each frame.</summary>
	class Hand : MonoBehaviour
	{
		public enum Mode { None, Middle, Left, Right, Track }
		public static Mode mode;

		public static void Hold(Mode m)
		{
			mode = m;
			Aim();
			// The pointer is pressed only if it isn't already down, so repeated holds change the
			// aim without another press.
			if (!Input.GetMouseButton(0)) Input.HostPress();
		}

		void Update() { Aim(); }

		static void Aim()
		{
			var wheel = FindObjectOfType<WheelRound>();
			if (mode == Mode.None || wheel == null || GM.mainCar == null) return;
			var centre = (Vector3)Get(wheel, "screenPos");
			Vector3 q;
			// Aims along the road one unit ahead of the bike, so the wheel already follows a bend
			// the bike is entering.
			var t = Road.Tangent(GM.mainCar.transform.position + GM.mainCar.transform.forward, out q);
			// The wheel maps a finger's direction on screen to that direction on the ground (x to x, up to z).
			var dir = mode == Mode.Middle ? Vector3.zero : mode == Mode.Track ? t : Vector3.Cross(t, Vector3.up) * (mode == Mode.Left ? 1 : -1);
			// The finger sits 80 pixels from the wheel centre. Heading +x in Track mode puts it 80
			// pixels to the right, and in Left mode 80 pixels above.
			Input.HostPointer(centre + new Vector3(dir.x, dir.z, 0) * 80, null);
		}
	}
}
