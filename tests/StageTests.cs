// Stage mode: mode select, a stage run to the clear line, the stage lists of city.json,
// the next stage saved on a clear only, the stage tutorials and the all-clear popup.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GameHost;
using Xunit;

public class StageTests
{
	static bool popup(GameData.POPUP_TYPE type) { return GameData.getInstance().popupTypeList.Contains(type); }
	static string saved(string dir) { return File.ReadAllText(Path.Combine(dir, "savedata.txt")); }
	static int heroBlock() { return int.Parse(Regex.Match(TestHost.Map(), @"block (\d+),").Groups[1].Value); }


	// Plays as a player reading the map: swipes each corner when the train stands on it (but the
	// one numbered skipCorner) until the result or the review popup shows; gives the corners swiped.
	static List<string> play(int skipCorner = -1)
	{
		Dictionary<int, string> corners = new Dictionary<int, string>();
		List<string> swiped = new List<string>();
		for (int i = 0; i < 3000 && TestHost.Label("resultPanel/scoreLabel") == null && TestHost.Label("reviewPanel/textLabel") == null; i++)
		{
			Match m = Regex.Match(TestHost.Map(), @"block (\d+), next turn (?:(\w+) at block (\d+))?");
			int block = int.Parse(m.Groups[1].Value);
			if (m.Groups[3].Success) corners[int.Parse(m.Groups[3].Value)] = m.Groups[2].Value.ToLowerInvariant();
			if (corners.ContainsKey(block) && !swiped.Any(s => s.StartsWith(block + " ")))
			{
				swiped.Add(block + " " + corners[block]);
				if (swiped.Count - 1 != skipCorner) TestHost.Swipe(corners[block]);
			}
			else TestHost.Step(0.05f);
		}
		return swiped;
	}

