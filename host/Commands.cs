// The host's commands and scene table (the engine's part of the game): Boot starts the engine on State_Init; Run executes one command line and returns what it printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
	public static partial class Commands
	{
		// Scene objects are spec lines as in src/Resources/prefabs.txt without the path (syntax: stubs/UnityEngine/Builder.cs):
		// `Comp,Comp` (the object is named after the first), then TAB-separated items for children, tags and serialized fields.
		static string[] Simulation(int gardens) => new[]
		{
			string.Join("\t", new[] { "SimulationInstanceBehaviour",
				"SimulationInstanceBehaviour.gardenObjects=" + gardens + "*",
				"SimulationInstanceBehaviour.busPos=5*", "SimulationInstanceBehaviour.offsetLeft=-2.8125", "busPos0#pos=-2,-1,0", "busPos1#pos=-1,-1,0", "busPos2#pos=0,-1,0", "busPos3#pos=1,-1,0", "busPos4#pos=2,-1,0",
				"SimulationInstanceBehaviour.cameraHolder=>/CameraHolder", "SimulationInstanceBehaviour.offerButton=>/OfferButtonBehaviour",
				"InventoryBadge/Count=Text", "SimulationInstanceBehaviour.inventoryNewItemText=>InventoryBadge/Count",
				"MailBadge/Count=Text", "SimulationInstanceBehaviour.txtMail=>MailBadge/Count",
				"FbRequestBadge/Count=Text", "SimulationInstanceBehaviour.txtFbRequest=>FbRequestBadge/Count",
				"SocialBadge/Count=Text", "SimulationInstanceBehaviour.txtSocial=>SocialBadge/Count",
				"GardenNameBar/GardenName=InputField", "GardenNameBar/Label=Text", "SimulationInstanceBehaviour.GardenName=>GardenNameBar/GardenName",
				"HUD/Canvas=Canvas,GraphicRaycaster", "HUD/Canvas/txtCoin=Text", "HUD/Canvas/txtDiamond=Text", "HUD/Canvas/lvlnumberText=Text", "HUD/Canvas/lvlValue=Text",
				"HUD/Canvas/lvlBarScale=Image", "HUD/Canvas/catbookStatus=Text", "HUD/Canvas/coinHUD=", "HUD/Canvas/MissionButton=",
				"SimulationInstanceBehaviour.txtCoin=>HUD/Canvas/txtCoin", "SimulationInstanceBehaviour.txtDiamond=>HUD/Canvas/txtDiamond",
				"SimulationInstanceBehaviour.lvlnumberText=>HUD/Canvas/lvlnumberText", "SimulationInstanceBehaviour.lvlValue=>HUD/Canvas/lvlValue",
				"SimulationInstanceBehaviour.lvlBarScale=>HUD/Canvas/lvlBarScale", "SimulationInstanceBehaviour.catbookStatus=>HUD/Canvas/catbookStatus",
				"SimulationInstanceBehaviour.coinHUD=>HUD/Canvas/coinHUD", "SimulationInstanceBehaviour.MissionButton=>HUD/Canvas/MissionButton",
				"panelMenu/Item0=", "panelMenu/Item1=", "panelMenu/Item2=", "panelMenu/Item3=",
				"panelMenuBottom=HorizontalLayoutGroup", "panelMenuBottom/Button0=Button", "panelMenuBottom/Button1=Button", "panelMenuBottom/Button2=Button", HudButtons(),
				// The ground takes the taps and drags that reach no cat; the inventory bar at the screen's foot takes dropped cats. The bar and
				// the food bowl above it move with the camera.
				"groundMove=GroundMove,BoxCollider2D", "groundMove:BoxCollider2D.size=200,10",
				"/CameraHolder/Main Camera/warehouseUI=BoxCollider2D", "/CameraHolder/Main Camera/warehouseUI#tag=inventoryUI", "/CameraHolder/Main Camera/warehouseUI#pos=0,-4.5,10", "/CameraHolder/Main Camera/warehouseUI:BoxCollider2D.size=200,1.5",
				"SimulationInstanceBehaviour.warehouseUI=>/CameraHolder/Main Camera/warehouseUI", "/CameraHolder/Main Camera/foodBowl#pos=0,-3,10", "SimulationInstanceBehaviour.foodBowl=>/CameraHolder/Main Camera/foodBowl" }
				.Concat(Enumerable.Range(0, gardens).Select(i => "gardenObjects" + i + "#pos=" + (6 * (i + 1)) + ",0,0"))),
			"UI_SimulationDelegate", ShopManagerSpec(),
			DressingRoomSpec(), CatInfoSpec(),
			"PanelItemBehaviour\tbtnClosePanel=Button\tbtnClosePanel:Button.onClick+=UI_SimulationDelegate.OnTouchClosePanelItemButton" +
				"\tTabCat=Button\tTabCat:Button.onClick+=PanelItemBehaviour.OnClickTabCat\tTabSuit=Button\tTabSuit:Button.onClick+=PanelItemBehaviour.OnClickTabSuit" +
				"\tbtnClosePanelCloth=Button\tbtnClosePanelCloth:Button.onClick+=UI_SimulationDelegate.OnTouchClosePanelClothButton", "BathRoomService", "TouchGardenBehaviour", "EffectPool", "TalkContentManager", "OfferButtonBehaviour", "LoadSpriteFromSpriteHelper",
			// Each row's reward values stand in the reward holders the row shows or hides; its skip and like buttons and the board's cancel carry their saved listeners.
			"MissionHud,Canvas\tactive=true" + string.Concat(new[] { "SpecialLayout", "missionLayouts0", "missionLayouts1", "missionLayouts2" }.Select(l => "\t" + l + "=LayoutControl" +
				string.Concat(new[] { "Diamonds:Diamonds", "Fishes:Fish", "Coins:Coin", "Exp:Exp" }.Select(r => r.Split(':')).Select(r =>
					"\t" + l + "/rect" + r[0] + "Reward/value" + r[1] + "Reward=Text\t" + l + ":LayoutControl.value" + r[1] + "Reward=>rect" + r[0] + "Reward/value" + r[1] + "Reward")) +
				"\t" + l + "/SkipMission:Button.onClick+=LayoutControl.DoSkipMission\t" + l + "/Like:Button.onClick+=LayoutControl.DoLike")) +
				"\tbtnCancel:Button.onClick+=MissionHud.OnCancel\tMissionHud.missionLayouts=>missionLayouts0,>missionLayouts1,>missionLayouts2\tBadge/Count=Text\tMissionHud.numberOfMissionComplete=>Badge/Count\tSpecialLayout#active=false",
			// The special event's garden objects: the tree the player taps for the event's progress, and what claimed special missions change.
			"ActionMission\tXmasTree=MissionInput,BoxCollider2D\tXmasTree#pos=6,1,0\tXmasTree/XmasStar#active=false\tXmasTree/XmasLights#active=false\tSnowPile=" +
				"\tActionMission.targets=>XmasTree/XmasStar,>XmasTree/XmasLights,>SnowPile",
			"XmasPopup,Canvas\tCanvasPanel#active=false\tCanvasPanel/Board=Image\tCanvasPanel/Board/Title=Text\tCanvasPanel/Board/Bar=Image\tCanvasPanel/Board/Progress=Text" +
				"\tCanvasPanel/Board/RewardTitle=Text\tCanvasPanel/Board/TimeLeft=Text\tCanvasPanel/Board/Reward0=\tCanvasPanel/Board/Reward1=\tXmasPopup.boardTransform=>CanvasPanel/Board" +
				"\tCanvasPanel/Board/btnXmasClose=Button\tCanvasPanel/Board/btnXmasClose:Button.onClick+=XmasPopup.Close" +
				"\tXmasPopup.boardTitle=>CanvasPanel/Board/Title\tXmasPopup.barProcess=>CanvasPanel/Board/Bar\tXmasPopup.barTextProcess=>CanvasPanel/Board/Progress" +
				"\tXmasPopup.rewardTitle=>CanvasPanel/Board/RewardTitle\tXmasPopup.timeLeftTile=>CanvasPanel/Board/TimeLeft\tXmasPopup.rewardContent=>CanvasPanel/Board/Reward0,>CanvasPanel/Board/Reward1",
		};

		// Scene name -> its objects, in build order (State_Init is 0; CheckUpdateAvailable expects State_Simulation at 2).
		// State_Init's objects stand under the game's DontDestroyOnLoad init object, so they all outlive scene loads.
		public static readonly (string Name, string[] Objects)[] Scenes =
		{
			("State_Init", new[] { "InitInstanceBehaviour", "AppManager", "SoundController", "EventDispatcher", "AnalyticManager", "AndroidSync",
				"MisionControl\ttag=DontDestroyOnload\tMisionControl.misionData=null",
				"MissionData\tMissionData.datasFile=@MissionData/datasFile\tMissionData.actionFile=@MissionData/actionFile\tMissionData.SpecialDataFile=@MissionData/SpecialDataFile",
				"NewLoadingScreenBehaviour,CanvasGroup\tNewLoadingScreenBehaviour.canvasGroup=>\tNewLoadingScreenBehaviour.listSticker=4*\tNewLoadingScreenBehaviour.listColor=3*\tNewLoadingScreenBehaviour.numOfFunfact=30" +
					"\ttutorialObj/Tip0=\ttutorialObj/Tip1=\ttutorialObj/Tip2=\tNewLoadingScreenBehaviour.tutorials=>tutorialObj/Tip0,>tutorialObj/Tip1,>tutorialObj/Tip2",
				GlobalObjectPoolSpec(), "IAPController", "SocialController", "AdsManager", "AchievementController", "DeepLinkManager", "CheckUpdateAvailable", "CoroutineHelper", "LoadSprite", "FontManager", "RestAPIHelper" }),
			// The login panel (a backdrop) holds the login HUD with its two buttons; all start active, so the splash finds the buttons' labels
			// (GetComponentInChildren passes over inactive objects) whether or not it shows the panel.
			("State_Splash", new[] { "SplashScreenBehaviour\tpanelHudLogin/hudLogin/newGame=Button" +
				"\tpanelHudLogin/hudLogin/loginGoogleAccount=Button\tSplashScreenBehaviour.panelHudLogin=>panelHudLogin\tSplashScreenBehaviour.hudLogin=>panelHudLogin/hudLogin" +
				"\tSplashScreenBehaviour.newGame=>panelHudLogin/hudLogin/newGame\tSplashScreenBehaviour.loginGoogleAccount=>panelHudLogin/hudLogin/loginGoogleAccount" }),
			// The bus stop's sign to the sky garden (GroundMove sends a tap on the skyMove tag to it).
			("State_Simulation", Simulation(5).Concat(new[] { "NewGardenChange,BoxCollider2D\ttag=skyMove\tpos=0,2.5,0" }).ToArray()),
			("State_Simulation_Sky", Simulation(3)),
			("State_Loading", new[] { "LoadingScreenBehaviour" }),
			("State_Empty", new string[0]),
			("State_Game", new[] { "GameInstanceBehaviour", "BoardBehaviours", "PowerUpManager", "EffectController", "PoolController", ShopManagerSpec() }),
			("State_eCards", new[] { "eCardsManager\tBlur=Image\teCardsManager.Blur=>Blur\teCardsManager.Blur.enabled=false\tCard#active=false\tCard=eCardsTem,Animator\tcardShare#active=false\tcardShare=eCardsShare\tcardShare:eCardsShare.iconButton=2*" +
				"\tcardShare/Origin#pos=-2,-1.5,0\tcardShare/Right#pos=2,-1.5,0\tcardShare/Top#pos=-2,1.5,0" +
				"\tcardShare/btnShare=Button\tcardShare/btnShare:Button.onClick+=eCardsShare.DOShare\tcardShare/btnCloseCard=Button\tcardShare/btnCloseCard:Button.onClick+=eCardsShare.DoClose" +
				"\tbtnBack=Button\tbtnBack:Button.onClick+=eCardsManager.BackToMenu\teCardsManager.eCardsImage=6*" +
				// Each card's caption colour and the caption it carries when none is typed.
				"\teCardsManager.color=1,0.45,0.6|0.25,0.5,0.9|0.3,0.7,0.35|0.95,0.55,0.2|0.6,0.4,0.85|0.85,0.2,0.25" +
				"\teCardsManager.DefaultText=Happy birthday!|Thank you!|Miss you!|Get well soon!|Congratulations!|Have a purr-fect day!" +
				string.Concat(Enumerable.Range(0, 6).Select(i => "\teCardsManager.eCardsImage[" + i + "].name=" + (i + 1))) }),
			("State_Editor", new[] { "MapsEditor\tMapsEditor.GridPrefab=@prefabs/editor/Grid\tMapsEditor.itemCreate=4*" +
				// The size sliders are 700 wide: a drag of 100 pixels is one row or column more.
				"\trowMatch=Slider\trowMatch:Slider.minValue=3\trowMatch:Slider.maxValue=10\trowMatch:Slider.wholeNumbers=true\tcolumnMatch=Slider\tcolumnMatch:Slider.minValue=3\tcolumnMatch:Slider.maxValue=10\tcolumnMatch:Slider.wholeNumbers=true" +
				"\trowMatch:RectTransform.sizeDelta=700,60\tcolumnMatch:RectTransform.sizeDelta=700,60" +
				string.Concat(new[] { 1, 13, 14, 20 }.Select((id, i) => "\tMapsEditor.itemCreate[" + i + "].IdItem=" + id)) +
				string.Concat(new[] { "DoNew", "DoAdd", "DoSub", "DoEdit", "DoPlay", "Save", "Merge", "ChangeArray" }.Select(m => "\tbtn" + m.Replace("Do", "") + "=Button\tbtn" + m.Replace("Do", "") + ":Button.onClick+=MapsEditor." + m)) }),
		};

		/// <summary>Set by the quit command.</summary>
		public static bool Quit { get; private set; }

		public static void Boot()
		{
			Quit = false;
			Engine.Reset();
			try { Assembly.Load("Game"); } catch (Exception) { }
			foreach (var s in Scenes) Engine.AddScene(s.Name, s.Objects.Select(Present).Where(o => o != null).ToList());
			// Dialogs placed in a scene wait there inactive until the code opens them.
			Engine.StartsInactive = t => IsA(t, "Dialog");
			// State_Init's objects persist, tagged as the restart after a data transfer (DialogTransferDataBehaviour) finds them.
			SceneManager.sceneLoaded += (scene, mode) =>
			{
				if (scene.buildIndex == 0)
					foreach (var g in scene.GetRootGameObjects()) if (g.GetComponentInChildren<Camera>() == null) { g.tag = "DontDestroyOnload"; Object.DontDestroyOnLoad(g); }
			};
			Engine.Start("State_Init");
		}

		public static string Run(string line)
		{
			var old = Console.Out;
			var w = new StringWriter();
			Console.SetOut(w);
			try { Execute(Split(line)); }
			catch (Exception e) { Console.WriteLine("error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).Message); }
			finally { Console.SetOut(old); }
			return w.ToString();
		}

		static void Execute(List<string> a)
		{
			if (a.Count == 0) return;
			switch (a[0])
			{
				case "frames": Engine.Frames(a.Count > 1 ? int.Parse(a[1], CultureInfo.InvariantCulture) : 1); break;
				case "tap": Tap(string.Join(" ", a.Skip(1))); break;
				case "type": TypeText(a[1], string.Join(" ", a.Skip(2))); break;
				case "drag": Drag(a[1], a.Skip(2).ToList()); break;
				case "call": Call(a[1], a[2], a.Skip(3).ToList()); break;
				case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); break;
				case "screen": Screen(); break;
				case "prefs": foreach (var kv in PlayerPrefs.All) Console.WriteLine(kv.Key + " = " + Convert.ToString(kv.Value, CultureInfo.InvariantCulture)); break;
				// As on a phone, the app is paused (where the game saves) before it closes.
				case "quit": Engine.SendToAll("OnApplicationPause", true); Engine.SendToAll("OnApplicationQuit"); PlayerPrefs.Save(); Quit = true; break;
				default: Console.WriteLine("unknown command: " + a[0]); break;
			}
		}

		// Words split on blanks; "double quotes" keep blanks in one argument.
		static List<string> Split(string line)
		{
			var r = new List<string>(); var cur = new StringBuilder(); bool q = false, any = false;
			foreach (var ch in line.Trim())
			{
				if (ch == '"') { q = !q; any = true; }
				else if (char.IsWhiteSpace(ch) && !q) { if (any) r.Add(cur.ToString()); cur.Clear(); any = false; }
				else { cur.Append(ch); any = true; }
			}
			if (any) r.Add(cur.ToString());
			return r;
		}

		// The game's own types come first: the runtime has internal types of the same names (an EventDispatcher).
		static Type FindType(string name)
		{
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a != typeof(PlayerData).Assembly))
			{
				Type[] ts;
				try { ts = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where(t => t != null).ToArray(); }
				var t = ts.FirstOrDefault(x => x.FullName == name) ?? ts.FirstOrDefault(x => x.Name == name && !x.IsNested);
				if (t != null) return t;
			}
			return null;
		}

		// The object's spec without the component types the build does not hold yet (null when none is left).
		static string Present(string spec)
		{
			int tab = spec.IndexOf('\t');
			var names = (tab < 0 ? spec : spec.Substring(0, tab)).Split(',').Where(n => FindType(n.Trim()) is Type t && typeof(Component).IsAssignableFrom(t)).ToList();
			return names.Count == 0 ? null : string.Join(",", names) + (tab < 0 ? "" : spec.Substring(tab));
		}

		static bool IsA(Type t, string baseName) { for (; t != null; t = t.BaseType) if (t.Name == baseName) return true; return false; }

		// A tap as the event system would deliver it: the button is down for one frame and up the next (Input sees both), with the pointer
		// handlers of the object (or of the nearest parent having one), else its OnMouse* messages. With no name: a tap on the screen's centre.
		static void Tap(string name)
		{
			GameObject go = null;
			if (name.Length > 0)
			{
				go = Named(name, g => Handler(g) != null);
				if (go == null) { Console.WriteLine("tap: no active object " + name); return; }
			}
			var screen = ScreenPoint(go);
			var target = go != null ? Handler(go) : null;
			if (OffScreen(go, screen, target != null)) { Console.WriteLine("tap: " + name + " is off screen"); return; }
			// As Unity sends mouse messages to the collider under the pointer: an object with no handler of its own passes the tap to the
			// nearest (lowest z) active collider there whose object has OnMouse* handlers (e.g. a bus to the ground behind it).
			if (go != null && target == null && !HasMouse(go)) go = UnderPointer(screen) ?? go;
			var ev = new PointerEventData(EventSystem.current) { position = screen, pressPosition = screen, pointerPress = target, rawPointerPress = go, clickCount = 1, eligibleForClick = true };
			bool any = go == null || target != null;
			Engine.SetMouse(screen, true);
			if (target != null) foreach (var h in target.GetComponents<IPointerDownHandler>()) h.OnPointerDown(ev);
			else any |= Send(go, "OnMouseDown");
			Engine.Frame();
			Engine.SetMouse(screen, false);
			if (target != null)
			{
				foreach (var h in target.GetComponents<IPointerUpHandler>()) h.OnPointerUp(ev);
				foreach (var h in target.GetComponents<IPointerClickHandler>()) h.OnPointerClick(ev);
			}
			else any |= Send(go, "OnMouseUp") | Send(go, "OnMouseUpAsButton");
			Engine.Frame();
			if (!any) Console.WriteLine("tap: " + name + " has nothing to tap");
		}

		// A drag by (dx, dy) screen pixels, or onto the object named TARGET, from the object named NAME ("-": from the screen's centre): down, five
		// moves, up, one frame each, with OnMouseDown/OnMouseDrag/OnMouseUp sent to the object, or OnPointerDown/OnBeginDrag/OnDrag/OnEndDrag to a UI
		// object that takes drags (a Slider too).
		static void Drag(string name, List<string> to)
		{
			GameObject go = name == "-" ? null : Named(name), drop = null;
			if (go == null && name != "-") { Console.WriteLine("drag: no active object " + name); return; }
			var start = ScreenPoint(go);
			Vector3 move;
			if (float.TryParse(to[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float dx))
				move = new Vector3(dx, to.Count > 1 ? float.Parse(to[1], CultureInfo.InvariantCulture) : 0, 0);
			else
			{
				drop = Named(to[0]);
				if (drop == null) { Console.WriteLine("drag: no active object " + to[0]); return; }
				move = ScreenPoint(drop) - start;
			}
			// As the event system does, the drag goes to the nearest object up from the pointed one that takes drags, if any.
			var dragged = go;
			while (dragged != null && dragged.GetComponents<IDragHandler>().Length == 0) dragged = dragged.transform.parent?.gameObject;
			var ui = dragged != null;
			if (OffScreen(go, start, ui) || OffScreen(drop, start + move, ui)) { Console.WriteLine("drag: " + (OffScreen(go, start, ui) ? name : to[0]) + " is off screen"); return; }
			if (ui) go = dragged;
			var ev = new PointerEventData(EventSystem.current) { position = start, pressPosition = start, pointerDrag = go };
			Engine.SetMouse(start, true);
			if (ui)
			{
				foreach (var h in go.GetComponents<IPointerDownHandler>()) h.OnPointerDown(ev);
				foreach (var h in go.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(ev);
			}
			else Send(go, "OnMouseDown");
			Engine.Frame();
			for (int i = 1; i <= 5; i++)
			{
				ev.position = start + move * (i / 5f);
				Engine.SetMouse(ev.position, true);
				if (ui) foreach (var h in go.GetComponents<IDragHandler>()) h.OnDrag(ev);
				else Send(go, "OnMouseDrag");
				Engine.Frame();
			}
			Engine.SetMouse(start + move, false);
			// A UI drag let go on TARGET drops there: OnDrop goes to the nearest object up from it that takes drops, before the drag ends.
			for (var d = ui ? drop?.transform : null; d != null; d = d.parent)
				if (d.GetComponents<IDropHandler>().Length > 0) { foreach (var h in d.GetComponents<IDropHandler>()) h.OnDrop(ev); break; }
			if (ui) foreach (var h in go.GetComponents<IEndDragHandler>()) h.OnEndDrag(ev);
			else Send(go, "OnMouseUp");
			Engine.Frame();
		}

		// Typing into the active InputField on the object named NAME: focus, the text, focus left (onValueChanged, onEndEdit), one frame.
		// A field switched off (disabled or not interactable) takes no typing.
		static void TypeText(string name, string text)
		{
			var f = Named(name, g => g.GetComponent<InputField>() != null)?.GetComponent<InputField>();
			if (f == null) { Console.WriteLine("type: no active input field " + name); return; }
			if (OffScreen(f.gameObject, Vector3.zero, true)) { Console.WriteLine("type: " + name + " is off screen"); return; }
			if (!f.enabled || !f.IsInteractable()) { Console.WriteLine("type: " + name + " is off"); return; }
			f.ActivateInputField();
			f.text = text;
			f.DeactivateInputField();
			Engine.Frame();
		}

		static Vector3 ScreenPoint(GameObject go)
		{
			var cam = Camera.main;
			if (go == null || cam == null) return new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0);
			var p = cam.WorldToScreenPoint(go.transform.position);
			// A collider reaching into the view from off screen (the ground) is touched at the nearest point the screen shows.
			var q = new Vector3(Mathf.Clamp(p.x, 0, UnityEngine.Screen.width), Mathf.Clamp(p.y, 0, UnityEngine.Screen.height), 0);
			return go.GetComponent<Collider2D>() is Collider2D c && c.OverlapPoint(cam.ScreenToWorldPoint(q)) ? q : new Vector3(p.x, p.y, 0);
		}

		// The active object named NAME (the last made, one that prefer accepts first); NAME[N]: the Nth, from 0, of the objects of that
		// name that show something (themselves or below them) in the order `screen` lists them.
		static GameObject Named(string name, Func<GameObject, bool> prefer = null)
		{
			int b = name.EndsWith("]") ? name.LastIndexOf('[') : -1;
			if (b > 0 && int.TryParse(name.Substring(b + 1, name.Length - b - 2), out int n))
				return Engine.Roots.SelectMany(Shown).Where(g => g.name == name.Substring(0, b) && Shown(g).Any(x => Describe(x).Length > 0)).ElementAtOrDefault(n);
			return Engine.Live.LastOrDefault(g => g.name == name && g.activeInHierarchy && (prefer?.Invoke(g) ?? true)) ?? Engine.Live.LastOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		// The object and its children, depth first, that are active, not faded out (a CanvasGroup at alpha 0) and not UI off screen.
		static IEnumerable<GameObject> Shown(GameObject go) => Hidden(go) ? new GameObject[0] : new[] { go }.Concat(go.transform.Cast<Transform>().SelectMany(t => Shown(t.gameObject)));

		static bool Hidden(GameObject go) => !go.activeSelf || go.GetComponent<CanvasGroup>() is CanvasGroup g && g.enabled && g.alpha == 0 || Outside(go.transform);

		// The screen rectangle of a UI element under a canvas (the canvas covers the screen), as Unity lays it out: the pivot sits at the
		// anchors' reference point in the parent's rect plus anchoredPosition; the size is the parent's times the anchors' span plus
		// sizeDelta. Null with no canvas above.
		static Rect? Place(Transform t)
		{
			if (t == null) return null;
			if (t.GetComponent<Canvas>() != null) return new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height);
			if (!(Place(t.parent) is Rect p) || !(t is RectTransform r)) return null;
			var size = Vector2.Scale(p.size, r.anchorMax - r.anchorMin) + r.sizeDelta;
			var pivot = p.position + Vector2.Scale(p.size, r.anchorMin + Vector2.Scale(r.anchorMax - r.anchorMin, r.pivot)) + r.anchoredPosition;
			return new Rect(pivot - Vector2.Scale(size, r.pivot), size);
		}

		// A UI element whose place lies wholly outside the screen.
		static bool Outside(Transform t) => Place(t) is Rect r && (r.x + r.width <= 0 || r.y + r.height <= 0 || r.x >= UnityEngine.Screen.width || r.y >= UnityEngine.Screen.height);

		// No finger reaches it: a UI element under a canvas whose place, or a parent's, lies outside the screen, or a world object (reached
		// through OnMouse* messages, not the event system: ui false, no canvas or UI element above) the main camera does not show.
		static bool OffScreen(GameObject go, Vector3 p, bool ui = false)
		{
			for (var t = go?.transform; t != null; t = t.parent)
				if (Outside(t)) return true;
				else ui |= t.GetComponents<Component>().Any(c => c is Canvas || c is UIBehaviour);
			return go != null && !ui && (p.x < 0 || p.y < 0 || p.x > UnityEngine.Screen.width || p.y > UnityEngine.Screen.height);
		}

		static bool HasMouse(GameObject go) => go.GetComponents<MonoBehaviour>().Any(b => b != null && new[] { "OnMouseDown", "OnMouseUp", "OnMouseUpAsButton" }.Any(m => Engine.FindMethod(b.GetType(), m, 0) != null));

		static GameObject UnderPointer(Vector3 screen)
		{
			var p = Camera.main != null ? (Vector2)Camera.main.ScreenToWorldPoint(screen) : Vector2.zero;
			return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && c.OverlapPoint(p) && HasMouse(c.gameObject)).OrderBy(c => c.transform.position.z).Select(c => c.gameObject).FirstOrDefault();
		}

		static bool Send(GameObject go, string message)
		{
			bool any = false;
			if (go != null)
				foreach (var b in go.GetComponents<MonoBehaviour>())
					if (b != null && b.isActiveAndEnabled && Engine.FindMethod(b.GetType(), message, 0) != null) { any = true; Engine.CallByName(b, message); }
			return any;
		}

		static GameObject Handler(GameObject go)
		{
			for (var t = go.transform; t != null; t = t.parent)
				if (t.GetComponents<Component>().Any(c => c is IPointerClickHandler || c is IPointerDownHandler || c is IPointerUpHandler)) return t.gameObject;
			return null;
		}

		// Invokes a public method of the live TYPE (an active one first), or a static method, with the arguments converted.
		static void Call(string typeName, string method, List<string> args)
		{
			var type = FindType(typeName);
			if (type == null) { Console.WriteLine("call: no type " + typeName); return; }
			object target = null;
			if (typeof(Object).IsAssignableFrom(type)) target = Object.FindObjectOfType(type) ?? Engine.Find(type);
			else target = type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)?.GetValue(null);
			foreach (var m in type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).Where(m => m.Name == method && !m.ContainsGenericParameters))
			{
				var ps = m.GetParameters();
				if (args.Count > ps.Length || ps.Skip(args.Count).Any(p => !p.IsOptional)) continue;
				if (!m.IsStatic && target == null) { Console.WriteLine("call: no live " + typeName); return; }
				object[] values;
				try { values = ps.Select((p, i) => i < args.Count ? Arg(args[i], p.ParameterType) : p.DefaultValue).ToArray(); }
				catch (Exception) { continue; }
				object r;
				try { r = m.Invoke(m.IsStatic ? null : target, values); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return; }
				if (m.ReturnType != typeof(void)) Console.WriteLine("=> " + (r == null ? "null" : Convert.ToString(r, CultureInfo.InvariantCulture)));
				return;
			}
			Console.WriteLine("call: no public method " + typeName + "." + method + " taking " + args.Count + " argument(s)");
		}

		static object Arg(string s, Type t)
		{
			var u = Nullable.GetUnderlyingType(t) ?? t;
			if (s == "null" && !u.IsValueType) return null;
			if (u == typeof(string)) return s;
			// An object argument (a listener saved with an object, e.g. the tapped Button): the live object named s, or its component of that type.
			if (typeof(Object).IsAssignableFrom(u)) { var g = Engine.Live.LastOrDefault(x => x.name == s) ?? throw new ArgumentException("no object " + s); return u == typeof(GameObject) ? g : g.GetComponent(u) ?? throw new ArgumentException("no " + u.Name + " on " + s); }
			if (u == typeof(bool)) return s == "1" || bool.Parse(s);
			if (u.IsEnum) return Enum.Parse(u, s, true);
			return Convert.ChangeType(s, u, CultureInfo.InvariantCulture);
		}

		static void Screen()
		{
			Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
			foreach (var r in Engine.Roots) Print(r, 0);
		}

		static void Print(GameObject go, int depth)
		{
			if (Hidden(go)) return;
			var d = Describe(go);
			if (d.Length > 0) Console.WriteLine(new string(' ', depth * 2) + go.name + ": " + d);
			foreach (Transform c in go.transform) Print(c.gameObject, d.Length > 0 ? depth + 1 : depth);
		}

		static string Describe(GameObject go)
		{
			var parts = new List<string>();
			foreach (var c in go.GetComponents<Component>())
			{
				if (c is Behaviour b && !b.enabled) continue;
				if (IsA(c.GetType(), "Dialog")) parts.Add("Dialog " + c.GetType().Name);
				else if (c is Graphic gr && gr.color.a == 0) continue;
				else if (c is Text t && !string.IsNullOrEmpty(t.text)) parts.Add("Text \"" + Flat(t.text) + "\"");
				else if (c is TextMesh tm && !string.IsNullOrEmpty(tm.text)) parts.Add("TextMesh \"" + Flat(tm.text) + "\"");
				else if (c is InputField f) parts.Add("InputField \"" + Flat(f.text) + "\"");
				else if (c is Image i && i.sprite != null) parts.Add("Image " + i.sprite.name);
				else if (c is Button bt) parts.Add(bt.IsInteractable() ? "Button" : "Button (not interactable)");
				else if (c is Toggle tg) parts.Add("Toggle " + (tg.isOn ? "on" : "off"));
				else if (c is Slider sl) parts.Add("Slider " + sl.value.ToString(CultureInfo.InvariantCulture) + " (" + sl.minValue.ToString(CultureInfo.InvariantCulture) + " to " + sl.maxValue.ToString(CultureInfo.InvariantCulture) + ")");
				else if (c is Dropdown) parts.Add("Dropdown");
				else if (c is MeowBehaviour m && m.meowProperties != null) parts.Add("Cat " + m.meowProperties.skin);
				// A candy as the board holds it in its cell (not one knocked out on its way off the board).
				else if (c is CandyBehaviour cd && BoardBehaviours.Instance?.getCandyScriptWithColRow(cd.mCol, cd.mRow) == cd) parts.Add("Candy " + cd.getCurrentSkin() + (cd.isfish ? " fish" : "") + " at " + cd.mCol + "," + cd.mRow);
			}
			return string.Join(" | ", parts);
		}

		static string Flat(string s) => (s ?? "").Replace("\r", "").Replace("\n", "\\n");
	}
}
