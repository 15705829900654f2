/*
 * Plays the main loop through the Game harness. Tests set save data by hand where they need a
 * state, tap couples or the heroine, collect hearts with "drag" and step time with "wait", then
 * check scene objects, save data and output. A tapped couple is attacked by the heroine, splits,
 * is unlocked and leaves a heart. Collected hearts add exp, count toward a stage change and can
 * start the level-up cut scene. Rules_ tests chain several cases in one game, so each step relies
 * on the state the one before left.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Tap a couple, collect hearts, level up, stage change, tap the heroine.
public class PlayTests
{
	[Fact]
	public void TappedCoupleSplitsUnlocksAndLeavesAHeart()
	{
		var game = new Game();
		// The daily notice shown at start refuses taps until it is closed.
		game.Run("click TodayFirstWindow(Clone) CloseWindow");
		var couple = GameObject.Find("item").GetComponent<ItemCharaManager>();
		// The couple's number is the second part of its sprite name, so a sprite named "a/3/b"
		// gives 3; it is the index later found unlocked.
		int no = int.Parse(couple.itemSprite.sprite.name.Split('/')[1]);
		game.Run("click item TapItem", "wait 0.2");
		// Within 0.2 s the heroine stands on the couple and the hit has split it into its halves.
		Assert.True(Vector3.Distance(couple.transform.localPosition, game.Chara.transform.localPosition) < 0.01f);
		Assert.True(couple.dmgItemLeftObj.activeSelf && couple.dmgItemRightObj.activeSelf);
		Assert.False(couple.itemImageObj.activeSelf);
		game.Run("wait 2.5");
		Assert.True(couple == null);
		Assert.True(game.Data.itemUnlockFlgs[no]);
		Assert.Equal(1, Game.Count("HartPlace"));
		// Seven couples at start, less the tapped one, leaves six.
		Assert.Equal(6, Game.Count("ItemPlace"));
		Assert.Equal(6, game.Data.itemCount);
	}

	[Fact]
	public void DragCollectsEveryHeart()
	{
		var game = new Game();
		game.TapCouple();
		// A second couple named item is tapped, so two hearts lie waiting.
		game.Run("click item TapItem", "wait 3");
		var hearts = GameObject.Find("HartPlace").transform.Cast<Transform>().Select(t => t.GetComponent<HartManager>()).ToList();
		Assert.Equal(2, hearts.Count);
		// Each heart is worth round 0's rare or normal exp, depending on its rareFlg.
		int exp = hearts.Sum(h => h.rareFlg ? ExperienceTable.items_rare_exp[0] : ExperienceTable.items_exp[0]);
		game.Run("drag");
		Assert.Equal(0, Game.Count("HartPlace"));
		Assert.Equal(exp, game.Data.exp);
		Assert.Equal(2, game.Data.stageUpCount);
		// 80 is level 1's full exp, as the fresh game shows "0/80".
		Assert.Equal(exp + "/80", Game.Get<Text>("expText").text);
		Assert.Equal(exp, Game.Get<Slider>("expSlider").value);
		Assert.Equal(exp, FileController.Load<SaveData>("Koipuu").exp);
	}

	[Fact]
	public void LevelUpCutSceneGivesTheNextLevel()
	{
		var game = new Game();
		// 75 exp is close enough to 80 that the next heart fills the bar and starts the level-up.
		game.Data.exp = 75;
		game.TapCouple();
		game.Run("drag");
		Assert.NotNull(GameObject.Find("LVUPSet"));
		Assert.Contains("refused", game.Run("click UI TapZukanButton"));
		var printed = game.Run("wait 17");
		Assert.Null(GameObject.Find("LVUPSet"));
		Assert.Equal(1, game.Data.lv);
		Assert.Equal(0, game.Data.exp);
		Assert.True(game.Data.buukoUnlockFlgs[1]);
		Assert.Equal("LV2", Game.Get<Text>("lvText").text);
		Assert.Equal("0/100", Game.Get<Text>("expText").text);
		Assert.StartsWith("Chara/1/", Game.Sprite("chara_img"));
		// Only output after the fanfare is searched, so the main music must come back after it and
		// not count from the start.
		Assert.Contains("sound: MAIN_BGM", printed.Substring(printed.IndexOf("sound: FANFARE")));
		// One more short step lets the heroine and every couple leave their level-up status.
		game.Run("wait 0.1");
		Assert.NotEqual(CharaManager.STATUS.LVUP, game.Chara.status);
		Assert.All(GameObject.Find("ItemPlace").transform.Cast<Transform>(),
			t => Assert.NotEqual(ItemCharaManager.STATUS.LVUP, t.GetComponent<ItemCharaManager>().status));
		Assert.DoesNotContain("refused", game.Run("click UI TapZukanButton"));
	}

	[Fact]
	public void StageChangesOnTheFourthHeartAfterALevelUp()
	{
		var game = new Game();
		game.Data.lv = 1;
		// With three counted, the heart collected here is the fourth: stage becomes 1 and the
		// count resets, and 5.5 s later the background and seven new couples follow.
		game.Data.stageUpCount = 3;
		game.TapCouple();
		game.Run("drag");
		Assert.Equal(1, game.Data.stage);
		Assert.Equal(0, game.Data.stageUpCount);
		game.Run("wait 5.5");
		Assert.Equal("BackGround/1/bg", Game.Sprite("ground"));
		Assert.Equal(7, Game.Count("ItemPlace"));
		// New couples come from stage 1's table or are numbers 10 to 12.
		Assert.All(Game.Couples(), no => Assert.Contains(no, GameData.ITEM_TABLE[1].Concat(new[] { 10, 11, 12 })));
		Assert.Contains("sound: MAIN_BGM", game.Run("wait 1"));
		Assert.Null(GameObject.Find("stageChange(Clone)"));
	}

	[Fact]
	public void TappedHeroineSpeaksForASecond()
	{
		var game = new Game();
		game.Run("click TodayFirstWindow(Clone) CloseWindow");
		var printed = game.Run("click chara TapBuuko");
		Assert.Equal(CharaManager.STATUS.TAP, game.Chara.status);
		Assert.True(game.Chara.fukidashi.enabled);
		Assert.StartsWith("Chara/fukidashi", game.Chara.fukidashi.sprite.name);
		// The voice is one of the first eight in ENUM_VOICE.
		Assert.Contains(Enum.GetNames(typeof(SoundManager.ENUM_VOICE)).Take(8), v => printed.Contains("sound: " + v));
		game.Run("wait 1.1");
		Assert.False(game.Chara.fukidashi.enabled);
		Assert.NotEqual(CharaManager.STATUS.TAP, game.Chara.status);
	}

	[Fact]
	public void Rules_HeartsAndTaps()
	{
		// A rare couple gives a gold heart worth the rare exp of the round.
		var game = new Game();
		game.Data.round = 1;
		// Making the first couple number 10 gives a rare couple.
		GameObject.Find("item").GetComponent<ItemCharaManager>().InitItem(10);
		game.TapCouple();
		Assert.Equal("Hart/gold", GameObject.Find("HartPlace").transform.Cast<Transform>().Single().GetComponent<HartManager>().hartImage.sprite.name);
		game.Run("drag");
		Assert.Equal(ExperienceTable.items_rare_exp[1], game.Data.exp);

		// While the heroine attacks, taps on her and on other couples are ignored.
		var other = GameObject.Find("ItemPlace").transform.Cast<Transform>().Last().GetComponent<ItemCharaManager>();
		game.Run("click item TapItem");
		Assert.Equal(CharaManager.STATUS.ATTACK, game.Chara.status);
		game.Run("click chara TapBuuko");
		other.TapItem();
		Assert.False(game.Chara.fukidashi.enabled);
		// The other couple never reaches STOP, showing the attack blocked its tap.
		Assert.NotEqual(ItemCharaManager.STATUS.STOP, other.status);

		// No stage change while the stage has caught up with the level.
		game.Run("wait 3");
		// With level and stage both 0, the fourth heart only raises the count to 4.
		game.Data.stageUpCount = 3;
		game.Run("drag");
		Assert.Equal(4, game.Data.stageUpCount);
		Assert.Equal(0, game.Data.stage);
		Assert.Null(GameObject.Find("stageChange(Clone)"));
	}

	[Fact]
	public void Rules_LevelUp()
	{
		// A running fever gets 15 s more, and a second level-up never starts while one runs.
		var game = new Game();
		var end = DateTime.Now.AddMinutes(1);
		game.Data.feverFlg = true;
		game.Data.feverEndTime = end;
		game.Data.exp = 75;
		game.TapCouple();
		game.Run("drag");
		// The level-up adds 15 s to the running fever's end.
		Assert.Equal(end.AddSeconds(15), game.Data.feverEndTime);
		// A second AddExp while LVUPSet is up must not add another LVUPSet under FrontCanvas.
		game.UI.AddExp(false);
		Assert.Single(GameObject.Find("FrontCanvas").transform.Cast<Transform>(), t => t.name == "LVUPSet");
		game.Run("wait 18");
		Assert.Equal(1, game.Data.lv);
		Assert.Contains("sound: FEVER_BGM", game.Output);
	}
}
