using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Daily attendance popup, made from a prefab by the main menu when the day has changed. The day's
/// reward (a seven-day round of coins, gems on the seventh) is given once a day and saved; trains
/// and maps that unlock by attendance days are unlocked and announced. Closing destroys it.
/// </summary>
public class AttendPopupManager : MonoBehaviour
{
	public UILabel		dayLabel;
	public UISprite		rewardIcon;
	public UILabel		rewardLabel;

	private static readonly int[] DAY_COIN_REWARD = { 100, 150, 200, 250, 300, 400 };
	private const int	WEEK_GEM_REWARD = 10;

	private List<GameData.TRAIN_ID>	_unlockTrainList = new List<GameData.TRAIN_ID>();
	private List<GameData.MAP_ID>	_unlockMapList = new List<GameData.MAP_ID>();

	#region POPUP
	void OnEnable()
	{
		if(!GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.ATTEND_POPUP))
		{
			GameData.getInstance().popupTypeList.Add(GameData.POPUP_TYPE.ATTEND_POPUP);
		}
	}

	void OnDisable()
	{
		if(GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.ATTEND_POPUP))
		{
			GameData.getInstance().popupTypeList.Remove(GameData.POPUP_TYPE.ATTEND_POPUP);
		}
	}
	#endregion

	#region PUBLIC_FUNCTION

	/// <summary>
	/// accessDate, the count of days played, was raised by the main menu before this call.
	/// </summary>
	public void updateAttendPopup()
	{
		int date = GameData.getInstance().getNowDay();
		if(date == GameData.getInstance().playData.attendDate)
		{
			Destroy(gameObject);
			return;
		}

		int accessDate = Mathf.Max(1, GameData.getInstance().playData.accessDate);
		int dayOfWeek = (accessDate - 1) % 7;
		dayLabel.text = LanguageManager.getInstance().getAttendDay(accessDate);

		if(dayOfWeek < DAY_COIN_REWARD.Length)
		{
			rewardIcon.spriteName = "ui_reward_coin";
			rewardLabel.text = "x" + DAY_COIN_REWARD[dayOfWeek];
			GameData.getInstance().playData.coinCount += DAY_COIN_REWARD[dayOfWeek];
			GameData.getInstance().updateCoinCount(false);
		}
		else
		{
			rewardIcon.spriteName = "ui_reward_gem";
			rewardLabel.text = "x" + WEEK_GEM_REWARD;
			GameData.getInstance().playData.gemCount += WEEK_GEM_REWARD;
			GameData.getInstance().updateGemCount(false);
		}

		GameData.getInstance().playData.attendDate = date;
		SaveData.getInstance().setData(SaveData.SAVE_DATA.ATTEND_DATE, date.ToString());
		// one write for the reward and the day
		SaveData.getInstance().updateSaveData();
		GameData.getInstance().getMainGame().playBuySound();

		_checkAttendUnlock(accessDate);
	}

	public void onSelectClose()
	{
		Destroy(gameObject);
		_showNextUnlock();
	}

	#endregion

	#region PRIVATE_FUNCTION

	/// <summary>
	/// Trains whose mission is now met (attendance days among them) are given; an attendance map
	/// opens on the day that reaches its maxExp.
	/// </summary>
	private void _checkAttendUnlock(int accessDate)
	{
		_unlockTrainList.AddRange(GameData.getInstance().checkUnlockTrain());

		foreach(KeyValuePair<string, GameData.MapInfo> item in GameData.getInstance().mapInfoDic)
		{
			if(item.Value.missionType == GameData.MAP_MISSION.ATTEND && accessDate == item.Value.maxExp)
			{
				_unlockMapList.Add(item.Value.mapID);
			}
		}
	}

	/// <summary>
	/// The unlocks are announced one after another, after the attendance popup.
	/// </summary>
	private void _showNextUnlock()
	{
		if(_unlockTrainList.Count > 0)
		{
			GameData.TRAIN_ID trainID = _unlockTrainList[0];
			_unlockTrainList.RemoveAt(0);
			GameData.getInstance().getMainGame().showUnlockPopup(GameData.UNLOCK_TYPE.TRAIN, trainID, null, null, _showNextUnlock);
		}
		else if(_unlockMapList.Count > 0)
		{
			GameData.MAP_ID mapID = _unlockMapList[0];
			_unlockMapList.RemoveAt(0);
			GameData.getInstance().getMainGame().showUnlockPopup(GameData.UNLOCK_TYPE.MAP, null, null, mapID, _showNextUnlock);
		}
	}

	#endregion
}
