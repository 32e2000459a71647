// The start: the host's scene loads the save and the main menu shows its coins, gems and best score;
// the phone's start message: language, title and the score analytics.
using System;
using System.IO;
using Xunit;

/// <summary>
/// Both tests begin with NewSaveDir; the second also writes a savedata.txt into the folder it
/// returns, before Start reads it.
/// </summary>
public class HostTests
{
	[Fact]
	public void StartShowsSavedCoinsGemsAndBestScore()
	{
		// With a fresh folder, all three main-menu labels are expected to read 0.
		TestHost.NewSaveDir();
		TestHost.Start();
		TestHost.Step(2f);
		// first start: the save's defaults
		Assert.Equal("0", TestHost.Label("mainPanel/mainCoinLabel"));
		Assert.Equal("0", TestHost.Label("mainPanel/mainGemLabel"));
		Assert.Equal("0", TestHost.Label("mainBestLabel"));

		// Coins and gems change through GameData and the best score through SaveData before
		// updateSaveData. The second Start in the same folder must show all three, so each value
		// has to be in the save before the restart.
		GameData.getInstance().playData.coinCount = 1234;
		GameData.getInstance().updateCoinCount();
		GameData.getInstance().playData.gemCount = 56;
		GameData.getInstance().updateGemCount();
		SaveData.getInstance().setData(SaveData.SAVE_DATA.BEST_SCORE, "789");
		SaveData.getInstance().updateSaveData();

		// a new start from the same save folder
		TestHost.Start();
		TestHost.Step(2f);
		Assert.Equal("1234", TestHost.Label("mainPanel/mainCoinLabel"));
		Assert.Equal("56", TestHost.Label("mainPanel/mainGemLabel"));
		Assert.Equal("789", TestHost.Label("mainBestLabel"));
		Assert.Contains("popups: none", TestHost.Show());
	}

	[Fact]
	public void StartMessageSetsThePhonesLanguageTitleAndSendsTheScores()
	{
		// Console.Error and GAME_LANGUAGE are process-wide. The finally block restores the writer
		// and clears the variable even when an assertion throws, so later tests start without
		// them.
		TextWriter error = Console.Error;
		StringWriter log = new StringWriter();
		Environment.SetEnvironmentVariable("GAME_LANGUAGE", "Korean");
		try
		{
			// One KEY=value pair per line. Best 250 and total 23456 are expected in the analytics
			// buckets 200~299 and 20000~29999.
			File.WriteAllText(Path.Combine(TestHost.NewSaveDir(), "savedata.txt"), "BEST_SCORE=250\nTOTAL_SCORE=23456\n");
			TestHost.Start();
			TestHost.Step(1f);
			// The title is absent until the StartGame message arrives through Native.
			Assert.DoesNotContain("mainTitle", TestHost.Show());
			Console.SetError(log);
			TestHost.Native("StartGame", "player-1");
			Console.SetError(error);
			Assert.Contains("MainGame/mainTitle : ui_main_title" + Environment.NewLine, TestHost.Show());
			Assert.Equal("1일차", TestHost.Label("dayLabel"));
			Assert.Equal("player-1", GameData.getInstance().uuid);
			Assert.Contains("LANGUAGE = Korean", log.ToString());
			Assert.Contains("PLUGIN GOOGLE ANALYTICS = score / best / 200~299", log.ToString());
			Assert.Contains("PLUGIN GOOGLE ANALYTICS = score / total / 20000~29999", log.ToString());

			// The second start must give the _en title, so the language is looked up again on each
			// start.
			Environment.SetEnvironmentVariable("GAME_LANGUAGE", "English");
			TestHost.Start();
			TestHost.Step(1f);
			TestHost.Native("StartGame", "player-1");
			Assert.Contains("MainGame/mainTitle : ui_main_title_en" + Environment.NewLine, TestHost.Show());
		}
		finally
		{
			Console.SetError(error);
			Environment.SetEnvironmentVariable("GAME_LANGUAGE", null);
		}
	}
}
