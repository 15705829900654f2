/*
 * Covers starting and restarting the game through the Game harness: ads, music, the first stage
 * with its seven couples, the once-a-day notice and the save under the key Koipuu. Restart runs
 * the start again on the same folder and returns what it printed, so data saved through
 * FileController or PlayerPrefs carries over. Later tests step time to watch couples appear, check
 * the sound limit and quit.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Start, couples, daily notice, save, sound, quit.
public class StartTests
{
	[Fact]
	public void StartShowsTheFreshGame()
	{
		var game = new Game();
		Assert.Contains("ad: banner", game.Output);
		Assert.Contains("ad: icon", game.Output);
		Assert.Contains("sound: MAIN_BGM", game.Output);
		// The interstitial waits for the second start, as the next test checks.
		Assert.DoesNotContain("interstitial shown", game.Output);
		Assert.Equal("BackGround/0/bg", Game.Sprite("ground"));
		Assert.Equal(7, Game.Count("ItemPlace"));
		Assert.Equal("LV1", Game.Get<UnityEngine.UI.Text>("lvText").text);
		Assert.Equal("0/80", Game.Get<UnityEngine.UI.Text>("expText").text);
		Assert.NotNull(GameObject.Find("TodayFirstWindow(Clone)"));
		// The save is written at start, so its key is already in the preferences file.
		Assert.Contains("Koipuu", File.ReadAllText(Path.Combine(game.Folder, "PlayerPrefs.txt")));
		Assert.Equal(1, game.Data.startCount);
	}

	[Fact]
	public void Start_InterstitialEverySecondStartAndNoticeOnceADay()
	{
		var game = new Game();
		// Restart returns only what the second start printed.
		var second = game.Restart();
		Assert.Equal(2, game.Data.startCount);
		Assert.Contains("ad: interstitial shown", second);
		Assert.Null(GameObject.Find("TodayFirstWindow(Clone)"));

		// The last play was yesterday, and a fever was running.
		game.Data.saveData.lastPlayTime = DateTime.Today.AddMinutes(-1);
		game.Data.saveData.feverFlg = true;
		game.Data.saveData.feverEndTime = DateTime.Now.AddMinutes(1);
		FileController.Save("Koipuu", game.Data.saveData);
		var third = game.Restart();
		// The third start shows no interstitial, as only every second start does.
		Assert.DoesNotContain("interstitial shown", third);
		Assert.NotNull(GameObject.Find("TodayFirstWindow(Clone)"));
		Assert.Contains("sound: FEVER_BGM", third);
		Assert.DoesNotContain("sound: MAIN_BGM", third);
	}

	[Fact]
	public void CouplesWanderAndPopFromTheStageTable()
	{
		var game = new Game();
		game.Run("wait 11");
		// Eleven seconds bring one more couple, 7 to 8, and the item count follows.
		Assert.Equal(8, Game.Count("ItemPlace"));
		Assert.Equal(8, game.Data.itemCount);
		var couple = GameObject.Find("item").GetComponent<ItemCharaManager>();
		Assert.Contains(couple.status, new[] { ItemCharaManager.STATUS.WALK, ItemCharaManager.STATUS.TAIKI });
		game.Run("wait 40");
		// Forty more seconds bring two more.
		Assert.Equal(10, Game.Count("ItemPlace"));
		Assert.All(Game.Couples(), no => Assert.Contains(no, GameData.ITEM_TABLE[0].Concat(new[] { 10, 11, 12 })));
	}

	[Fact]
	public void Couples_NonePopDuringACutScene()
	{
		var game = new Game();
		// The flag is set by hand to act as a running cut scene, and 21 s then pass with no new
		// couple.
		GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>().lvupTimingFlg = true;
		game.Run("wait 21");
		Assert.Equal(7, Game.Count("ItemPlace"));
	}

	[Fact]
	public void DailyNoticeBlocksTapsUntilClosed()
	{
		var game = new Game();
		Assert.Contains("refused", game.Run("click UI TapZukanButton"));
		Assert.Contains("refused", game.Run("click item TapItem"));
		Assert.Null(GameObject.Find("ZukanSet"));
		game.Run("click TodayFirstWindow(Clone) CloseWindow");
		Assert.Null(GameObject.Find("TodayFirstWindow(Clone)"));
		Assert.DoesNotContain("refused", game.Run("click UI TapZukanButton"));
		Assert.NotNull(GameObject.Find("ZukanSet"));
	}

	[Fact]
	public void ProgressSurvivesARestart()
	{
		var game = new Game();
		game.TapCouple();
		game.Run("drag");
		var unlocked = game.Data.itemUnlockFlgs.ToArray();
		int exp = game.Data.exp;
		game.Restart();
		Assert.True(exp > 0);
		Assert.Equal(exp, game.Data.exp);
		Assert.Equal(1, game.Data.stageUpCount);
		Assert.Equal(unlocked, game.Data.itemUnlockFlgs);
		Assert.Equal(6, Game.Count("ItemPlace"));
		Assert.Equal(exp + "/80", Game.Get<UnityEngine.UI.Text>("expText").text);
	}

	[Fact]
	public void SoundPlaysAtMostSixteenEffectsAtOnce()
	{
		var game = new Game();
		int start = game.Output.Length;
		for (int i = 0; i < 17; i++)
			SoundManager.Instance.PlaySE(SoundManager.ENUM_SE.GET1);
		SoundManager.Instance.PlayVoice(SoundManager.ENUM_VOICE.ehe);
		SoundManager.Instance.PlayBGM(SoundManager.ENUM_BGM.MAIN_BGM);
		SoundManager.Instance.PlayBGM(SoundManager.ENUM_BGM.ENDING_BGM);
		var lines = game.Output.Substring(start).Split('\n').Select(l => l.Trim()).ToList();
		// Seventeen requests give sixteen lines: the one made while sixteen effects still play is
		// dropped.
		Assert.Equal(16, lines.Count(l => l == "sound: GET1"));
		Assert.Contains("sound: ehe", lines);
		// The main music already plays from the start, so asking again prints nothing, while the
		// ending music replaces it.
		Assert.DoesNotContain("sound: MAIN_BGM", lines);
		Assert.Contains("sound: ENDING_BGM", lines);
		// After 1.1 s the effects have finished and a new one plays again.
		game.Run("wait 1.1");
		SoundManager.Instance.PlaySE(SoundManager.ENUM_SE.GET1);
		Assert.EndsWith("sound: GET1", game.Output.Trim());
	}

	[Fact]
	public void QuitFinishesTheAdUnits()
	{
		var game = new Game();
		// Quitting finishes all three ad units.
		var printed = game.Run("quit");
		Assert.Contains("ad: banner finished", printed);
		Assert.Contains("ad: icon finished", printed);
		Assert.Contains("ad: interstitial finished", printed);
	}
}
