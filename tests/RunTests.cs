// A normal run, with dash, the first-run tutorial and the turn tutorial popup: rails, corners, score, speed, coins, traps, tail cars, dash.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using GameHost;
using UnityEngine;
using Xunit;

public class RunTests
{
	static int Hero() { return GameScene.mainGame.getHeroIndex(); }
	static GameData.BLOCK_WAY Way(int block) { return GameScene.mainGame.getBlockWayList()[block + 1]; }
	static bool IsCorner(int block) { return block > 0 && Way(block) != Way(block - 1); }
	static int Score() { return int.Parse(TestHost.Label("mainScoreLabel")); }

	// A run from a save holding these lines (a first start when empty).
	static void StartRun(string save = "")
	{
		File.WriteAllText(Path.Combine(TestHost.NewSaveDir(), "savedata.txt"), save.Replace(";", "\n"));
		TestHost.Start();
		TestHost.Step(1f);
		TestHost.Click("MainUIManager.onSelectStartButton");
	}

	static int _holds;

	// Frames until the train reaches another rail, swiping the way on each corner it stands on (again if held there 1 s).
	static void Next()
	{
		int from = Hero(), frames = 0;
		while (Hero() == from && !(bool)TestHost.Field(GameScene.mainGame, "_isRunDropAction"))
		{
			if (IsCorner(from) && frames++ % 60 == 0)
			{
				if (frames > 1) _holds++;
				TestHost.Swipe(Way(from).ToString());
			}
			else TestHost.Step(HostCommands.FRAME);
		}
	}

	[Fact]
	public void FirstRunHoldsAtCornersThenPlaysOnCountsCoinsAndFalls()
	{
		StartRun();
		TestHost.Step(0.5f);
		// a best under 300: the dash is locked
		Assert.True(GameScene.mainGame.dashButtonLock.activeSelf);
		Assert.False(GameScene.mainGame.dashButton.activeSelf);
		Match m = Regex.Match(TestHost.Map(), @"train at \(0,\d\), block \d, next turn (\w+) at block (\d+)");
		Assert.True(m.Success);
		Assert.Contains("T", TestHost.Map().Split('\n')[14]);
		string way = m.Groups[1].Value;
		int corner = int.Parse(m.Groups[2].Value);

		// the tutorial holds the train on the first corner until the matching swipe
		TestHost.Step(6f);
		Assert.Equal(corner, Hero());
		TestHost.Swipe(way == "LEFT" ? "RIGHT" : "LEFT");
		TestHost.Step(1f);
		Assert.Equal(corner, Hero());
		TestHost.Swipe(way);
		Assert.Equal(corner + 1, Hero());

		// the next two corners hold too (a swipe before the hold is not taken); after the third the run goes on with swipes
		int score = Score();
		_holds = 0;
		while (Score() < 60) Next();
		Assert.Equal(2, _holds);
		Assert.False((bool)TestHost.Field(GameScene.mainGame, "_isShowTutorial"));
		Assert.True(Score() > score);
		int coins = 0;
		foreach (object coin in (IList)TestHost.Field(GameScene.mainGame, "_coinList"))
			if ((int)TestHost.Field(coin, "index") <= Hero()) coins += (int)TestHost.Field(coin, "count");
		Assert.True(coins > 0);
		Assert.Equal(coins.ToString(), TestHost.Label("gameTopUI/coinLabel"));

		// no swipe at the next corner: the train falls and the run ends
		score = Score();
		TestHost.Step(5f);
		Assert.True(((GameObject)TestHost.Field(GameScene.mainGame, "_heroObj")).transform.localScale.x < GameData.RATIO_X / 2);
		Assert.False(GameData.getInstance().isStartGame);
		Assert.Equal(score.ToString(), TestHost.Label("resultPanel/scoreLabel"));
	}

