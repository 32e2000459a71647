using UnityEngine;
using System;

/// <summary>
/// Mission popup: the three current missions with their progress and coin reward. A completed
/// mission's reward button gives the reward through the reward popup, and the mission is replaced
/// by a new one.
/// </summary>
public class MissionManager : MonoBehaviour
{
	public UILabel		mission1Label;
	public UISprite		mission1Gauge;
	public UILabel		mission1RewardLabel;
	public GameObject	mission1RewardButton;

	public UILabel		mission2Label;
	public UISprite		mission2Gauge;
	public UILabel		mission2RewardLabel;
	public GameObject	mission2RewardButton;

	public UILabel		mission3Label;
	public UISprite		mission3Gauge;
	public UILabel		mission3RewardLabel;
	public GameObject	mission3RewardButton;

	#region POPUP
	void OnEnable()
	{
		if(!GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.MISSION))
		{
			GameData.getInstance().popupTypeList.Add(GameData.POPUP_TYPE.MISSION);
		}
	}

	void OnDisable()
	{
		if(GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.MISSION))
		{
			GameData.getInstance().popupTypeList.Remove(GameData.POPUP_TYPE.MISSION);
		}
	}
	#endregion

	#region PUBLIC_FUNCTION

	public void initMission()
	{
		_updateSlot(_getMission(0), mission1Label, mission1Gauge, mission1RewardLabel, mission1RewardButton);
		_updateSlot(_getMission(1), mission2Label, mission2Gauge, mission2RewardLabel, mission2RewardButton);
		_updateSlot(_getMission(2), mission3Label, mission3Gauge, mission3RewardLabel, mission3RewardButton);
	}

	/// <summary>
	/// The reward button of mission 1, 2 or 3; a mission not yet complete gives nothing. The done
	/// mission is replaced by the same kind with a doubled goal (saved), the main menu's new mark
	/// follows, and the reward popup gives MISSION_REWARD_COIN coins.
	/// </summary>
	public void onSelectReward(string missionNumber)
	{
		int index = Convert.ToInt32(missionNumber) - 1;
		GameData.MissionInfo missionInfo = _getMission(index);
		if(missionInfo == null || !missionInfo.isComplete())
		{
			return;
		}

		GameData.getInstance().setMissionInfo(index, new GameData.MissionInfo(missionInfo.type, missionInfo.condition, missionInfo.conditionCount * 2, 0, 0));
		SaveData.getInstance().updateSaveData();
		GameData.getInstance().checkMissionComplete();

		GameData.getInstance().getMainGame().showRewardPopup(GameData.REWARD_TYPE.COIN, GameData.getInstance().MISSION_REWARD_COIN);
		initMission();
	}

	public void onSelectClose()
	{
		gameObject.SetActive(false);
	}

	#endregion

	#region PRIVATE_FUNCTION

	private GameData.MissionInfo _getMission(int index)
	{
		if(index < 0 || index >= GameData.getInstance().missionStringDataList.Count) return null;
		return GameData.getInstance().getMissionInfo(index);
	}

	private void _updateSlot(GameData.MissionInfo missionInfo, UILabel label, UISprite gauge, UILabel rewardLabel, GameObject rewardButton)
	{
		if(missionInfo == null)
		{
			label.text = string.Empty;
			gauge.fillAmount = 0f;
			rewardLabel.text = string.Empty;
			rewardButton.SetActive(false);
			return;
		}

		int nowCount = Mathf.Min(missionInfo.nowCount, missionInfo.conditionCount);
		label.text = LanguageManager.getInstance().getMissionText(missionInfo) + " (" + nowCount + "/" + missionInfo.conditionCount + ")";
		gauge.fillAmount = missionInfo.conditionCount > 0 ? (float)nowCount / missionInfo.conditionCount : 1f;
		rewardLabel.text = "x" + GameData.getInstance().MISSION_REWARD_COIN;
		rewardButton.SetActive(missionInfo.isComplete());
	}

	#endregion
}
