// The start (job 1): the host's scene loads the save and the main menu shows its coins, gems and best score.
using Xunit;

public class HostTests
{
	[Fact]
	public void StartShowsSavedCoinsGemsAndBestScore()
	{
		TestHost.NewSaveDir();
		TestHost.Start();
		TestHost.Step(2f);
		// first start: the save's defaults
		Assert.Equal("0", TestHost.Label("mainPanel/mainCoinLabel"));
		Assert.Equal("0", TestHost.Label("mainPanel/mainGemLabel"));
		Assert.Equal("0", TestHost.Label("mainBestLabel"));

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
}