	[Fact]
	public void StageRunReachesTheClearLineSavesStage2WhichOpensWithTheDoubleTurnTutorial()
	{
		string dir = TestHost.StartWith("TUTORIAL_COUNT=3", "BEST_SCORE=300");
		TestHost.Click("MainUIManager.onSelectModeButton");
		Assert.Equal("1", TestHost.Label("modeSelectUI/stageBestLabel"));
		TestHost.Click("ModeSelectManager.onSelectStageMode");
		Assert.False(popup(GameData.POPUP_TYPE.MODE_SELECT));
		Assert.Contains("mainPanel/modeFlag : ui_main_mode_stage", TestHost.Show());
		Assert.Contains("SELECTED_MODE=STAGE", saved(dir));

		TestHost.Click("MainUIManager.onSelectStartButton");
		TestHost.Step(0.5f);
		Assert.Equal("1", TestHost.Label("gameTopStage/mainStageLabel"));
		// the normal run's score and dash tickets are hidden
		Assert.DoesNotContain("mainScoreLabel", TestHost.Show());
		Assert.DoesNotContain("dashTicketLabel", TestHost.Show());
		Assert.Contains("next turn LEFT at block 9", TestHost.Map());
		Assert.False(GameScene.mainGame.clearLine.activeSelf);

		Assert.Equal(12, play().Count);
		Assert.True(GameScene.mainGame.clearLine.activeSelf);
		Assert.Equal("stage_clear", GameScene.mainGame.stageResultAnimation.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
		Assert.Equal("2", TestHost.Label("resultPanel/bestLabel"));
		Assert.Contains("BEST_STAGE=1", saved(dir));

		TestHost.Click("ResultPopupManager.onSelectRetry");
		TestHost.Step(0.2f);
		Assert.Equal("2", TestHost.Label("mainStageLabel"));
		Assert.Contains("tutorialUI/description : ui_in_stage_tutorial_text_doubleturn_en", TestHost.Show());
		int block = heroBlock();
		TestHost.Back();	// not yet: the popup is still opening
		TestHost.Step(1f);
		Assert.True(popup(GameData.POPUP_TYPE.TUTORIAL));
		Assert.Equal(block, heroBlock());
		TestHost.Back();
		Assert.False(popup(GameData.POPUP_TYPE.TUTORIAL));
		TestHost.Step(1f);
		Assert.True(heroBlock() > block);
	}

	[Fact]
	public void AStageLaysTheSegmentsOfItsListAtItsSpeedThenTheClearLine()
	{
		TestHost.StartWith("TUTORIAL_COUNT=3", "BEST_SCORE=300", "BEST_STAGE=14", "SELECTED_MODE=STAGE");
		// stage 15 of the shipped list: its speed and corners (the first segment has four more ups)
		string line = File.ReadAllLines(Path.Combine(System.AppContext.BaseDirectory, "Resources/Data/city.json")).First(l => l.Contains("\"stage\": 15,"));
		float speed = float.Parse(Regex.Match(line, @"""speed"": ([\d.]+)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
		List<string> expected = new List<string>();
		int at = 4;
		foreach (Match seg in Regex.Matches(line, @"U(\d)([LR])(\d)"))
		{
			at += int.Parse(seg.Groups[1].Value);
			expected.Add(at + (seg.Groups[2].Value == "L" ? " left" : " right"));
			at += int.Parse(seg.Groups[3].Value);
			expected.Add(at + " up");
		}

		TestHost.Click("MainUIManager.onSelectStartButton");
		TestHost.Step(0.1f);
		Assert.Equal("15", TestHost.Label("mainStageLabel"));
		int block = heroBlock();
		TestHost.Step(speed * 6);
		Assert.Equal(block + 6, heroBlock());
		Assert.False(GameScene.mainGame.clearLine.activeSelf);

		Assert.Equal(expected, play());
		Assert.True(GameScene.mainGame.clearLine.activeSelf);
		Assert.Equal("16", TestHost.Label("resultPanel/bestLabel"));
	}

	[Fact]
	public void AFallKeepsTheStageAndClearingTheLastStageShowsTheAllClear()
	{
		string dir = TestHost.StartWith("TUTORIAL_COUNT=3", "BEST_SCORE=300", "SELECTED_MODE=STAGE");
		TestHost.Click("MainUIManager.onSelectStartButton");
		play(skipCorner: 3);
		Assert.False(GameScene.mainGame.stageResultAnimation.activeSelf);	// the start banner has gone, no clear
		Assert.Equal("1", TestHost.Label("resultPanel/bestLabel"));
		Assert.DoesNotContain("BEST_STAGE", saved(dir));	// nothing for the next stage
		TestHost.Click("ResultPopupManager.onSelectRetry");
		TestHost.Step(0.5f);
		Assert.Equal("1", TestHost.Label("mainStageLabel"));
		Assert.Contains("next turn LEFT at block 9", TestHost.Map());

		dir = TestHost.StartWith("TUTORIAL_COUNT=3", "BEST_SCORE=300", "BEST_STAGE=19", "SELECTED_MODE=STAGE");
		TestHost.Click("MainUIManager.onSelectStartButton");
		Assert.Equal(40, play().Count);
		TestHost.Click("ReviewPopupManager.onSelectLater");	// stage 20 cleared: the review request first
		TestHost.Step(1f);
		Assert.Contains("BEST_STAGE=20", saved(dir));
		for (int i = 0; i < 5 && !TestHost.Show().Contains("ui_unlock_stageallclear"); i++)
		{
			TestHost.Click("UnlockPopupManager.onSelectClose");
			TestHost.Step(1f);
		}
		Assert.Equal("All stages cleared!\\nNew stages are coming soon", TestHost.Label("unlockPanel/descriptionLabel").Replace("\n", "\\n"));
		TestHost.Click("UnlockPopupManager.onSelectClose");
		Assert.Contains("SELECTED_MODE=NORMAL", saved(dir));
		Assert.False(GameScene.mainUI.modeFlag.activeSelf);

		TestHost.Click("MainUIManager.onSelectModeButton");
		TestHost.Click("ModeSelectManager.onSelectStageMode");	// all cleared: stage mode stays shut
		Assert.True(popup(GameData.POPUP_TYPE.MODE_SELECT));
		Assert.Equal(GameData.MODE_ID.NORMAL, GameData.getInstance().selectedMode);
		Assert.Equal("20", TestHost.Label("modeSelectUI/stageBestLabel"));
		Assert.Contains("modeSelectUI/normalSelect : ui_mode_selected", TestHost.Show());

		// a normal run after the stage runs shows its score and no stage number
		TestHost.Back();
		TestHost.Click("MainUIManager.onSelectStartButton");
		TestHost.Step(0.5f);
		Assert.Contains("gameTopNormal/mainScoreLabel = ", TestHost.Show());
		Assert.DoesNotContain("mainStageLabel", TestHost.Show());
	}
}