	[Fact]
	public void SegmentsBecomeRailsThatTurnOnlyWhereTheWayChanges()
	{
		var rails = CombineBlockManager.getInstance().getCombineBlockList(GameData.BLOCK_TYPE.U4L5, 2, 3, 2);
		Assert.Equal(11, rails.Count);
		Assert.Equal(6, rails.FindAll(r => r.blockWay == GameData.BLOCK_WAY.UP).Count);
		Assert.Equal(GameData.BLOCK_WAY.LEFT, rails[6].blockWay);
		Assert.Equal(9, rails[6].posY);
		Assert.Equal(-2, rails[10].posX);

		StartRun("TUTORIAL_COUNT=1");
		TestHost.Step(0.5f);
		IList blocks = (IList)TestHost.Field(GameScene.mainGame, "_blockList");
		Assert.True(blocks.Count > 20);
		for (int i = 1; i + 1 < blocks.Count; i++)
		{
			int x = (int)TestHost.Field(blocks[i], "posX"), y = (int)TestHost.Field(blocks[i], "posY");
			GameData.BLOCK_WAY w = Way(i);
			Assert.Equal(x + (w == GameData.BLOCK_WAY.RIGHT ? 1 : w == GameData.BLOCK_WAY.LEFT ? -1 : 0), (int)TestHost.Field(blocks[i + 1], "posX"));
			Assert.Equal(y + (w == GameData.BLOCK_WAY.UP ? 1 : 0), (int)TestHost.Field(blocks[i + 1], "posY"));
			Assert.Equal(IsCorner(i), TestHost.Field(blocks[i], "cornerType") != null);
		}
	}

	// A power dash from a best of 500 runs the train to 400 by itself; onScore sees each new score.
	static void PowerDash(Action<int> onScore)
	{
		StartRun("TUTORIAL_COUNT=1;BEST_SCORE=500;DASH_TICKET=2");
		TestHost.Step(0.5f);
		TestHost.Click("MainGame.onPowerDashButton");
		int last = -1;
		for (int i = 0; i < 60 * 20 && GameData.getInstance().isStartGame; i++)
		{
			TestHost.Step(HostCommands.FRAME);
			if (Score() != last) onScore(last = Score());
		}
		Assert.Equal(400, Score());
	}

	[Fact]
	public void NextTypesFollowTheBlockLevelAndWidenU1AfterASideChange()
	{
		CombineBlockManager blockManager = CombineBlockManager.getInstance();
		blockManager.setPossibleBlockList(GameData.BLOCK_LEVEL.LEVEL1);
		GameData.BLOCK_TYPE last = GameData.BLOCK_TYPE.U4L4;
		int sideChanges = 0;
		for (int i = 0; i < 300; i++)
		{
			GameData.BLOCK_TYPE next = blockManager.getPossibleBlockList(GameData.BLOCK_WAY.LEFT, last);
			Assert.Matches("^U[3-6][LR][3-6]$", next.ToString());
			Assert.NotEqual(last, next);
			if (next.ToString().Contains("R")) sideChanges++;
			last = next;
		}
		Assert.True(sideChanges > 170);

		// in a run: level 1 types, then level 2 from 100, U1 from 300, never right after a change of side
		IList types = null;
		int seen = 0;
		bool level2 = false, u1 = false;
		PowerDash(score =>
		{
			types = types ?? (IList)TestHost.Field(GameScene.mainGame, "_blockTypeList");
			for (; seen < types.Count; seen++)
			{
				string t = types[seen].ToString();
				if (score < 100) Assert.Matches("^U[3-6][LR][3-6]$", t);
				if (score < 300) Assert.DoesNotMatch("U1", t);
				level2 |= score >= 100 && Regex.IsMatch(t, "2");
				u1 |= t.StartsWith("U1");
				if (seen > 0 && types[seen - 1].ToString()[2] != t[2]) Assert.DoesNotMatch("^U1", t);
			}
		});
		Assert.True(level2 && u1);
	}

	[Fact]
	public void SpeedStepsByTheTable()
	{
		var expected = new System.Collections.Generic.Dictionary<int, float>
			{ {10, .35f}, {11, .344f}, {80, .308f}, {81, .303f}, {200, .248f}, {201, .244f}, {300, .208f}, {301, .206f}, {400, .188f} };
		int checkedCount = 0;
		PowerDash(score =>
		{
			if (!expected.ContainsKey(score)) return;
			Assert.Equal(expected[score], float.Parse(TestHost.Label("speedLabel"), CultureInfo.InvariantCulture), 4);
			checkedCount++;
		});
		Assert.Equal(expected.Count, checkedCount);
	}

