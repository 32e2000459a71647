// Character select: browse, tails, buying, choosing; then the train level rule and the save round trip.
using System.IO;
using GameHost;
using UnityEngine;
using Xunit;

/// <summary>
/// Each fact calls TestHost.NewSaveDir before its first TestHost.Start, so the game loads from a
/// new directory. Later Start calls in the same fact reload from that directory, and that is how
/// the restart checks work.
/// </summary>
public class CharacterTests
{
	/// <summary>
	/// Looks the manager up again on each call, so it always reads the scene built by the latest
	/// TestHost.Start.
	/// </summary>
	static CharacterSelectManager _characterSelect() { return GameScene.mainUI.characterSelectUI.GetComponent<CharacterSelectManager>(); }

	/// <summary>
	/// Goes through the main menu's own button handler, then runs 0.1 s of game time before any
	/// label is read.
	/// </summary>
	static void _open()
	{
		TestHost.Click("MainUIManager.onSelectCharacterButton");
		TestHost.Step(0.1f);
	}

	[Fact]
	public void CharacterSelectBrowsesBuysChoosesAndKeepsItAfterRestart()
	{
		string dir = TestHost.NewSaveDir();
		// 999 coins is one short of the Tram's 1000 price, which the flash check below relies on.
		File.WriteAllText(Path.Combine(dir, "savedata.txt"), "COIN_COUNT=999\n");
		TestHost.Start();
		TestHost.Step(1f);
		_open();
		Assert.Equal("Locomotive", TestHost.Label("trainNameLabel"));
		Assert.Equal("1", TestHost.Label("infoLevelLabel"));
		Assert.Equal("0/100", TestHost.Label("infoGaugeLabel"));
		// Stripping "\r" lets the "\n" anchor match with either line ending. The anchor also stops
		// "locomotive1" from matching a longer icon name.
		Assert.Contains("tailSlot0/tailIcon : ui_tail_icon_locomotive1\n", TestHost.Show().Replace("\r", ""));
		Assert.Contains("tailSlot1/tailIcon : ui_tail_icon_locomotive2_off", TestHost.Show());

		// left wraps over the empty sequences to the last train: mission-locked, the button does nothing
		TestHost.Click("CharacterSelectManager.onLeftButton");
		Assert.Equal("Rocket Train", TestHost.Label("trainNameLabel"));
		Assert.Equal("Unlocks when the partner game is installed", TestHost.Label("lockDescriptionLabel"));
		// Selecting this mission-locked train shows no buy button and leaves the coin label's
		// TweenColor off.
		TestHost.Click("CharacterSelectManager.onSelectButton");
		Assert.False(_characterSelect().buyButton.activeSelf);
		Assert.False(GameScene.mainUI.mainCoinLabel.GetComponent<TweenColor>().enabled);

		// right wraps back, then the coin train: too few coins flash the coin label and buy nothing
		TestHost.Click("CharacterSelectManager.onRightButton");
		Assert.Equal("Locomotive", TestHost.Label("trainNameLabel"));
		TestHost.Click("CharacterSelectManager.onRightButton");
		Assert.Equal("Tram", TestHost.Label("trainNameLabel"));
		Assert.Equal("1000", TestHost.Label("selectButtonLabel"));
		TestHost.Click("CharacterSelectManager.onSelectButton");
		// An enabled TweenColor on the coin label is the flash. One second later it is off again
		// and the coins are still 999.
		Assert.True(GameScene.mainUI.mainCoinLabel.GetComponent<TweenColor>().enabled);
		Assert.False(_characterSelect().buyButton.activeSelf);
		TestHost.Step(1f);
		Assert.False(GameScene.mainUI.mainCoinLabel.GetComponent<TweenColor>().enabled);
		Assert.Equal("999", TestHost.Label("mainCoinLabel"));

		// enough coins in the save file: buy the train, then its priced tail with the exact rest, and choose
		File.WriteAllText(Path.Combine(dir, "savedata.txt"), "COIN_COUNT=1300\n");
		TestHost.Start();
		TestHost.Step(1f);
		_open();
		TestHost.Click("CharacterSelectManager.onRightButton");
		TestHost.Click("CharacterSelectManager.onSelectButton");
		Assert.True(_characterSelect().buyButton.activeSelf);
		TestHost.Click("CharacterSelectManager.onBuyButton");
		Assert.Equal("300", TestHost.Label("mainCoinLabel"));
		Assert.Equal("1", TestHost.Label("infoLevelLabel"));
		// The tail id is passed as the click argument. Its 300 price then shows on the select
		// button, matching the rest left after the Tram.
		TestHost.Click("CharacterSelectManager.selectTail", "tram2");
		Assert.Equal("300", TestHost.Label("selectButtonLabel"));
		TestHost.Click("CharacterSelectManager.onSelectButton");
		TestHost.Click("CharacterSelectManager.onBuyButton");
		Assert.Equal("0", TestHost.Label("mainCoinLabel"));
		Assert.Contains("tailSlot1/tailIcon : ui_tail_icon_tram2\n", TestHost.Show().Replace("\r", ""));
		TestHost.Click("CharacterSelectManager.onSelectButton");
		// Choosing a train and tail that are already owned opens no popup.
		Assert.Contains("popups: none", TestHost.Show());

		// a new start: the chosen train and tail and the coins as left
		TestHost.Start();
		TestHost.Step(1f);
		Assert.Equal("0", TestHost.Label("mainCoinLabel"));
		_open();
		Assert.Equal("Tram", TestHost.Label("trainNameLabel"));
		Assert.Contains("tailSlot1/cell : ui_character_info_tail_off", TestHost.Show());
		Assert.Equal(GameData.TAIL_ID.tram2, GameData.getInstance().selectedTail);
	}

