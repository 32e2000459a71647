// After a run: the result, continue after a fall, the bonus run; the unlock check and the medal bounds.
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using GameHost;
using Xunit;

public class ResultTests
{
	static MainGame Begin(string save)
	{
		File.WriteAllText(Path.Combine(TestHost.NewSaveDir(), "savedata.txt"), "TUTORIAL_COUNT=3\n" + save);
		MainGame game = TestHost.Start();
		TestHost.Step(2f);
		TestHost.Click("MainUIManager.onSelectStartButton");
		return game;
	}

	// Plays as the map shows: on the block of the next turn, a swipe that way; until the score is reached.
	static void Drive(MainGame game, int score)
	{
		int turn = -1;
		string way = null;
		while (game.getScore() < score && GameData.getInstance().isStartGame)
		{
			Match m = Regex.Match(TestHost.Map(), @"block (\d+), next turn (?:(\w+) at block (\d+))?");
			if (int.Parse(m.Groups[1].Value) == turn) { TestHost.Swipe(way); turn = -1; continue; }
			if (m.Groups[3].Success) { way = m.Groups[2].Value.ToLower(); turn = int.Parse(m.Groups[3].Value); }
			TestHost.Step(HostCommands.FRAME);
		}
	}

	[Fact]
	public void FallShowsResultAndKeepsBestAndTotals()
	{
		MainGame game = Begin("");
		Drive(game, 205);
		TestHost.Step(3f);	// no swipe at the next turn: the train falls
		int score = game.getScore();
		Assert.Contains("popups: CONTINUE", TestHost.Show());
		TestHost.Back();	// no continue: a new best over 200 is shared first, then the result
		Assert.Equal(score.ToString(), TestHost.Label("gameShareUI/scoreLabel"));
		TestHost.Step(0.5f);
		Assert.Contains("popups: SHARE", TestHost.Show());
		TestHost.Back();
		string show = TestHost.Show();
		Assert.Contains("resultPanel/scoreLabel = " + score + "\n", show);
		Assert.Contains("resultPanel/bestLabel = " + score + "\n", show);
		Assert.Contains("resultPanel/medal : ui_result_medal_bronze", show);
		Assert.Contains("resultPanel/bestNew : ui_result_new", show);
		Assert.Contains("resultPanel/tailLabel = " + GameData.getInstance().playData.bonusTotalCount + "\n", show);
		Assert.Contains("missionPanel/missionLabel = Best 100 with Locomotive (100/100)", show);
		TestHost.Step(1.1f);	// the best passed 200: the stage mode opens
		Assert.Equal("Stage Mode", TestHost.Label("unlockPanel/nameLabel"));
		TestHost.Back();

		// a lower run: no new-best mark, the best stays, the totals add up
		TestHost.Click("ResultPopupManager.onSelectMissionClose");
		TestHost.Click("ResultPopupManager.onSelectRetry");
		TestHost.Step(5f);
		int second = game.getScore();
		Assert.True(second < score);
		Assert.Equal(score.ToString(), TestHost.Label("resultPanel/bestLabel"));
		Assert.DoesNotContain("bestNew", TestHost.Show());
		TestHost.Click("ResultPopupManager.onSelectHome");
		Assert.Equal(GameData.MENU_TYPE.MAIN, GameData.getInstance().menuType);

		TestHost.Start();
		TestHost.Step(1f);
		Assert.Equal(score.ToString(), TestHost.Label("mainBestLabel"));
		Assert.Equal(score + second, GameData.getInstance().playData.totalScore);
		Assert.Equal(2, GameData.getInstance().playData.playCount);
		Assert.Equal(score, GameData.getInstance().getTrainData(GameData.TRAIN_ID.locomotive).bestScore);
	}

	[Fact]
	public void ContinueForCoinsRevivesWithTheSlideHintOnce()
	{
		MainGame game = Begin("COIN_COUNT=500\n");
		Drive(game, 100);
		TestHost.Step(3f);
		Assert.Contains("popups: CONTINUE", TestHost.Show());
		int coins = GameData.getInstance().playData.coinCount;
		int score = game.getScore();
		TestHost.Click("ContinueManager.onSelectCoin");
		TestHost.Step(0.5f);
		Assert.Equal(coins - 100, GameData.getInstance().playData.coinCount);

		// the train waits on its block under the hint; another way does nothing, the shown way runs on
		string way = Regex.Match(TestHost.Map(), @"slide hint: slide_(\w+)").Groups[1].Value;
		Assert.NotEqual("", way);
		TestHost.Swipe(way == "up" ? "left" : "up");
		TestHost.Step(1f);
		Assert.Equal(score, game.getScore());
		TestHost.Swipe(way);
		TestHost.Step(0.1f);
		Assert.Equal(score + 1, game.getScore());
		Assert.DoesNotContain("slide hint", TestHost.Map());

		// a second fall: no second continue, the result
		TestHost.Step(5f);
		Assert.Contains("popups: none", TestHost.Show());
		Assert.Equal(game.getScore().ToString(), TestHost.Label("resultPanel/scoreLabel"));
	}

