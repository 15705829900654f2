/*
 * Checks the ending cut scene of each round. Each test builds a Game at the ending with
 * AtTheEnding, steps frames with Run commands, then reads scene objects by name, the save data and
 * the printed output. A blocked click prints "refused", and music and error lines land in the same
 * output. Rounds 0 and 1 end on the continue prompt and move on to the next round; round 2 ends on
 * the end prompt and stays.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The ending of each round, continue and end.
public class EndingTests
{
	// A game at lv 9 one heart from full exp, after that heart.
	static Game AtTheEnding(int round)
	{
		var game = new Game();
		game.Data.lv = 9;
		game.Data.exp = 225;
		game.Data.round = round;
		game.UI.InitUI();
		game.TapCouple();
		// The drag collects the heart TapCouple left, which fills the bar and starts the ending.
		game.Run("drag");
		return game;
	}

	static void WaitFor(Game game, string prompt)
	{
		// Steps one second at a time for up to 90 s, because the prompt appears late in the cut
		// scene; fails the test if it never comes.
		for (int i = 0; i < 90 && GameObject.Find(prompt) == null; i++)
			game.Run("wait 1");
		Assert.NotNull(GameObject.Find(prompt));
	}

	static bool SmallHeartUnderTheEnding() =>
		GameObject.Find("EndingSet").transform.Cast<Transform>().Any(t => t.GetComponent<HartManager>() != null);

	[Fact]
	public void EndingOfRoundZeroContinuesToTheNextRound()
	{
		var game = AtTheEnding(0);
		Assert.NotNull(GameObject.Find("EndingSet"));
		// Taps on couples are refused while the ending runs.
		Assert.Contains("refused", game.Run("click item TapItem"));
		game.Run("wait 20");
		Assert.StartsWith("Chara/10/", Game.Sprite("chara_img"));
		WaitFor(game, "endingContinueMsg");
		Assert.Null(GameObject.Find("endingEndMsg"));

		var printed = game.Run("click EndingSet TapEndingContinue", "wait 2");
		// Two seconds after continue the seven couples are already back, though EndingSet only
		// goes after another 1.1 s.
		Assert.Equal(7, Game.Count("ItemPlace"));
		printed += game.Run("wait 1.1");
		Assert.Null(GameObject.Find("EndingSet"));
		Assert.Equal((1, 0, 0, 0), (game.Data.round, game.Data.lv, game.Data.exp, game.Data.stage));
		Assert.True(game.Data.endingUnlockFlgs[0] && game.Data.buukoUnlockFlgs[10] && game.Data.buumiUnlockFlg[1]);
		Assert.StartsWith("Chara/0/", Game.Sprite("chara_img"));
		Assert.Equal("BackGround/0/bg", Game.Sprite("ground"));
		Assert.Equal("LV1", Game.Get<UnityEngine.UI.Text>("lvText").text);
		Assert.Contains("sound: MAIN_BGM", printed);
		// The save file already holds the new round.
		Assert.Equal(1, FileController.Load<SaveData>("Koipuu").round);
		Assert.DoesNotContain("refused", game.Run("click item TapItem"));
		Assert.DoesNotContain("error", game.Output);
	}

	[Fact]
	public void Rules_EachRoundHasItsRoute()
	{
		// Round 1: the small heart comes, then the continue prompt leads to round 2.
		var game = AtTheEnding(1);
		WaitFor(game, "endingContinueMsg");
		Assert.True(SmallHeartUnderTheEnding());
		game.Run("click EndingSet TapEndingContinue", "wait 3.1");
		Assert.Equal((2, 0, 0), (game.Data.round, game.Data.lv, game.Data.exp));
		Assert.True(game.Data.endingUnlockFlgs[1]);

		// Round 2: the end prompt; ending resets the level but keeps the round and gives no look.
		game = AtTheEnding(2);
		WaitFor(game, "endingEndMsg");
		Assert.Null(GameObject.Find("endingContinueMsg"));
		Assert.True(SmallHeartUnderTheEnding());
		game.Run("click EndingSet TapEndingEnd", "wait 3.1");
		Assert.Null(GameObject.Find("EndingSet"));
		Assert.Equal((2, 0, 0, 0), (game.Data.round, game.Data.lv, game.Data.exp, game.Data.stage));
		Assert.True(game.Data.endingUnlockFlgs[2]);
		Assert.False(game.Data.buukoUnlockFlgs[10] || game.Data.buumiUnlockFlg[1]);
		Assert.StartsWith("Chara/0/", Game.Sprite("chara_img"));
		Assert.DoesNotContain("error", game.Output);
	}
}
