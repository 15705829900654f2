/*
 * Drives the windows opened from the UI: the picture book with its tabs, detail page and share,
 * the options that switch music and effects, the fever, and the wall-ad button, shown only after
 * an HTTP version check. Opened starts a game and closes the daily notice, which would otherwise
 * refuse taps. The wall tests serve the check's answer from a local HttpListener, give its address
 * to Game and step frames until the background request has answered. Sound is seen only as
 * "sound:" lines in the output.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// Picture book, options, fever, wall ad.
public class WindowTests
{
	static Game Opened()
	{
		var game = new Game();
		game.Run("click TodayFirstWindow(Clone) CloseWindow");
		return game;
	}

	[Fact]
	public void PictureBookListsDetailsAndShares()
	{
		var game = Opened();
		game.Run("click UI TapZukanButton");
		Assert.NotNull(GameObject.Find("ZukanSet"));
		Assert.Equal("Zukan/buuko/buuko01a", Game.Sprite("button1"));
		Assert.Equal("Zukan/buuko/buuko02b", Game.Sprite("button2"));
		// Taps on couples are refused while the book is open.
		Assert.Contains("refused", game.Run("click item TapItem"));

		// Couple 0 is unlocked by hand so its entry shows its own picture and message instead of
		// the locked ones.
		game.Data.itemUnlockFlgs[0] = true;
		game.Run("click ZukanSet TapTab 1");
		Assert.Null(GameObject.Find("baseBuuko"));
		Assert.Equal("Zukan/couple/couple01a", GameObject.Find("baseCouple").GetComponent<ScrollBaseCouple>().imageButtons[0].sprite.name);
		Assert.Equal("Zukan/tab/couple_on", Game.Sprite("tab1"));
		Assert.Equal("Zukan/tab/buuko_off", Game.Sprite("tab0"));
		game.Run("click baseCouple TapCouple 0");
		Assert.Equal("Zukan/detail/p_couple01a", Game.Sprite("charaImg"));
		Assert.Equal("Zukan/message/t_couple01", Game.Sprite("message"));
		Assert.Null(GameObject.Find("question"));

		var printed = game.Run("click ZukanDetail TapShare", "wait 1.1");
		// The screenshot's file name is the text after the folder in the printed share line.
		var image = Path.Combine(game.Folder, printed.Split(game.Folder + "/")[1].Trim());
		// A share line holds the message, the link and the image, parted by " | ".
		Assert.Contains("share: " + MessageData.MSG_1_ZUKAN + MessageData.MSG_2_ZUKAN_COUPLE[0] + MessageData.MSG_LAST_TAG + " | " + MessageData.MSG_URL + " | " + image, printed);
		Assert.True(File.Exists(image));

		game.Run("click ZukanDetail TapBackButton");
		Assert.Null(GameObject.Find("ZukanDetail"));
		game.Run("click ZukanSet CloseWindow");
		Assert.Null(GameObject.Find("ZukanSet"));
		Assert.DoesNotContain("refused", game.Run("click chara TapBuuko"));
	}

	[Fact]
	public void Rules_PictureBook()
	{
		// Previous and next wrap at both ends; locked entries show the question and the locked line.
		var game = Opened();
		// Previous from the first Saionji entry wraps to the last, p_saionjib, which is still
		// locked.
		game.Run("click UI TapZukanButton", "click ZukanSet TapTab 2", "click baseSaionji TapSaionji 0", "click ZukanDetail TapBeforButton");
		Assert.Equal("Zukan/detail/p_saionjib", Game.Sprite("charaImg"));
		Assert.NotNull(GameObject.Find("question"));
		Assert.Null(GameObject.Find("message"));
		// A locked entry shares its locked line.
		Assert.Contains(MessageData.MSG_2_ZUKAN_SAIONJI_BEFOR[2] + MessageData.MSG_LAST_TAG, game.Run("click ZukanDetail TapShare", "wait 1.1"));
		game.Run("click ZukanDetail TapNextButton");
		Assert.Equal("Zukan/detail/p_saionjib", Game.Sprite("charaImg"));

		game.Run("click ZukanSet TapTab 0");
		// Changing tab closes the open detail page.
		Assert.Null(GameObject.Find("ZukanDetail"));
		// Next from entry 10 wraps to the first entry, and previous from there wraps to the last,
		// p_buuko11b.
		game.Run("click baseBuuko TapBuuko 10", "click ZukanDetail TapNextButton");
		Assert.Equal("Zukan/detail/p_buuko01a", Game.Sprite("charaImg"));
		Assert.Contains(MessageData.MSG_2_ZUKAN_BUUKO[0] + MessageData.MSG_LAST_TAG, game.Run("click ZukanDetail TapShare", "wait 1.1"));
		game.Run("click ZukanDetail TapBeforButton");
		Assert.Equal("Zukan/detail/p_buuko11b", Game.Sprite("charaImg"));

		// Every 3rd opening of the book or the options shows the interstitial.
		game.Run("click ZukanSet CloseWindow");
		// The book opened above is the first opening, so these options make two and this book
		// three, which shows the ad.
		var printed = game.Run("click UI TapOptionButton", "click OptionSet CloseWindow", "click UI TapZukanButton");
		Assert.Single(printed.Split('\n'), l => l == "ad: interstitial shown");
		// Openings four and five show nothing; the sixth, below, shows it again.
		printed = game.Run("click ZukanSet CloseWindow", "click UI TapOptionButton", "click OptionSet CloseWindow", "click UI TapOptionButton", "click OptionSet CloseWindow");
		Assert.DoesNotContain("interstitial shown", printed);
		Assert.Contains("interstitial shown", game.Run("click UI TapZukanButton"));
	}

	[Fact]
	public void OptionsSwitchMusicAndEffects()
	{
		var game = Opened();
		game.Run("click UI TapOptionButton");
		Assert.NotNull(GameObject.Find("OptionSet"));
		game.Run("click OptionSet TapSoundButton", "click OptionSet TapSEButton", "click OptionSet CloseWindow");
		Assert.Null(GameObject.Find("OptionSet"));
		// Both switches are off and stay off after the restart, which therefore plays no sound.
		var printed = game.Restart();
		Assert.Equal(0, PlayerPrefs.GetInt(Constant.PLAYERPREFS_SOUND, 1));
		Assert.Equal(0, PlayerPrefs.GetInt(Constant.PLAYERPREFS_SE, 1));
		Assert.DoesNotContain("sound:", printed);

		game.Data.feverFlg = true;
		game.Data.feverEndTime = DateTime.Now.AddMinutes(1);
		// Switching music back on during a fever plays the fever music.
		Assert.Contains("sound: FEVER_BGM", game.Run("click UI TapOptionButton", "click OptionSet TapSoundButton"));
		// Switching effects back on is heard at once as the button sound.
		Assert.Contains("sound: BUTTON", game.Run("click OptionSet TapSEButton", "click OptionSet CloseWindow"));
	}

	[Fact]
	public void Rules_SoundPreferencesGateMusicEffectsAndVoices()
	{
		var game = Opened();
		// Stopping the music first keeps PlayBGM(MAIN_BGM) from being skipped as already playing.
		SoundManager.Instance.StopBGM();
		PlayerPrefs.SetInt(Constant.PLAYERPREFS_SOUND, 0);
		PlayerPrefs.SetInt(Constant.PLAYERPREFS_SE, 0);
		int start = game.Output.Length;
		SoundManager.Instance.PlayBGM(SoundManager.ENUM_BGM.MAIN_BGM);
		SoundManager.Instance.PlaySE(SoundManager.ENUM_SE.GET1);
		SoundManager.Instance.PlayVoice(SoundManager.ENUM_VOICE.fu);
		Assert.DoesNotContain("sound:", game.Output.Substring(start));
		PlayerPrefs.SetInt(Constant.PLAYERPREFS_SOUND, 1);
		PlayerPrefs.SetInt(Constant.PLAYERPREFS_SE, 1);
		SoundManager.Instance.PlayBGM(SoundManager.ENUM_BGM.MAIN_BGM);
		SoundManager.Instance.PlaySE(SoundManager.ENUM_SE.GET1);
		SoundManager.Instance.PlayVoice(SoundManager.ENUM_VOICE.fu);
		// Each sound prints in call order, one line each.
		Assert.Equal("sound: MAIN_BGM\nsound: GET1\nsound: fu\n", game.Output.Substring(start));
	}

	[Fact]
	public void FeverMakesCouplesPopFasterForItsTime()
	{
		var game = Opened();
		Assert.True(game.UI.clover.enabled);
		game.Run("click UI TapFeverButton");
		Assert.NotNull(GameObject.Find("FeverSet"));
		Assert.Contains("sound: FEVER_BGM", game.Run("click FeverSet TapStartButton"));
		Assert.Null(GameObject.Find("FeverSet"));
		Assert.True(game.Data.feverFlg);
		Assert.False(game.UI.clover.enabled);
		// The end lies FEVER_TIME seconds after the start, with 2 s allowed for the time the steps
		// took.
		Assert.InRange((game.Data.feverEndTime - DateTime.Now).TotalSeconds, Constant.FEVER_TIME - 2, Constant.FEVER_TIME);
		game.Run("wait 3");
		// In 3 s of fever the couples go from 7 to 10, where normal play needs 11 s for one more.
		Assert.Equal(10, Game.Count("ItemPlace"));

		// The fever's time has run out.
		game.Data.feverEndTime = DateTime.Now.AddSeconds(-1);
		Assert.Contains("sound: MAIN_BGM", game.Run("wait 0.1"));
		Assert.False(game.Data.feverFlg);
	}

	[Fact]
	public void Rules_FeverOnceADayAndNotEndingInACutScene()
	{
		var game = Opened();
		// A fever already used today refuses the start and closes the window.
		game.Data.lastFeverTime = DateTime.Now;
		game.Run("click UI TapFeverButton");
		Assert.DoesNotContain("FEVER_BGM", game.Run("click FeverSet TapStartButton"));
		Assert.False(game.Data.feverFlg);
		Assert.Null(GameObject.Find("FeverSet"));

		// A minute before today's midnight counts as yesterday, so the fever starts.
		game.Data.lastFeverTime = DateTime.Today.AddMinutes(-1);
		game.Run("click UI TapFeverButton", "click FeverSet TapStartButton");
		Assert.True(game.Data.feverFlg);
		// With the cut-scene flag set, an expired fever stays on.
		GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>().lvupTimingFlg = true;
		game.Data.feverEndTime = DateTime.Now.AddSeconds(-1);
		game.Run("wait 0.1");
		Assert.True(game.Data.feverFlg);
	}

	// Serves one text on this machine; gives the address of the check file.
	static string Serve(string text)
	{
		// Port 0 lets the system pick a free port, which is read and released for HttpListener to
		// bind.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		var listener = new HttpListener();
		listener.Prefixes.Add($"http://127.0.0.1:{port}/");
		listener.Start();
		Task.Run(() =>
		{
			// Answers one request whatever its path, then closes the listener two seconds later.
			var context = listener.GetContext();
			var body = Encoding.UTF8.GetBytes(text);
			context.Response.OutputStream.Write(body);
			context.Response.Close();
			Thread.Sleep(2000);
			listener.Close();
		});
		return $"http://127.0.0.1:{port}/wallcheck.txt";
	}

	// Frames until the check has answered (at most 3 s).
	static GameObject WallButtonAfterTheCheck(Game game)
	{
		var button = game.UI.btnWall;
		// Up to 30 rounds of a 100 ms sleep and a 0.02 s frame give the background request about 3
		// s to answer and the game a frame to read it.
		for (int i = 0; i < 30 && !button.activeSelf; i++)
		{
			Thread.Sleep(100);
			game.Run("wait 0.02");
		}
		return button;
	}

	[Fact]
	public void WallButtonShowsForThisVersionAndCallsThePlugin()
	{
		// The answer " 1.0\n" counts as this version despite its surrounding space and line break.
		var game = new Game(Serve(" 1.0\n"));
		// The button stays hidden until the check answers.
		Assert.False(game.UI.btnWall.activeSelf);
		Assert.True(WallButtonAfterTheCheck(game).activeSelf);
		game.Run("click TodayFirstWindow(Clone) CloseWindow");
		Assert.Contains("plugin: net.adcrops.listing.AdcropsCustomizeDemoActivity.adcrops", game.Run("click UI TapWallAd"));
	}

	[Fact]
	public void Rules_WallButtonStaysHiddenForAnotherVersionOrNoServer()
	{
		// An answer of "1.1" keeps the button hidden, and so does a Game made without a served
		// address.
		Assert.False(WallButtonAfterTheCheck(new Game(Serve("1.1"))).activeSelf);
		Assert.False(WallButtonAfterTheCheck(new Game()).activeSelf);
	}
}