	[Fact]
	public void EnteringATrapDropsTheTrainOnTheNextStep()
	{
		StartRun("TUTORIAL_COUNT=1");
		MainGame game = GameScene.mainGame;
		IList traps = (IList)TestHost.Field(game, "_trapBlockList");
		for (int n = 0; n < 200; n++)
		{
			Next();
			HeroManager hero = ((GameObject)TestHost.Field(game, "_heroObj")).GetComponent<HeroManager>();
			foreach (object trap in traps)
				foreach (GameData.HERO_WAY w in new[] { GameData.HERO_WAY.UP, GameData.HERO_WAY.LEFT, GameData.HERO_WAY.RIGHT })
				{
					int x = hero.heroPosX + (w == GameData.HERO_WAY.LEFT ? -1 : w == GameData.HERO_WAY.RIGHT ? 1 : 0);
					int y = hero.heroPosY + (w == GameData.HERO_WAY.UP ? 1 : 0);
					if ((int)TestHost.Field(trap, "posX") != x || (int)TestHost.Field(trap, "posY") - 1 != y) continue;
					// off the rails into the trap end: swipe that way, or run on straight
					int at = Hero();
					if (w != (GameData.HERO_WAY)TestHost.Field(game, "_heroWay")) TestHost.Swipe(w.ToString());
					while (Hero() == at) TestHost.Step(HostCommands.FRAME);
					Assert.False((bool)TestHost.Field(game, "_isRunDropAction"));
					Assert.Equal(y, hero.heroPosY);
					Assert.Equal(x, hero.heroPosX);
					TestHost.Step((float)TestHost.Field(game, "_moveTime") + 0.05f);
					Assert.True((bool)TestHost.Field(game, "_isRunDropAction"));
					return;
				}
		}
		Assert.Fail("no trap met");
	}

	[Fact]
	public void ATrapMarksItsSideSoTheNextSegmentRisesClearOfItsEnd()
	{
		// the trap's link sprite names its way: an up-left or left-up trap marks the left side, up-right or right-up the right
		var seenTraps = new System.Collections.Generic.HashSet<object>();
		int typeCount = 0, upLeft = 0;
		PowerDash(score =>
		{
			MainGame game = GameScene.mainGame;
			int count = ((IList)TestHost.Field(game, "_blockTypeList")).Count;
			bool oneSegment = count == typeCount + 1;
			typeCount = count;
			foreach (object trap in (IList)TestHost.Field(game, "_trapBlockList"))
			{
				if (!seenTraps.Add(trap) || !oneSegment) continue;
				int x = (int)TestHost.Field(trap, "posX"), y = (int)TestHost.Field(trap, "posY");
				GameData.BLOCK_WAY w = (GameData.BLOCK_WAY)TestHost.Field(trap, "blockWay");
				x -= w == GameData.BLOCK_WAY.RIGHT ? 1 : w == GameData.BLOCK_WAY.LEFT ? -1 : 0;
				y -= w == GameData.BLOCK_WAY.UP ? 1 : 0;
				foreach (object rail in (IList)TestHost.Field(game, "_blockList"))
				{
					if ((int)TestHost.Field(rail, "posX") != x || (int)TestHost.Field(rail, "posY") != y) continue;
					string link = (string)TestHost.Field(((GameObject)TestHost.Field(rail, "obj")).GetComponent<tk2dSprite>(), "_spriteName");
					if (link.EndsWith("_ul")) upLeft++;
					if (link.EndsWith("_ul") || link.EndsWith("_lu")) Assert.True((bool)TestHost.Field(TestHost.Field(game, "_trapInfo"), "isUpLeftOn"));
					if (link.EndsWith("_ur") || link.EndsWith("_ru")) Assert.True((bool)TestHost.Field(TestHost.Field(game, "_trapInfo"), "isUpRightOn"));
				}
			}
		});
		Assert.True(upLeft > 0);
	}

