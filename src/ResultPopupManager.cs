using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Result screen of a normal, stage or bonus run: score, best (new best marked), medal, coins and
/// tail cars of the run. It adds the run to the train's exp and best and to the player's best,
/// counts it in the missions, announces what the run unlocked, and adds the run's tail cars to the
/// bonus count; a full count turns retry into the bonus run. A bonus run's result keeps a new best
/// and checks the unlocks like any other, offers the doubled coins and clears the count.
/// </summary>
public class ResultPopupManager : MonoBehaviour
{
	public UILabel		scoreLabel;
	public UILabel		bestLabel;
	public UISprite		bestText;
	public GameObject	bestNew;
	public UISprite		medal;
	public UILabel		coinLabel;
	public UILabel		tailLabel;
	public UILabel		bonusCountLabel;
	public UISprite		retryButton;

	public GameObject	missionPanel;
	public UILabel		missionLabel;

	public GameObject	bonusPopup;

	private bool		_isShowResultMission;
	private bool		_isReadyBonus;
	private int			_beforeBestScore;
	private int			_beforeTotalScore;

	private List<GameData.TAIL_ID>	_unlockTailList = new List<GameData.TAIL_ID>();
	private List<GameData.TRAIN_ID>	_unlockTrainList = new List<GameData.TRAIN_ID>();
	private List<GameData.MAP_ID>	_unlockMapList = new List<GameData.MAP_ID>();
	private bool		_isUnlockStageMode;
	private bool		_isStageAllClear;

	/// <summary>
	/// True while the run's mission progress covers the result; the back key leaves a normal
	/// result only when it is closed.
	/// </summary>
	public bool isShowResultMission
	{
		get { return _isShowResultMission; }
	}

	#region PUBLIC_FUNCTION

	/// <summary>
	/// MainGame adds the run to the totals, play count and best stage right after this call, so
	/// the unlocks that read those are checked one frame later. What this stages is written with
	/// MainGame's save that follows.
	/// </summary>
	public void updateResultUI(GameData.ScoreData scoreData)
	{
		GameData gameData = GameData.getInstance();
		_isShowResultMission = false;
		_isReadyBonus = false;
		_beforeBestScore = gameData.playData.bestScore;
		_beforeTotalScore = gameData.playData.totalScore;
		_clearUnlock();

		bool isBonusRun = gameData.selectedMap == GameData.MAP_ID.bonus;
		bool isStageMode = gameData.selectedMode == GameData.MODE_ID.STAGE;

		missionPanel.SetActive(false);
		bonusPopup.SetActive(false);
		bestNew.SetActive(false);

		scoreLabel.text = scoreData.score.ToString();
		medal.spriteName = "ui_result_medal_" + scoreData.medalType;
		coinLabel.text = scoreData.coinCount.ToString();
		tailLabel.text = scoreData.nowTailCount.ToString();

		if(isBonusRun)
		{
			_updateBestScore(scoreData, isStageMode);
			_updateBonusResult(scoreData);
		}
		else
		{
			_updateRunData(scoreData, isStageMode);
			_updateMission(scoreData);
			_updateBonusCount(scoreData, isStageMode);
		}

		if(isStageMode)
		{
			// Stages are stored from 0 and MainGame moves on after a clear: the stage to play next.
			int nextStage = gameData.playData.bestStage + (scoreData.isStageClear ? 1 : 0);
			int stageCount = Enum.GetValues(typeof(GameData.MODE_STAGE_ID)).Length;
			bestText.spriteName = "ui_background_stage";
			bestLabel.text = Mathf.Min(nextStage + 1, stageCount).ToString();
			_isStageAllClear = scoreData.isStageClear && nextStage >= stageCount;
		}
		else
		{
			bestText.spriteName = "ui_background_best";
			bestLabel.text = gameData.playData.bestScore.ToString();
		}

		retryButton.spriteName = _isReadyBonus ? "ui_result_button_bonus" : "ui_result_button_retry";
		// A stage clear has played its own sound.
		if(!scoreData.isStageClear)
		{
			gameData.getMainGame().playGameOverSound();
		}

		StopAllCoroutines();
		StartCoroutine(_checkUnlock());
	}

