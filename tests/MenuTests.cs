// Menus and popups: pause and the count, yes/no, leave, settings, missions and rewards,
// map select, collection, shops, attendance and the back key, each through the host's scene.
using System.IO;
using GameHost;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Both are read on each use, so after a TestHost.Start inside a test they return whatever the
	/// singletons hold at that point.
	/// </summary>
	static GameData data { get { return GameData.getInstance(); } }
	static MainGame game { get { return GameScene.mainGame; } }


	/// <summary>
	/// popupTypeList holds the open popups with the newest last, as the last test's expected
	/// SETTING, COIN_SHOP order shows.
	/// </summary>
	static bool popup(GameData.POPUP_TYPE type) { return data.popupTypeList.Contains(type); }

	[Fact]
	public void PauseStopsTheRunTheCountResumesItAndHomeEndsIt()
	{
		// StartWith takes save lines as KEY=value, so each test begins from a chosen save.
		TestHost.StartWith("TUTORIAL_COUNT=3");
		TestHost.Click("MainUIManager.onSelectStartButton");
		TestHost.Step(3f);
		TestHost.Back();	// in a run the back key pauses
		Assert.True(popup(GameData.POPUP_TYPE.PAUSE) && data.isPause);
		// The score is read again after one second of steps; an unchanged label shows the run is
		// stopped.
		string score = TestHost.Label("mainScoreLabel");
		TestHost.Step(1f);
		Assert.Equal(score, TestHost.Label("mainScoreLabel"));

		// The count starts at 3 and one second later shows 2. The final Step of 2.05 s, a little
		// over the two seconds left, must end the pause and hide the count panel.
		TestHost.Back();	// continue: the 3-2-1 count, the run still stopped
		Assert.False(popup(GameData.POPUP_TYPE.PAUSE));
		Assert.Equal("3", TestHost.Label("countLabel"));
		TestHost.Step(1f);
		TestHost.Back();	// ignored while counting
		Assert.False(popup(GameData.POPUP_TYPE.PAUSE));
		Assert.Equal("2", TestHost.Label("countLabel"));
		Assert.True(data.isPause);
		TestHost.Step(2.05f);
		Assert.False(data.isPause);
		Assert.False(game.countPanel.activeSelf);

		// This time the pause comes from its button, not the back key; Home must leave the MAIN
		// menu with both isPause and isStartGame false and no run on the map.
		TestHost.Click("MainGame.onPauseButton");
		TestHost.Click("PausePopupManager.onSelectHome");
		Assert.Equal(GameData.MENU_TYPE.MAIN, data.menuType);
		Assert.False(data.isPause || data.isStartGame);
		Assert.StartsWith("map: no run", TestHost.Map());
	}

	[Fact]
	public void LeavePopupOnTheMainMenuClosesOnNoAndQuitsOnYes()
	{
		TestHost.StartWith();
		TestHost.Back();
		Assert.Equal("Do you want to quit the game?", TestHost.Label("promotionPopupPanel/textLabel"));
		TestHost.Back();	// the back key answers no
		Assert.False(popup(GameData.POPUP_TYPE.PROMOTION_POPUP));
		// In these stubs, Application.Quit reaches EngineHost through RequestQuit, and this flag
		// reports it.
		Assert.False(EngineHost.IsQuitRequested);
		TestHost.Back();
		TestHost.Click("PromotionPopupManager.onSelectYesButton");
		Assert.True(EngineHost.IsQuitRequested);
	}

	[Fact]
	public void SettingsSwitchesAreSavedAndAppliedAndRemoveAdsIsShown()
	{
		// ONOFF_DATA holds NAME:0/1 pairs; every switch starts on and IS_REMOVE_ADS is 1, so the
		// remove-ads button is hidden and its completed mark shown.
		TestHost.StartWith("ONOFF_DATA=IS_ON_BGM:1,IS_ON_SOUND:1,IS_ON_VIBRATOR:1,IS_REMOVE_ADS:1,IS_NEW_MODE:0");
		TestHost.Click("MainUIManager.onSelectSettingButton");
		SettingManager setting = game.settingPopup.GetComponent<SettingManager>();
		Assert.False(setting.removeAdsButton.activeSelf);
		Assert.True(setting.removeAdsComplete.activeSelf);

		TestHost.Click("SettingManager.onSelectBGM");	// off, on (plays again), off (stops)
		TestHost.Click("SettingManager.onSelectBGM");
		Assert.True(game.mainBGM.isPlaying);
		TestHost.Click("SettingManager.onSelectBGM");
		Assert.False(game.mainBGM.isPlaying);
		TestHost.Click("SettingManager.onSelectSound");
		Assert.Contains("settingPopup/bgmButton : ui_setting_off", TestHost.Show());
		TestHost.Back();
		Assert.False(popup(GameData.POPUP_TYPE.SETTING));

		// No Step follows this Start; the saved switches (music and sound off, vibrator on) must
		// already hold.
		TestHost.Start();	// the switches come back from the save, and the music stays off
		Assert.False(game.mainBGM.isPlaying);
		Assert.False(data.configInfo.isOnBGM || data.configInfo.isOnSound);
		Assert.True(data.configInfo.isOnVibrator);
	}

	[Fact]
	public void CompletedMissionGivesItsRewardAndIsReplacedAndTheNewMarkFollows()
	{
		// Missions are separated by '|' and their fields by commas. As the label shows, the third
		// field is the target and the fourth the progress, so TRAIN_BEST at 100 of 100 is the only
		// complete one.
		TestHost.StartWith("COIN_COUNT=50", "MISSION_DATA=TRAIN_BEST,0,100,100,0|MAP_TOTAL,0,1000,300,0|MEDAL_TOTAL,2,5,0,0");
		GameObject newMark = GameScene.mainUI.mainMissionNew;
		Assert.True(newMark.activeSelf);
		TestHost.Click("MainUIManager.onSelectMissionButton");
		Assert.Equal("Total 1000 on Grassland (300/1000)", TestHost.Label("mission2Label"));

		TestHost.Click("MissionManager.onSelectReward", "2");	// not complete: nothing
		Assert.False(popup(GameData.POPUP_TYPE.REWARD_POPUP));
		// The reward is 100 coins: 50 + 100 = 150. The slot takes a new TRAIN_BEST with target 200
		// and progress 0.
		TestHost.Click("MissionManager.onSelectReward", "1");
		Assert.Equal(150, data.playData.coinCount);
		Assert.Equal("Best 200 with Locomotive (0/200)", TestHost.Label("mission1Label"));
		Assert.False(newMark.activeSelf);

		TestHost.Back();	// the reward popup is still opening
		Assert.True(popup(GameData.POPUP_TYPE.REWARD_POPUP));
		TestHost.Step(0.6f);
		// Once the popup has opened, one Back closes the reward popup and the next closes the
		// mission popup.
		TestHost.Back();
		TestHost.Back();
		Assert.Empty(data.popupTypeList);

		TestHost.Start();	// the reward and the new mission were saved
		TestHost.Step(0.5f);
		Assert.Equal(150, data.playData.coinCount);
		// The replacement mission is saved in the same comma form as MISSION_DATA.
		Assert.Equal("TRAIN_BEST,0,200,0,0", data.missionStringDataList[0]);
	}

	[Fact]
	public void MapSelectTakesOnlyAnUnlockedMap()
	{
		// With these values, desert is selectable and snowfield shows 2 of 5 days.
		string dir = TestHost.StartWith("TOTAL_SCORE=6000", "ACCESS_DATE=2");
		TestHost.Click("MainUIManager.onSelectMapButton");
		Assert.Equal("Grassland", TestHost.Label("mapSelectUI/nameLabel"));
		TestHost.Click("MapSelectManager.onSelectRight");
		TestHost.Click("MapSelectManager.onSelectChoose");
		Assert.Equal(GameData.MAP_ID.desert, data.selectedMap);
		// The choice is written to savedata.txt at once, with no restart.
		Assert.Contains("SELECTED_MAP=desert", File.ReadAllText(Path.Combine(dir, "savedata.txt")));

		TestHost.Click("MapSelectManager.onSelectRight");	// snowfield: 2 of 5 days
		Assert.Equal("2/5", TestHost.Label("mapSelectUI/progressLabel"));
		Assert.Contains("mapIcon : ui_background_map_snowfield_off", TestHost.Show());
		TestHost.Click("MapSelectManager.onSelectChoose");
		// Choosing the locked snowfield leaves desert selected.
		Assert.Equal(GameData.MAP_ID.desert, data.selectedMap);

		TestHost.Back();
		Assert.Equal(GameData.MENU_TYPE.MAIN, data.menuType);
		Assert.False(GameScene.mainUI.mapSelectUI.activeSelf);
	}

	[Fact]
	public void CollectionShowsACellPerTrainAndPlaysOnlyAnOwnedOne()
	{
		TestHost.StartWith();
		TestHost.Click("MainUIManager.onSelectCharacterButton");
		TestHost.Click("CharacterSelectManager.onSelectCollectionButton");
		// At a first start, 1 of 8 trains is owned; cell 0 is locomotive and cell 1, tram, is
		// locked.
		Assert.Equal("1/8", TestHost.Label("collectionUI/amountLabel"));
		CollectionCellManager[] cells = GameScene.mainUI.collectionUI.GetComponentsInChildren<CollectionCellManager>();
		Assert.Equal(8, cells.Length);
		Assert.True(cells[1].isLock);

		// The selection mark and the cell's sprite are checked only after half a second of steps.
		TestHost.Click("CollectionManager.onSelectCell", "locomotive");
		TestHost.Step(0.5f);
		Assert.True(cells[0].cellSelect.activeSelf);
		Assert.Equal("train_locomotive_left4", cells[0].train.GetComponent<UISprite>().spriteName);
		TestHost.Click("CollectionManager.onSelectCell", "tram");	// locked: not selected
		Assert.False(cells[0].cellSelect.activeSelf || cells[1].cellSelect.activeSelf);

		TestHost.Back();
		Assert.False(popup(GameData.POPUP_TYPE.COLLECTION));
		Assert.True(popup(GameData.POPUP_TYPE.CHARACTER_SELECT));
	}

	[Fact]
	public void TicketShopOnADashRunsTheDashWhenClosedWithATicket()
	{
		TestHost.StartWith("TUTORIAL_COUNT=3");
		TestHost.Click("MainUIManager.onSelectStartButton");
		TestHost.Step(3f);
		// With no ticket, the dash opens the shop and pauses the run. The video adds a ticket one
		// second later, and closing the shop resumes the run and spends that ticket on the dash.
		TestHost.Click("MainGame.onDashButton");
		Assert.True(popup(GameData.POPUP_TYPE.SHOP) && data.isPause);
		Assert.Equal("0", TestHost.Label("shopPopupUI/ticketLabel"));
		TestHost.Click("ShopManager.onSelectVideo");
		TestHost.Step(1f);
		Assert.Equal("1", TestHost.Label("shopPopupUI/ticketLabel"));
		TestHost.Back();
		Assert.False(data.isPause);
		Assert.Equal(0, data.playData.dashTicket);	// spent on the dash
		Assert.False(game.dashButton.activeSelf);
	}

	[Fact]
	public void CoinShopBuysOnYesOnlyAndSendsToTheGemShopWithoutGems()
	{
		// Item 1 costs 200 gems for 3700 coins: 100 + 3700 = 3800 coins, 250 − 200 = 50 gems.
		TestHost.StartWith("COIN_COUNT=100", "GEM_COUNT=250");
		TestHost.Click("MainUIManager.onSelectCoinShop");
		TestHost.Click("CoinShopManager.onSelectItem", "1");
		Assert.Equal("Do you want to buy this?", TestHost.Label("popupPanel/textLabel"));
		TestHost.Back();	// no
		Assert.Equal(250, data.playData.gemCount);
		TestHost.Click("CoinShopManager.onSelectItem", "1");
		TestHost.Click("PopupManager.onSelectYesButton");
		Assert.Equal(3800, data.playData.coinCount);
		Assert.Equal(50, data.playData.gemCount);
		Assert.Equal("3800", TestHost.Label("coinShopUI/coinLabel"));

		// With 50 gems, the gem shop opens in place of the yes/no popup.
		TestHost.Click("CoinShopManager.onSelectItem", "0");	// 90 gems needed
		Assert.False(popup(GameData.POPUP_TYPE.POPUP));
		Assert.Equal("50", TestHost.Label("gemShopUI/gemLabel"));
		Assert.Equal("3800", TestHost.Label("gemShopUI/coinLabel"));
		TestHost.Back();
		TestHost.Back();
		Assert.Empty(data.popupTypeList);
		Assert.Equal("3800", TestHost.Label("mainPanel/mainCoinLabel"));

		// The coin shop label must show the 100 coins added by the attendance that StartGame
		// gives.
		TestHost.Native("StartGame", "p1");	// the day's attendance: +100 coins
		TestHost.Click("MainUIManager.onSelectCoinShop");
		Assert.Equal("3900", TestHost.Label("coinShopUI/coinLabel"));
	}

	[Fact]
	public void AttendanceGivesTheDaysRewardOnceADay()
	{
		// With ACCESS_DATE=6 and both dates at 1, this StartGame counts as day 7.
		TestHost.StartWith("ACCESS_DATE=6", "ACCESS_UPDATE_DATE=1", "ATTEND_DATE=1");
		TestHost.Native("StartGame", "p1");
		Assert.Equal("Day 7", TestHost.Label("dayLabel"));
		Assert.Equal(10, data.playData.gemCount);	// the seventh day gives gems
		TestHost.Back();	// the back key leaves the attendance popup
		// The leave popup opens on top of the attendance popup; the next Back closes it.
		Assert.True(popup(GameData.POPUP_TYPE.ATTEND_POPUP) && popup(GameData.POPUP_TYPE.PROMOTION_POPUP));
		TestHost.Back();
		TestHost.Click("AttendPopupManager.onSelectClose");	// then the seven-day train is announced
		TestHost.Step(0.1f);
		Assert.Equal(new[] { GameData.POPUP_TYPE.UNLOCK_POPUP }, data.popupTypeList);
		Assert.Equal("Cable Car", TestHost.Label("unlockPanel/nameLabel"));

		// On the same day, no day label appears, the gems stay at 10 and accessDate stays at 7.
		TestHost.Start();	// the same day again
		TestHost.Step(0.5f);
		TestHost.Native("StartGame", "p1");
		Assert.Null(TestHost.Label("dayLabel"));
		Assert.Equal(10, data.playData.gemCount);
		Assert.Equal(7, data.playData.accessDate);
	}

	[Fact]
	public void BackKeyClosesTheTopPopupAndWaitsForTheConnectPanel()
	{
		TestHost.StartWith();
		TestHost.Click("MainUIManager.onSelectSettingButton");
		TestHost.Click("MainUIManager.onSelectCoinShop");
		// Three popups are now open: setting, coin shop and gem shop. While the connect panel
		// shows, Back must close none of them.
		TestHost.Click("CoinShopManager.onSelectItem", "0");	// no gems: the gem shop
		game.showConnectPanel();
		TestHost.Back();
		Assert.Equal(3, data.popupTypeList.Count);
		game.hideConnectPanel();
		TestHost.Back();
		Assert.Equal(new[] { GameData.POPUP_TYPE.SETTING, GameData.POPUP_TYPE.COIN_SHOP }, data.popupTypeList);
		TestHost.Back();
		TestHost.Back();
		Assert.Empty(data.popupTypeList);
		// With no popup open on the main menu, Back opens the leave popup.
		TestHost.Back();
		Assert.True(popup(GameData.POPUP_TYPE.PROMOTION_POPUP));
	}
}