	[Fact]
	public void TrainLevelFollowsExpAndOpensTailsAtTheirLevel()
	{
		// With no save file, the game starts from its first-start state: level 1 and 0 exp.
		TestHost.NewSaveDir();
		TestHost.Start();
		GameData data = GameData.getInstance();
		GameData.TrainData train = data.getTrainData(GameData.TRAIN_ID.locomotive);

		// level n needs n*100: 299 is level 2 with 199 of 200, and the level-3 tail stays shut
		Assert.Empty(data.addTrainExp(GameData.TRAIN_ID.locomotive, 299));
		GameData.LevelInfo level = train.getTrainLevel();
		// All three fields are compared in one array so a failure shows them together.
		Assert.Equal(new[] { 2, 199, 200 }, new[] { level.level, level.restExp, level.maxExp });
		Assert.False(data.getTailData(GameData.TAIL_ID.locomotive3).isActive);

		// exactly 300 reaches level 3 and opens that tail, once
		Assert.Equal(new[] { GameData.TAIL_ID.locomotive3 }, data.addTrainExp(GameData.TRAIN_ID.locomotive, 1));
		level = train.getTrainLevel();
		Assert.Equal(new[] { 3, 0, 300 }, new[] { level.level, level.restExp, level.maxExp });

		// the top level holds the rest at its full gauge; the screen shows it after a restart
		Assert.Empty(data.addTrainExp(GameData.TRAIN_ID.locomotive, 100000));
		// This restart reads the exp back from the save. That shows addTrainExp's gains were
		// stored, not only kept in memory.
		TestHost.Start();
		TestHost.Step(1f);
		_open();
		Assert.Equal("10", TestHost.Label("infoLevelLabel"));
		Assert.Equal("1000/1000", TestHost.Label("infoGaugeLabel"));
		Assert.Contains("tailSlot2/tailIcon : ui_tail_icon_locomotive3\n", TestHost.Show().Replace("\r", ""));
	}

	[Fact]
	public void SaveRoundTripKeepsProgressWithFirstStartDefaultsAndFallbacks()
	{
		TestHost.NewSaveDir();
		TestHost.Start();
		GameData data = GameData.getInstance();
		// These are the first-start defaults: 5 pvp tickets, the first locomotive tail and music
		// on.
		Assert.Equal(5, data.playData.pvpTicket);
		Assert.Equal(GameData.TAIL_ID.locomotive1, data.selectedTail);
		Assert.True(data.configInfo.isOnBGM);

		data.playData.gemCount = 7;
		data.updateGemCount();
		data.unlockTrain(GameData.TRAIN_ID.bullet);
		// 150, 2 and 420 come back below as exp, selectedSequence and bestScore.
		data.updateTrainData(GameData.TRAIN_ID.bullet, null, 150, null, 2, 420);
		data.updateTailData(GameData.TAIL_ID.bullet3, true);
		data.updateOnOff(GameData.ONOFF_ID.IS_ON_BGM, false, true);
		// The mission list is joined into one string so it can be compared with the reloaded list
		// in one assert.
		string missions = string.Join("|", data.missionStringDataList);
		SaveData.getInstance().setData(SaveData.SAVE_DATA.BEST_SCORE, "420");
		SaveData.getInstance().setData(SaveData.SAVE_DATA.SELECTED_TRAIN, "bullet");
		SaveData.getInstance().setData(SaveData.SAVE_DATA.SELECTED_TAIL, "bullet3");
		SaveData.getInstance().setData(SaveData.SAVE_DATA.SELECTED_MAP, "desert");
		// Writes every value set through setData above, so the next Start reads it all back.
		SaveData.getInstance().updateSaveData();

		TestHost.Start();
		// Fetched again after Start because the asserts below must read the reloaded data.
		data = GameData.getInstance();
		GameData.TrainData bullet = data.getTrainData(GameData.TRAIN_ID.bullet);
		Assert.Equal("True 150 True 2 420", bullet.isGet + " " + bullet.exp + " " + bullet.isNew + " " + bullet.selectedSequence + " " + bullet.bestScore);
		Assert.True(data.getTailData(GameData.TAIL_ID.bullet3).isActive);
		Assert.Equal(7, data.playData.gemCount);
		Assert.Equal(420, data.playData.bestScore);
		Assert.False(data.configInfo.isOnBGM);
		Assert.Equal(missions, string.Join("|", data.missionStringDataList));
		Assert.Equal(GameData.TRAIN_ID.bullet, data.selectedTrain);
		Assert.Equal(GameData.TAIL_ID.bullet3, data.selectedTail);
		Assert.Equal(GameData.MAP_ID.desert, data.selectedMap);

		// a chosen train not owned, the bonus map and a match mode are not kept
		SaveData.getInstance().setData(SaveData.SAVE_DATA.SELECTED_TRAIN, "tram");
		SaveData.getInstance().setData(SaveData.SAVE_DATA.SELECTED_MAP, "bonus");
		SaveData.getInstance().setData(SaveData.SAVE_DATA.SELECTED_MODE, "REALTIME");
		SaveData.getInstance().updateSaveData();
		TestHost.Start();
		data = GameData.getInstance();
		// Each setting that is not kept falls back to its default: locomotive, grassland and
		// NORMAL.
		Assert.Equal(GameData.TRAIN_ID.locomotive, data.selectedTrain);
		Assert.Equal(GameData.MAP_ID.grassland, data.selectedMap);
		Assert.Equal(GameData.MODE_ID.NORMAL, data.selectedMode);
	}
}
