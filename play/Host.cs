// The host: plays the game engine's part for the scripts in src/. It builds the scene and the prefabs
// that the scripts expect, loads the scene, runs frames of 1/60 s and reads typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Host
{
	/// <summary>
	/// One frame of simulated time. "wait 1" runs Math.Round(1 / (1/60)) = 60 frames, "wait 0.01"
	/// rounds 0.6 up to 1 frame and "wait 0.005" rounds 0.3 down to no frame at all.
	/// </summary>
	const float FrameTime = 1f / 60;
	/// <summary>
	/// The top-level scene objects. Show searches from them so it can reach inactive objects too,
	/// which GameObject.Find, limited to live active ones, never returns.
	/// </summary>
	readonly List<GameObject> roots = new List<GameObject>();

	public static void Main(string[] args)
	{
		// With the invariant culture, int.Parse in Run and every number printed by State and Show
		// use the same format on any machine.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// Save data goes by default to a phone-game folder under the local application data
		// folder, and --data replaces it.
		string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "phone-game");
		// Arguments are taken as name/value pairs. An unknown name is skipped together with its
		// value, and a lone trailing argument is ignored.
		for (int i = 0; i + 1 < args.Length; i += 2)
			if (args[i] == "--data")
				data = args[i + 1];
			else if (args[i] == "--wall-check")
				Constant.URL_WALL_CHECK_FILE = args[i + 1];
		var host = new Host(data);
		string line;
		// Commands are read until a typed quit or the end of input. At the end of input quit is
		// still run, so OnApplicationQuit is sent and preferences are saved. A typed quit returns
		// here without running a second quit.
		while ((line = Console.ReadLine()) != null)
			if (!host.Run(line))
				return;
		host.Run("quit");
	}

	// Builds the scene, loads it and runs its first frame.
	public Host(string dataDir)
	{
		// Reset comes first because every new GameObject registers itself with Engine. Without it,
		// objects left by an earlier Host would still be updated and found.
		Engine.Reset();
		// This is set before Load so that scripts reading persistentDataPath in Awake see the
		// chosen folder.
		Application.persistentDataPath = dataDir;
		// While the scene is built the engine is not yet loaded, so no Awake runs. Load then wakes
		// the finished scene in creation order, and the first frame runs Start and the first
		// Update.
		BuildScene();
		Engine.Load();
		Engine.Frame(FrameTime);
	}

	// Runs one typed command; false after quit.
	public bool Run(string line)
	{
		// An empty or blank line gives no words, falls into the null case and runs no frame.
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words.FirstOrDefault())
		{
			case null:
				break;
			case "wait":
				for (int i = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / FrameTime); i > 0; i--)
					Engine.Frame(FrameTime);
				break;
			case "click":
				// A fourth word is parsed as an int and sent as the message's value. For example,
				// "click NAME METHOD 2" sends 2 to a one-parameter METHOD.
				Click(words[1], words[2], words.Length > 3 ? int.Parse(words[3]) : (int?)null);
				break;
			case "drag":
				Drag();
				break;
			case "state":
				State();
				break;
			case "show":
				Show(words[1]);
				break;
			case "quit":
				// Quit sends OnApplicationQuit to every live script and saves preferences.
				// Returning false tells Main to stop reading.
				Engine.Quit();
				return false;
			default:
				// An unknown command prints the usage and, like the empty line, advances no time.
				Console.WriteLine("commands: wait S | click NAME METHOD [N] | drag | state | show NAME | quit");
				break;
		}
		return true;
	}

	// What a button does: the active object gets the message, then a frame runs.
	void Click(string name, string method, int? value)
	{
		// Find sees only live, active, non-prefab objects, so an inactive button is reported as
		// missing.
		var target = GameObject.Find(name);
		if (target == null)
			Console.WriteLine("no active object " + name);
		else if (Refused(target))
			Console.WriteLine("refused: " + name + " lies under a canvas that takes no taps");
		else if (value == null)
			target.SendMessage(method);
		else
			target.SendMessage(method, value.Value);
		// A frame runs even when the click failed or was refused, so every click advances the
		// clock by 1/60 s.
		Engine.Frame(FrameTime);
	}

	// The button held while passing over every heart on the field.
	void Drag()
	{
		// MouseHeld is true only while the PointerEnter messages are sent. It is cleared again
		// before the frame runs.
		Engine.MouseHeld = true;
		// The hearts are the children of HartPlace. Enumerating a Transform walks a copy of its
		// child list, so hearts removed during the loop don't disturb it.
		foreach (Transform heart in GameObject.Find("HartPlace").transform)
		{
			if (Refused(heart.gameObject))
			{
				Console.WriteLine("refused: the hearts lie under a canvas that takes no taps");
				// All hearts share one parent and so one canvas, so the first refusal stops the
				// whole drag.
				break;
			}
			heart.gameObject.SendMessage("PointerEnter");
		}
		Engine.MouseHeld = false;
		Engine.Frame(FrameTime);
	}

	// Taps reach an object only while the raycaster of the canvas it lies under is on.
	static bool Refused(GameObject target)
	{
		// The walk goes from the object up through its parents to the nearest GraphicRaycaster and
		// lets that one decide. For example, a button under MainCanvas is refused while
		// MainCanvas's raycaster is disabled. With no raycaster above the object, nothing is
		// refused.
		for (var t = target.transform; t != null; t = t.parent)
		{
			var raycaster = t.gameObject.GetComponent<GraphicRaycaster>();
			if (raycaster != null)
				return !raycaster.enabled;
		}
		return false;
	}

	void State()
	{
		var d = GameObject.FindGameObjectWithTag("GameData").GetComponent<GameData>();
		// feverEnd prints only the time of day; the date of feverEndTime is not shown.
		Console.WriteLine($"lv {d.lv} exp {d.exp} stage {d.stage} round {d.round} stageUpCount {d.stageUpCount} itemCount {d.itemCount} startCount {d.startCount} fever {d.feverFlg} feverEnd {d.feverEndTime:HH:mm:ss}");
		Console.WriteLine($"buuko {Flags(d.buukoUnlockFlgs)} items {Flags(d.itemUnlockFlgs)} buumi {Flags(d.buumiUnlockFlg)} ending {Flags(d.endingUnlockFlgs)}");
		// Couples and hearts are counted as the children of ItemPlace and HartPlace.
		Console.WriteLine($"couples {GameObject.Find("ItemPlace").transform.childCount} hearts {GameObject.Find("HartPlace").transform.childCount}");
	}

	/// <summary>
	/// Each flag becomes one digit, in array order. For example, {true, false, true} gives 101.
	/// </summary>
	static string Flags(bool[] flags) => string.Concat(flags.Select(f => f ? '1' : '0'));

	// That object, active or not: its sprite, text, value or colour.
	void Show(string name)
	{
		// The search runs depth-first over the trees under roots, inactive parts included, and
		// takes the first object with that name. Prefabs are never found, and neither is any
		// object that is not placed under one of these roots.
		var target = roots.SelectMany(Engine.Tree).FirstOrDefault(g => g.name == name);
		if (target == null)
		{
			Console.WriteLine("no object " + name);
			return;
		}
		var line = name + (target.activeInHierarchy ? " active" : " inactive");
		// Each component present adds its part in a fixed order: Image, SpriteRenderer, Text,
		// Slider. An object made by Hidden shows as active but hidden.
		var image = target.GetComponent<Image>();
		if (image != null)
			line += $" image {image.sprite?.name ?? "none"} {(image.enabled ? "shown" : "hidden")} {image.color}";
		var sprite = target.GetComponent<SpriteRenderer>();
		if (sprite != null)
			line += $" sprite {sprite.sprite?.name ?? "none"} {(sprite.enabled ? "shown" : "hidden")} {sprite.color}";
		var text = target.GetComponent<Text>();
		if (text != null)
			line += " text " + text.text;
		var slider = target.GetComponent<Slider>();
		if (slider != null)
			line += $" value {slider.value}/{slider.maxValue}";
		Console.WriteLine(line);
	}

	//---------------- the scene ----------------

	void BuildScene()
	{
		// The heart prefab is made first because the couple prefab and the ending set both hold
		// it.
		var hart = Heart();

		// Tags let the scripts reach these roots with FindGameObjectWithTag, as GameManager.Start
		// does for GameData and ADG.
		roots.Add(Tagged(new GameObject("GameData", typeof(GameData), typeof(FileController)), "GameData"));
		var sound = Tagged(new GameObject("SoundManager", typeof(SoundManager)), "SoundManager");
		// There is one clip per name of each sound enum. BGM clips are 60 s long and the others 1
		// s.
		sound.GetComponent<SoundManager>().BGM = Clips<SoundManager.ENUM_BGM>(60);
		sound.GetComponent<SoundManager>().SE = Clips<SoundManager.ENUM_SE>(1);
		sound.GetComponent<SoundManager>().Voice = Clips<SoundManager.ENUM_VOICE>(1);
		roots.Add(sound);
		roots.Add(Tagged(new GameObject("ADG", typeof(AdManager)), "ADG"));
		var game = Tagged(new GameObject("GameManager", typeof(GameManager)), "GameManager").GetComponent<GameManager>();
		roots.Add(game.gameObject);

		// Refused checks the GraphicRaycaster on each canvas, so disabling it blocks clicks and
		// drags on everything under that canvas.
		var main = new GameObject("MainCanvas", typeof(RectTransform), typeof(GraphicRaycaster));
		roots.Add(main);
		// The ground image is wired before Load, so GameManager.Start already has it when it calls
		// ChangeGround.
		game.ground = Add<Image>("ground", main);
		// GameManager parents every new couple here, and State counts its children.
		Add<RectTransform>("ItemPlace", main);
		var chara = Add<CharaManager>("chara", Add<RectTransform>("CharaPlace", main).gameObject);
		Tagged(chara.gameObject, "Charactor");
		chara.tapSpace = chara.gameObject.AddComponent<Image>();
		var charaImage = new GameObject("chara_img", typeof(SpriteRenderer));
		charaImage.transform.SetParent(chara.transform);
		chara.charaimg = charaImage.GetComponent<SpriteRenderer>();
		chara.fu1 = Add<Image>("fu1", chara.gameObject).gameObject;
		chara.fu2 = Add<Image>("fu2", chara.gameObject).gameObject;
		chara.fukidashi = Add<Image>("fukidashi", chara.gameObject);
		chara.fukidashiImgs = Enumerable.Range(1, 8).Select(i => Art("Chara/fukidashi" + i)).ToArray();
		// Drag walks this object's children, and State counts them.
		Add<RectTransform>("HartPlace", main);

		var ui = Add<UIManager>("UI", main);
		Tagged(ui.gameObject, "UI");
		ui.lvText = Add<Text>("lvText", ui.gameObject);
		ui.expText = Add<Text>("expText", ui.gameObject);
		ui.expSlider = Add<Slider>("expSlider", ui.gameObject);
		ui.clover = Add<Image>("clover", ui.gameObject);
		ui.btnWall = Add<Image>("btnWall", ui.gameObject).gameObject;
		ui.puumi = Add<Animator>("puumi", ui.gameObject).gameObject;
		ui.lvupPref = LevelUp();
		ui.zukanSetPref = Zukan();
		// These are bare prefabs: only the script on a RectTransform, with no children and no
		// fields set.
		ui.optionSetPref = Prefab<OptionManager>("option").gameObject;
		ui.feverSetPref = Prefab<FeverManager>("fever").gameObject;
		ui.endingSetPref = EndingSet(hart);

		// The front canvas has its own raycaster, so taps on it are refused or let through
		// independently of MainCanvas.
		var front = new GameObject("FrontCanvas", typeof(RectTransform), typeof(GraphicRaycaster));
		roots.Add(front);
		Add<RectTransform>("FrontWindowPlace", front);

		// These are the prefabs GameManager instantiates: couples in PopItem, the first-of-the-day
		// window and the stage change.
		game.itemPref = Couple(hart);
		game.todayFirstPref = Prefab<TodayFirstWindow>("TodayFirstWindow").gameObject;
		game.stageChangePref = StageChange();
	}

	static GameObject Tagged(GameObject g, string tag)
	{
		// The same object is returned so that tagging can be done inline.
		g.tag = tag;
		return g;
	}

	/// <summary>
	/// There is one clip per enum name, in declaration order, each with the given length in
	/// seconds.
	/// </summary>
	static AudioClip[] Clips<T>(float length) where T : Enum =>
		Enum.GetNames(typeof(T)).Select(name => new AudioClip(name, length)).ToArray();

	static Sprite Art(string path) => Resources.Load<Sprite>(path);

	/// <summary>
	/// Sprites are loaded in the given order, so index 0 of each pair below is the first path.
	/// </summary>
	static Sprite[] Art(params string[] paths) => paths.Select(Art).ToArray();

	// A child with a RectTransform and that component.
	static T Add<T>(string name, GameObject parent, bool active = true) where T : Component
	{
		// GameObject takes its transform from the first Transform type it is given, so
		// Add<RectTransform> yields one RectTransform, not two. A child built inactive here is not
		// woken until something activates it after Load.
		var g = new GameObject(name, typeof(RectTransform), typeof(T));
		g.transform.SetParent(parent.transform);
		g.SetActive(active);
		return g.GetComponent<T>();
	}

	static Image Hidden(string name, GameObject parent)
	{
		var image = Add<Image>(name, parent);
		// The object stays active but its Image is disabled, so Show reports it as active and
		// hidden.
		image.enabled = false;
		return image;
	}

	static T Prefab<T>(string name) where T : Component =>
		Engine.Asset(new GameObject(name, typeof(RectTransform), typeof(T))).GetComponent<T>();

	//---------------- the prefabs ----------------

	static GameObject Heart()
	{
		var heart = Prefab<HartManager>("hart");
		heart.hartImage = Add<SpriteRenderer>("hartImage", heart.gameObject);
		heart.hartImage.sprite = Art("Hart/hart");
		heart.goldHartSprite = Art("Hart/gold");
		return heart.gameObject;
	}

	static GameObject Couple(GameObject hart)
	{
		var item = Prefab<ItemCharaManager>("item");
		item.itemTap = item.gameObject.AddComponent<Image>();
		var image = new GameObject("itemImage", typeof(SpriteRenderer));
		image.transform.SetParent(item.transform);
		item.itemSprite = image.GetComponent<SpriteRenderer>();
		item.itemImageObj = image;
		// The damage images start inactive and stay asleep until a script activates them.
		item.dmgItemLeftObj = Add<Image>("dmgLeft", item.gameObject, false).gameObject;
		item.dmgItemRightObj = Add<Image>("dmgRight", item.gameObject, false).gameObject;
		// The same heart prefab serves as both the normal heart and the rare heart.
		item.hartPref = hart;
		item.rareHartPref = hart;
		return item.gameObject;
	}

	static GameObject StageChange()
	{
		var change = Prefab<StageChangeUp>("stageChange");
		change.filter = Add<SpriteRenderer>("filter", change.gameObject);
		change.changeMessage = Add<SpriteRenderer>("changeMessage", change.gameObject);
		change.changeMessages = Art("StageChange/message");
		return change.gameObject;
	}

	static GameObject LevelUp()
	{
		var path = Prefab<iTweenPath>("lvup");
		path.pathName = "PuumiPath";
		// These are the three nodes of the path named PuumiPath: left of, above and right of x =
		// 0.
		path.nodes = new[] { new Vector3(-120, 500, 0), new Vector3(0, 700, 0), new Vector3(120, 500, 0) };
		var set = path.gameObject;
		Add<Image>("lvupPumi", set).gameObject.AddComponent<Animator>();
		Add<Image>("lvupPumiMsg", set);
		Add<Image>("lvupShot", set);
		Add<SpriteRenderer>("lvupLight", set);
		Add<SpriteRenderer>("lvupRose", set);
		Add<Image>("lvupFilter", set);
		Add<SpriteRenderer>("lvupFilterSprite", set);
		return set;
	}

	static GameObject Zukan()
	{
		var zukan = Prefab<ZukanManager>("zukan");
		zukan.scroll = Add<ScrollRect>("scroll", zukan.gameObject).gameObject;
		zukan.tabs = Enumerable.Range(0, 4).Select(i => Add<Image>("tab" + i, zukan.gameObject)).ToArray();
		zukan.tabs_buuko = Art("Zukan/tab/buuko_on", "Zukan/tab/buuko_off");
		zukan.tabs_couple = Art("Zukan/tab/couple_on", "Zukan/tab/couple_off");
		zukan.tabs_saionji = Art("Zukan/tab/saionji_on", "Zukan/tab/saionji_off");
		zukan.tabs_buumi = Art("Zukan/tab/buumi_on", "Zukan/tab/buumi_off");
		// Only the first tab gets its on sprite (index 0); the other tabs get their off sprite
		// (index 1).
		zukan.tabs[0].sprite = zukan.tabs_buuko[0];
		zukan.tabs[1].sprite = zukan.tabs_couple[1];
		zukan.tabs[2].sprite = zukan.tabs_saionji[1];
		zukan.tabs[3].sprite = zukan.tabs_buumi[1];
		// There is one list prefab per tab, in tab order, with 11, 13, 3 and 2 buttons.
		zukan.scrollBases = new[] { List<ScrollBaseBuuko>(11), List<ScrollBaseCouple>(13), List<ScrollBaseSaionji>(3), List<ScrollBaseBuumi>(2) };
		var detail = Prefab<ZukanDetail>("detail");
		detail.charaImg = Add<Image>("charaImg", detail.gameObject);
		detail.question = Add<Image>("question", detail.gameObject).gameObject;
		detail.message = Add<Image>("message", detail.gameObject).gameObject;
		zukan.detailSetPref = detail.gameObject;
		Add<RectTransform>("detailPlace", zukan.gameObject);
		return zukan.gameObject;
	}

	// A picture-book list with its buttons.
	static GameObject List<T>(int buttons) where T : Component
	{
		// Each list prefab is named after its script type.
		var list = Prefab<T>(typeof(T).Name);
		var images = Enumerable.Range(1, buttons).Select(i => Add<Image>("button" + i, list.gameObject)).ToArray();
		// Each list script must declare a field named imageButtons that takes an Image array. The
		// buttons are named button1 up to buttonN.
		typeof(T).GetField("imageButtons").SetValue(list, images);
		return list.gameObject;
	}

	static GameObject EndingSet(GameObject hart)
	{
		var ending = Prefab<Ending>("endingSet");
		var set = ending.gameObject;
		// Most ending parts are made with Hidden: their objects are active but their Images start
		// disabled.
		ending.pinkFilter = Hidden("pinkFilter", set);
		ending.filter = Add<Image>("filter", set);
		ending.light = Add<SpriteRenderer>("light", set);
		ending.rose = Add<SpriteRenderer>("rose", set);
		ending.puumi = Add<Image>("endingBuumi", set).gameObject;
		ending.puumi.AddComponent<Animator>();
		ending.msgs = Enumerable.Range(1, 3).Select(i => Hidden("msg" + i, set)).ToArray();
		ending.msgs2 = Art("Ending/comic1", "Ending/comic2", "Ending/comic3", "Ending/comic4");
		ending.hart_buuko = Hidden("hart_buuko", set).gameObject;
		ending.hart_buumi = Hidden("hart_buumi", set).gameObject;
		ending.endMessage = Hidden("endMessage", set);
		ending.buumiEndSprite = Art("Ending/buumiEnd");
		// arrowSet starts inactive, and the arrow inside it is also hidden.
		ending.arrowSet = Add<RectTransform>("arrowSet", set, false).gameObject;
		ending.arrow = Hidden("arrow", ending.arrowSet);
		ending.arrow_buuko = Art("Ending/arrow_buuko1", "Ending/arrow_buuko2");
		ending.arrow_buumi = Art("Ending/arrow_buumi1", "Ending/arrow_buumi2");
		ending.imgA = Hidden("imgA", set);
		ending.tenten = Hidden("tenten", set);
		ending.bukkuri1 = Hidden("bukkuri1", set);
		ending.ase = Hidden("ase", set);
		ending.gomen = Hidden("gomen", set);
		ending.hatena = Hidden("hatena", set);
		ending.chu = Hidden("chu", set);
		ending.bigHart = Hidden("bigHart", set).gameObject;
		ending.bigHartHappy = Add<Image>("bigHartHappy", ending.bigHart);
		ending.smallHartPref = hart;
		var saionji = Add<SpriteRenderer>("saionji", set, false);
		// SaionjiManager sits on the saionji object, which starts inactive in every copy. It is
		// not woken until that object is activated.
		saionji.gameObject.AddComponent<SaionjiManager>().saionjiImg = saionji;
		saionji.GetComponent<SaionjiManager>().hartPref = hart;
		ending.saionji = saionji.gameObject;
		ending.endingContinueMsg = Add<RectTransform>("endingContinueMsg", set, false).gameObject;
		ending.endingEndMsg = Add<RectTransform>("endingEndMsg", set, false).gameObject;
		ending.lastFilter = Add<Image>("lastFilter", set, false).gameObject;
		ending.EndingBuumiSprite = Art("Ending/buumi");
		// This renderer is assigned to no field; it exists only as a named child of the set.
		Add<SpriteRenderer>("endingFilterRenderer", set);
		return set;
	}
}
