// Services: the receipt check as the phone's purchase message drives it, the billing's
// failures and restores, the play-games sign-in at the start with its first achievement,
// and achievements only while signed in.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using GameHost;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class ServiceTests
{
	const string SERVER_URL = "http://127.0.0.1:47710/";
	const string PURCHASE = "{\"itemIndex\":\"3\",\"receipt1\":\"a\",\"receipt2\":\"b\"}";

	// The log (standard error) written while act runs.
	static string _log(Action act)
	{
		StringWriter log = new StringWriter();
		TextWriter error = Console.Error;
		Console.SetError(log);
		try { act(); } finally { Console.SetError(error); }
		return log.ToString();
	}

	static int _count(string text, string part) { return text.Split(part).Length - 1; }

	static void _startWithServer(string url)
	{
		Environment.SetEnvironmentVariable("GAME_RECEIPT_URL", SERVER_URL);
		ReceiptServer.Start();
		Environment.SetEnvironmentVariable("GAME_RECEIPT_URL", url);
		TestHost.NewSaveDir();
		TestHost.Start();
		TestHost.Step(0.5f);
	}

	[Fact]
	public void UnpaidReceiptShowsPurchaseFailedAndGivesNothing()
	{
		_startWithServer(SERVER_URL);
		string log = _log(() => { TestHost.Native("completePurchaseItem", PURCHASE); TestHost.Step(0.1f); });
		Assert.Contains("PROMO CODE INAPP RESPONSE DATA = {\"error\":1,\"itemIndex\":3}", log);
		Assert.Equal(1, _count(log, "PLUGIN MESSAGE BOX = Purchase failed"));
		// the timeout was stopped by the answer: nothing more after 8 s
		Assert.DoesNotContain("Purchase failed", _log(() => TestHost.Step(9f)));
		Assert.Equal(0, GameData.getInstance().playData.dashTicket);
		Assert.True(Singleton<RequestServer>.Instance.isProvideDic[0]);

		// the store's restore and the item helper are not the phone's messages: refused, nothing given
		log = _log(() => { TestHost.Native("restoreItem", "x"); TestHost.Native("_provideItem", "DASH_TICKET_3"); });
		Assert.Contains("native: restoreItem is not a message from the phone; refused", log);
		Assert.Contains("native: _provideItem is not a message from the phone; refused", log);
		Assert.DoesNotContain("PROVIDE ITEM", log);
		Assert.Equal(0, GameData.getInstance().playData.dashTicket);
		Assert.False(GameData.getInstance().onOffDic[GameData.ONOFF_ID.IS_REMOVE_ADS]);
	}

	[Fact]
	public void ConnectionErrorAndNoAnswerEachShowPurchaseFailedOnce()
	{
		// nothing listens here: the post fails at once and the answer is empty
		_startWithServer("http://127.0.0.1:47712/");
		string log = _log(() => { TestHost.Native("completePurchaseItem", PURCHASE); TestHost.Step(0.1f); });
		Assert.Contains("PROMO CODE INAPP RESPONSE DATA = \n", log.Replace("\r", ""));
		Assert.Equal(1, _count(log, "Purchase failed"));
		Assert.Equal(0, GameData.getInstance().playData.dashTicket);

		// a server that takes the post and never answers: the 8 s of game time run out
		TcpListener silent = new TcpListener(IPAddress.Loopback, 47711);
		silent.Start();
		try
		{
			_startWithServer("http://127.0.0.1:47711/");
			TestHost.Native("completePurchaseItem", PURCHASE);
			Assert.DoesNotContain("Purchase failed", _log(() => TestHost.Step(7.9f)));
			log = _log(() => TestHost.Step(0.2f));
			Assert.Contains("PROMO CODE STOP VERIFICATION", log);
			Assert.Equal(1, _count(log, "Purchase failed"));
			Assert.True(Singleton<RequestServer>.Instance.isProvideDic[0]);
			Assert.Equal(0, GameData.getInstance().playData.dashTicket);
		}
		finally { silent.Stop(); }
	}

	[Fact]
	public void PaidReceiptGivesDashTicketsOncePerRequest()
	{
		_startWithServer(SERVER_URL);
		ReceiptServer.AnswerPaidForTests = true;
		try
		{
			string log = _log(() => { TestHost.Native("completePurchaseItem", PURCHASE); TestHost.Step(0.1f); TestHost.Step(9f); });
			Assert.Equal(1, _count(log, "PLUGIN MESSAGE BOX = Purchase complete"));
			Assert.DoesNotContain("Purchase failed", log);
			Assert.Equal(5, GameData.getInstance().playData.dashTicket);

			// a second purchase is a new request and gives again
			TestHost.Native("completePurchaseItem", PURCHASE);
			TestHost.Step(0.1f);
			Assert.Equal(10, GameData.getInstance().playData.dashTicket);
		}
		finally { ReceiptServer.AnswerPaidForTests = false; }

		// saved: a new start from the same folder has them
		TestHost.Start();
		Assert.Equal(10, GameData.getInstance().playData.dashTicket);
	}

	[Fact]
	public void BillingFailuresGiveNothingAndPaidRemoveAdsStopsInterstitials()
	{
		_startWithServer(SERVER_URL);
		MainGame game = GameScene.mainGame;
		TestHost.Click("MainUIManager.onSelectSettingButton");
		game.showConnectPanel();
		Assert.True(game.connectPanel.activeSelf);
		string log = _log(() => { Program.Execute("buy 3", TextWriter.Null); Program.Execute("restore", TextWriter.Null); });
		Assert.Contains("PLUGIN MESSAGE BOX = Purchase failed", log);
		Assert.Contains("PLUGIN MESSAGE BOX = There are no purchases to restore", log);
		Assert.DoesNotContain("PROVIDE ITEM", log);
		Assert.False(game.connectPanel.activeSelf);
		Assert.Equal(0, GameData.getInstance().playData.dashTicket);
		Assert.True(game.adsBg.activeSelf);
		Assert.Contains("PLUGIN SHOW INTERSTITIAL", _log(game.showInterstitial));

		// a paid remove-ads purchase (only this test's own call makes the server answer paid)
		ReceiptServer.AnswerPaidForTests = true;
		try { log = _log(() => { TestHost.Native("completePurchaseItem", "{\"itemIndex\":\"6\",\"receipt1\":\"a\",\"receipt2\":\"b\"}"); TestHost.Step(0.1f); }); }
		finally { ReceiptServer.AnswerPaidForTests = false; }
		Assert.Contains("INAPP PROVIDE ITEM = REMOVE_ADS", log);
		Assert.False(game.adsBg.activeSelf);
		Assert.Contains("settingPopup/removeAdsComplete : ui_setting_remove_ads_complete", TestHost.Show());
		Assert.DoesNotContain("removeAdsButton", TestHost.Show());
		Assert.DoesNotContain("INTERSTITIAL", _log(game.showInterstitial));

		// saved: a new start has no ads
		TestHost.Start();
		Assert.False(GameScene.mainGame.adsBg.activeSelf);
		Assert.True(GameData.getInstance().onOffDic[GameData.ONOFF_ID.IS_REMOVE_ADS]);
	}

	[Fact]
	public void SignInAfterTheStartNamesThePlayerAndReportsTheFirstAchievement()
	{
		Environment.SetEnvironmentVariable("GAME_PLAYER_NAME", "Kim");
		Environment.SetEnvironmentVariable("GAME_PLAYER_ID", "kim-7");
		try
		{
			TestHost.NewSaveDir();
			TestHost.Start();
			TestHost.Step(1.4f);
			Assert.False(GPGSManager.getInstance().isLoginGPGS);
			TestHost.Step(0.2f);
			Assert.True(GPGSManager.getInstance().isLoginGPGS);
			Assert.False(GPGSManager.getInstance().isTryLogin);
			Assert.Equal("Kim", GPGSManager.getInstance().playerInfo.name);
			Assert.Equal("kim-7", GPGSManager.getInstance().playerInfo.userID);
			Assert.Equal(100, PlayGamesPlatform.Instance.AchievementProgress["ACHIEVEMENT_ID_1"]);
			Assert.Contains("PLAY GAMES LEADERBOARD OPENED LEADERBOARD_ID", _log(() => TestHost.Click("MainUIManager.onSelectRankingButton")));
			// the PvP lobby shows the signed-in name
			TestHost.Click("MainUIManager.onSelectPvpButton");
			Assert.Equal("Kim", TestHost.Label("pvpWorldPanel/nameLabel"));
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_PLAYER_NAME", null);
			Environment.SetEnvironmentVariable("GAME_PLAYER_ID", null);
		}
	}

	[Fact]
	public void AchievementBeforeSignInTriesSignInInsteadOfReporting()
	{
		TestHost.NewSaveDir();
		TestHost.Start();
		AchievementManager.getInstance().setAchievement(GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_5);
		Assert.False(PlayGamesPlatform.Instance.AchievementProgress.ContainsKey("ACHIEVEMENT_ID_5"));
		// the sign-in it started went through and reported the first achievement
		Assert.True(GPGSManager.getInstance().isLoginGPGS);
		Assert.True(PlayGamesPlatform.Instance.AchievementProgress.ContainsKey("ACHIEVEMENT_ID_1"));

		AchievementManager.getInstance().setAchievement(GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_5);
		Assert.Equal(100, PlayGamesPlatform.Instance.AchievementProgress["ACHIEVEMENT_ID_5"]);
	}
}