	/// <summary>
	/// Back to the main menu, which puts the map before a bonus run back.
	/// </summary>
	public void onSelectHome()
	{
		_closeUnlockCheck();
		GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN).GetComponent<MainUIManager>().activeMenu(GameData.MENU_TYPE.MAIN);
	}

	/// <summary>
	/// Another run; with the bonus count full, the bonus run.
	/// </summary>
	public void onSelectRetry()
	{
		_closeUnlockCheck();
		if(_isReadyBonus)
		{
			_startBonusRun();
		}
		else
		{
			GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN).GetComponent<MainUIManager>().activeMenu(GameData.MENU_TYPE.GAME);
		}
	}

	public void onSelectMissionClose()
	{
		missionPanel.SetActive(false);
		_isShowResultMission = false;
	}

	#endregion

	#region PRIVATE_FUNCTION

	/// <summary>
	/// Train exp (tails reaching their level open) and best, then the player's best.
	/// </summary>
	private void _updateRunData(GameData.ScoreData scoreData, bool isStageMode)
	{
		GameData gameData = GameData.getInstance();
		GameData.TRAIN_ID trainID = gameData.selectedTrain;

		_unlockTailList.AddRange(gameData.addTrainExp(trainID, scoreData.score));
		if(scoreData.score > gameData.getTrainData(trainID).bestScore)
		{
			gameData.updateTrainData(trainID, null, null, null, null, scoreData.score, false);
		}

		_updateBestScore(scoreData, isStageMode);
	}

	/// <summary>
	/// The player's best in normal mode, bonus runs included.
	/// </summary>
	private void _updateBestScore(GameData.ScoreData scoreData, bool isStageMode)
	{
		GameData gameData = GameData.getInstance();
		if(!isStageMode && scoreData.score > gameData.playData.bestScore)
		{
			gameData.playData.bestScore = scoreData.score;
			SaveData.getInstance().setData(SaveData.SAVE_DATA.BEST_SCORE, gameData.playData.bestScore.ToString());
			bestNew.SetActive(true);
			AchievementManager.getInstance().setScore(gameData.playData.bestScore);
		}
	}

	/// <summary>
	/// Counts the run in the missions; when any mission moved, its progress is shown over the result.
	/// </summary>
	private void _updateMission(GameData.ScoreData scoreData)
	{
		GameData gameData = GameData.getInstance();
		string before = string.Join("|", gameData.missionStringDataList.ToArray());
		gameData.updateMissionResult(scoreData.score, scoreData.medalType);

		if(before == string.Join("|", gameData.missionStringDataList.ToArray())) return;

		string text = string.Empty;
		for(int i = 0; i < gameData.missionStringDataList.Count; i++)
		{
			GameData.MissionInfo missionInfo = gameData.getMissionInfo(i);
			if(i > 0) text += "\n";
			text += LanguageManager.getInstance().getMissionText(missionInfo) + " (" + missionInfo.nowCount + "/" + missionInfo.conditionCount + ")";
		}
		missionLabel.text = text;
		missionPanel.SetActive(true);
		_isShowResultMission = true;
	}

	/// <summary>
	/// The run's tail cars started from the saved count (MainGame seeds tailCount with it), so the
	/// run's total is the new count. Stage runs leave the count as it was.
	/// </summary>
	private void _updateBonusCount(GameData.ScoreData scoreData, bool isStageMode)
	{
		GameData gameData = GameData.getInstance();
		if(!isStageMode)
		{
			gameData.playData.bonusTotalCount = Mathf.Min(scoreData.tailCount, gameData.MAX_BONUS_TAIL);
			SaveData.getInstance().setData(SaveData.SAVE_DATA.BONUS_TOTAL_COUNT, gameData.playData.bonusTotalCount.ToString());
		}

		_isReadyBonus = gameData.playData.bonusTotalCount >= gameData.MAX_BONUS_TAIL;
		bonusCountLabel.text = gameData.playData.bonusTotalCount + "/" + gameData.MAX_BONUS_TAIL;
	}

	/// <summary>
	/// The bonus run used the full count: it starts again from 0. Its coins are already counted;
	/// the bonus popup offers a video that doubles them.
	/// </summary>
	private void _updateBonusResult(GameData.ScoreData scoreData)
	{
		GameData gameData = GameData.getInstance();
		gameData.playData.bonusTotalCount = 0;
		SaveData.getInstance().setData(SaveData.SAVE_DATA.BONUS_TOTAL_COUNT, "0");
		bonusCountLabel.text = "0/" + gameData.MAX_BONUS_TAIL;

		bonusPopup.SetActive(true);
		bonusPopup.GetComponent<ResultBonusPopupManager>().initBonusPopup(scoreData.coinCount);
		_isShowResultMission = true;
	}

	/// <summary>
	/// Runs as activeMenu(GAME) does, but keeps the bonus map, which activeMenu would put back.
	/// </summary>
	private void _startBonusRun()
	{
		GameData gameData = GameData.getInstance();
		IMainGame mainGame = gameData.getMainGame();

		gameData.beforeSelectedMap = gameData.selectedMap;
		gameData.selectedMap = GameData.MAP_ID.bonus;
		gameData.menuType = GameData.MENU_TYPE.GAME;

		mainGame.getMainUI(GameData.MAIN_UI.MAIN).SetActive(false);
		mainGame.getMainUI(GameData.MAIN_UI.RESULT).SetActive(false);
		mainGame.getMainUI(GameData.MAIN_UI.GAME_TOP).SetActive(true);
		mainGame.startGame();
		gameData.isStartGame = true;
	}

	private void _clearUnlock()
	{
		_unlockTailList.Clear();
		_unlockTrainList.Clear();
		_unlockMapList.Clear();
		_isUnlockStageMode = false;
		_isStageAllClear = false;
	}

	private void _closeUnlockCheck()
	{
		StopAllCoroutines();
		_clearUnlock();
	}

	/// <summary>
	/// After MainGame's totals: trains whose mission is met, maps whose total score goal the run
	/// passed, the stage mode when the best passed UNLOCK_STAGE_MODE, and all stages cleared.
	/// </summary>
	private IEnumerator _checkUnlock()
	{
		yield return null;

		GameData gameData = GameData.getInstance();
		_unlockTrainList.AddRange(gameData.checkUnlockTrain());

		foreach(KeyValuePair<string, GameData.MapInfo> item in gameData.mapInfoDic)
		{
			if(item.Value.missionType == GameData.MAP_MISSION.TOTAL
				&& _beforeTotalScore < item.Value.maxExp
				&& gameData.isUnlockMap(item.Value.mapID))
			{
				_unlockMapList.Add(item.Value.mapID);
			}
		}

		if(_beforeBestScore < gameData.UNLOCK_STAGE_MODE && gameData.playData.bestScore >= gameData.UNLOCK_STAGE_MODE)
		{
			_isUnlockStageMode = true;
			gameData.updateOnOff(GameData.ONOFF_ID.IS_NEW_MODE, true, true);
		}

		_showNextUnlock();
	}

	/// <summary>
	/// One unlock popup at a time; closing one opens the next.
	/// </summary>
	private void _showNextUnlock()
	{
		IMainGame mainGame = GameData.getInstance().getMainGame();

		if(_unlockTrainList.Count > 0)
		{
			GameData.TRAIN_ID trainID = _unlockTrainList[0];
			_unlockTrainList.RemoveAt(0);
			mainGame.showUnlockPopup(GameData.UNLOCK_TYPE.TRAIN, trainID, null, null, _showNextUnlock);
		}
		else if(_unlockTailList.Count > 0)
		{
			GameData.TAIL_ID tailID = _unlockTailList[0];
			_unlockTailList.RemoveAt(0);
			mainGame.showUnlockPopup(GameData.UNLOCK_TYPE.TAIL, null, tailID, null, _showNextUnlock);
		}
		else if(_unlockMapList.Count > 0)
		{
			GameData.MAP_ID mapID = _unlockMapList[0];
			_unlockMapList.RemoveAt(0);
			mainGame.showUnlockPopup(GameData.UNLOCK_TYPE.MAP, null, null, mapID, _showNextUnlock);
		}
		else if(_isUnlockStageMode)
		{
			_isUnlockStageMode = false;
			mainGame.showUnlockPopup(GameData.UNLOCK_TYPE.STAGE_MODE, null, null, null, _showNextUnlock);
		}
		else if(_isStageAllClear)
		{
			_isStageAllClear = false;
			mainGame.showUnlockPopup(GameData.UNLOCK_TYPE.STAGE_ALLCLEAR, null, null, null, _showNextUnlock);
		}
	}

	#endregion
}