	[Fact]
	public void ATailCarIsAttachedAndFollowsTheTrain()
	{
		StartRun("TUTORIAL_COUNT=1");
		MainGame game = GameScene.mainGame;
		IList cars = (IList)TestHost.Field(game, "_zombieList");
		while (cars.Count == 0 || !((GameObject)TestHost.Field(cars[0], "obj")).GetComponent<ZombieManager>().isGetTail) Next();
		GameObject car = (GameObject)TestHost.Field(cars[0], "obj");
		Assert.Equal(Hero() - 1, (int)TestHost.Field(cars[0], "index"));
		Assert.Equal("1/20", TestHost.Label("infectionLabel"));
		Assert.Contains("o", string.Concat(TestHost.Map().Split('\n')[1..16]));

		IList blocks = (IList)TestHost.Field(game, "_blockList");
		for (int checks = 0; checks < 8; )
		{
			Next();
			if (IsCorner(Hero())) continue;
			TestHost.Step(0.25f);
			Vector3 rail = ((GameObject)TestHost.Field(blocks[Hero() - 1], "obj")).transform.localPosition;
			Assert.Equal(rail.x, car.transform.localPosition.x, 3);
			Assert.Equal(rail.y, car.transform.localPosition.y, 3);
			checks++;
		}
	}

	[Fact]
	public void DashUsesTicketsOrOpensTheTicketShop()
	{
		StartRun("TUTORIAL_COUNT=1;BEST_SCORE=600;DASH_TICKET=1");
		TestHost.Step(0.2f);
		MainGame game = GameScene.mainGame;
		Assert.True(game.dashButtonTicketPanel.activeSelf && game.powerDashButtonBuy.activeSelf);
		// power dash takes two tickets: with one the shop opens and the run waits
		TestHost.Click("MainGame.onPowerDashButton");
		Assert.Contains("SHOP", TestHost.Show());
		Assert.True(GameData.getInstance().isPause);
		TestHost.Back();
		Assert.False(GameData.getInstance().isPause);
		Assert.Equal(1, GameData.getInstance().playData.dashTicket);

		TestHost.Click("MainGame.onDashButton");
		Assert.Equal("0", game.dashTicketLabel.text);	// the dash panel that holds it hides during the dash
		Assert.Contains("DASH_TICKET=0", File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("GAME_SAVE_DIR"), "savedata.txt")));
		TestHost.Step(8f);
		// the dash ends at 200 and the train waits for the slide
		Assert.Equal(200, Score());
		Assert.False(GameData.getInstance().isStartGame);
		TestHost.Swipe(Regex.Match(TestHost.Map(), @"slide hint: slide_(\w+)").Groups[1].Value);
		Assert.True(GameData.getInstance().isStartGame);
		Assert.Equal(201, Score());
	}

	[Fact]
	public void ThreeLowRunsBringTheTurnTutorialPopupBackAtTheNextStart()
	{
		// the count of low runs is not saved: the runs are played in one session
		StartRun("TUTORIAL_COUNT=1");
		for (int run = 0; run < 3; run++)
		{
			Assert.Contains("popups: none", TestHost.Show());
			TestHost.Step(8f);	// no swipe: the train falls at the first corner, under 50
			Assert.True(Score() <= 50 && !GameData.getInstance().isStartGame);
			TestHost.Click("ResultPopupManager.onSelectRetry");
		}
		string show = TestHost.Show();
		Assert.Contains("popups: TUTORIAL", show);
		Assert.Contains("tutorialUI/description : ui_in_stage_tutorial_text_turn_en", show);
		Assert.Equal(LanguageManager.getInstance().getTipTurn(), TestHost.Label("tutorialUI/tipLabel"));
		Assert.Contains("TUTORIAL_COUNT=2", File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("GAME_SAVE_DIR"), "savedata.txt")));
		int at = Hero();
		TestHost.Step(2f);
		Assert.Equal(at, Hero());	// the run waits while it is open

		TestHost.Back();
		Assert.Contains("popups: none", TestHost.Show());
		TestHost.Step(2f);
		Assert.True(Hero() > at && GameData.getInstance().isStartGame);
	}
}