	[Fact]
	public void FullTailCountLeadsIntoTheBonusRunAndItsDoubledCoins()
	{
		MainGame game = Begin("COIN_COUNT=500\nBONUS_TOTAL_COUNT=19\nTOTAL_SCORE=4900\n");
		string saveFile = Path.Combine(System.Environment.GetEnvironmentVariable("GAME_SAVE_DIR"), "savedata.txt");
		Drive(game, 40);
		TestHost.Step(3f);
		Assert.Equal("20/20", TestHost.Label("resultPanel/bonusCountLabel"));
		Assert.Contains("retryButton : ui_result_button_bonus", TestHost.Show());
		TestHost.Click("ResultPopupManager.onSelectRetry");
		TestHost.Step(1f);
		Assert.Equal(GameData.MAP_ID.bonus, GameData.getInstance().selectedMap);
		Assert.Equal(GameData.MAP_ID.grassland, GameData.getInstance().beforeSelectedMap);

		// left and right change lane, coins are collected, 15 seconds; away and back in one row takes its coin once
		int coins = GameData.getInstance().playData.coinCount;
		IList bonusCoins = (IList)TestHost.Field(game, "_bonusCoinList");
		int Coins(int row, int lane)
		{
			int n = 0;
			foreach (object coin in bonusCoins)
				if ((int)TestHost.Field(coin, "posY") == row && (int)TestHost.Field(coin, "posX") == lane) n += (int)TestHost.Field(coin, "count");
			return n;
		}
		for (bool rowChecked = false; !rowChecked; )
		{
			int row = game.getHeroIndex();
			for (int frame = 0; game.getHeroIndex() == row; frame++) { Assert.True(frame < 60); TestHost.Step(HostCommands.FRAME); }
			row = game.getHeroIndex();
			int coinsBefore = GameData.getInstance().playData.coinCount;
			TestHost.Swipe("left");
			Assert.Contains("bonus run, lane 0", TestHost.Map());
			TestHost.Swipe("right");
			Assert.Contains("bonus run, lane 1", TestHost.Map());
			// the step to the next row, if the swipes took that long, takes its coin as usual
			int nextRowCoins = game.getHeroIndex() == row ? 0 : Coins(row + 1, 1);
			rowChecked = Coins(row, 1) > 0;
			if (rowChecked) Assert.Equal(coinsBefore + Coins(row, 0) + nextRowCoins, GameData.getInstance().playData.coinCount);
		}
		TestHost.Step(13f);
		Assert.Null(TestHost.Label("resultPanel/scoreLabel"));
		TestHost.Step(4f);
		int runCoins = GameData.getInstance().playData.coinCount - coins;
		Assert.True(runCoins > 0);
		Assert.Equal(runCoins.ToString(), TestHost.Label("bonusPopup/coinLabel"));
		Assert.Contains("bonusPopup/videoButton : ui_button_video", TestHost.Show());
		Assert.Equal("0/20", TestHost.Label("resultPanel/bonusCountLabel"));
		// the bonus run's best is saved, and its score takes the total past the desert's 5000
		Assert.Contains("BEST_SCORE=" + game.getScore() + "\n", File.ReadAllText(saveFile));
		Assert.Equal("Desert", TestHost.Label("unlockPanel/nameLabel"));
		TestHost.Click("UnlockPopupManager.onSelectClose");

		TestHost.Click("ResultBonusPopupManager.onSelectBonusVideo");
		TestHost.Step(0.1f);
		Assert.Equal((runCoins * 2).ToString(), TestHost.Label("bonusPopup/coinLabel"));
		Assert.Equal(coins + runCoins * 2, GameData.getInstance().playData.coinCount);
		Assert.DoesNotContain("videoButton", TestHost.Show());
		TestHost.Back();	// home: the map before comes back
		Assert.Equal(GameData.MENU_TYPE.MAIN, GameData.getInstance().menuType);
		Assert.Equal(GameData.MAP_ID.grassland, GameData.getInstance().selectedMap);
		Assert.Contains("BONUS_TOTAL_COUNT=0", File.ReadAllText(saveFile));
	}

	[Fact]
	public void UnlocksShowOneAtATimeAndOnlyOnce()
	{
		// 10 exp short of level 3 (its tail opens), 10 points short of the desert's total
		MainGame game = Begin("TRAIN_DATA=locomotive:1:290:0:0:0\nTOTAL_SCORE=4990\n");
		Drive(game, 10);
		for (int i = 0; i < 50 && !TestHost.Show().Contains("UNLOCK_POPUP"); i++) TestHost.Step(0.1f);
		Assert.NotNull(TestHost.Label("resultPanel/scoreLabel"));
		Assert.Equal("Locomotive Special Car", TestHost.Label("unlockPanel/nameLabel"));
		TestHost.Back();	// still opening: stays
		Assert.Contains("popups: UNLOCK_POPUP", TestHost.Show());
		TestHost.Step(1.1f);
		TestHost.Back();
		Assert.Equal("Desert", TestHost.Label("unlockPanel/nameLabel"));
		TestHost.Step(1.1f);
		TestHost.Click("UnlockPopupManager.onSelectClose");
		Assert.Contains("popups: none", TestHost.Show());
		Assert.True(GameData.getInstance().getTailData(GameData.TAIL_ID.locomotive3).isActive);

		// the next run passes no goal again
		TestHost.Click("ResultPopupManager.onSelectMissionClose");
		TestHost.Click("ResultPopupManager.onSelectRetry");
		TestHost.Step(6f);
		Assert.NotNull(TestHost.Label("resultPanel/scoreLabel"));
		Assert.Contains("popups: none", TestHost.Show());
	}

	[Theory]
	[InlineData(99, GameData.MEDAL_TYPE.none)]
	[InlineData(100, GameData.MEDAL_TYPE.bronze)]
	[InlineData(299, GameData.MEDAL_TYPE.bronze)]
	[InlineData(300, GameData.MEDAL_TYPE.silver)]
	[InlineData(499, GameData.MEDAL_TYPE.silver)]
	[InlineData(500, GameData.MEDAL_TYPE.gold)]
	public void MedalBounds(int score, GameData.MEDAL_TYPE medal)
	{
		Assert.Equal(medal, GameData.getInstance().getMedalType(score));
	}
}
