/*
 * Gives the player a reward and plays its opening: initRewardPopup adds the count to the matching
 * total in GameData's play data, sets the icon and label, and restarts the background's scale
 * tween with a timer that flips isCompleteOpen after OPEN_TIME. While active, the popup is listed
 * once in GameData's popupTypeList. onSelectClose stops the timer and hides the popup.
 */
using UnityEngine;

/// <summary>
/// Reward announcement for a mission or the daily attendance. Opening gives the reward at once
/// (coins, gems, dash or PvP tickets) and saves it; the popup only shows what was given.
/// </summary>
public class RewardPopupManager : MonoBehaviour
{
	public GameObject	rewardBg;
	public UISprite		rewardIcon;
	public UILabel		countLabel;

	private const float OPEN_TIME = 0.5f;

	private bool		_isCompleteOpen = false;

	public bool isCompleteOpen
	{
		get { return _isCompleteOpen; }
	}

	#region POPUP
	void OnEnable()
	{
		if(!GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.REWARD_POPUP))
		{
			GameData.getInstance().popupTypeList.Add(GameData.POPUP_TYPE.REWARD_POPUP);
		}
	}

	void OnDisable()
	{
		if(GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.REWARD_POPUP))
		{
			GameData.getInstance().popupTypeList.Remove(GameData.POPUP_TYPE.REWARD_POPUP);
		}
	}
	#endregion

	#region PUBLIC_FUNCTION

	public void initRewardPopup(GameData.REWARD_TYPE rewardType, int count)
	{
		// Resetting the flag and cancelling the earlier timer keeps a popup reopened within
		// OPEN_TIME from being marked open by the previous call.
		_isCompleteOpen = false;
		CancelInvoke("completeOpenPopup");

		rewardBg.GetComponent<TweenScale>().enabled = true;
		// Enabling the tween and resetting it replays the scale from its start on every opening.
		rewardBg.GetComponent<TweenScale>().ResetToBeginning();
		// The scale tween takes OPEN_TIME; closing by the back key waits for it.
		Invoke("completeOpenPopup", OPEN_TIME);

		countLabel.text = "x" + count;

		// A reward type not matched below only changes the count label; the icon keeps its last
		// sprite and nothing is added.
		if(rewardType == GameData.REWARD_TYPE.COIN)
		{
			rewardIcon.spriteName = "ui_reward_coin";
			GameData.getInstance().playData.coinCount += count;
			GameData.getInstance().updateCoinCount(true);
		}
		else if(rewardType == GameData.REWARD_TYPE.GEM)
		{
			rewardIcon.spriteName = "ui_reward_gem";
			GameData.getInstance().playData.gemCount += count;
			GameData.getInstance().updateGemCount(true);
		}
		else if(rewardType == GameData.REWARD_TYPE.DASH_TICKET)
		{
			rewardIcon.spriteName = "ui_reward_dash_ticket";
			GameData.getInstance().playData.dashTicket += count;
			SaveData.getInstance().setData(SaveData.SAVE_DATA.DASH_TICKET, GameData.getInstance().playData.dashTicket.ToString());
			// Tickets are staged and the whole save file is rewritten at once.
			SaveData.getInstance().updateSaveData();
		}
		else if(rewardType == GameData.REWARD_TYPE.PVP_TICKET)
		{
			rewardIcon.spriteName = "ui_reward_pvp_ticket";
			GameData.getInstance().playData.pvpTicket += count;
			SaveData.getInstance().setData(SaveData.SAVE_DATA.PVP_TICKET, GameData.getInstance().playData.pvpTicket.ToString());
			SaveData.getInstance().updateSaveData();
		}
	}

	public void completeOpenPopup()
	{
		_isCompleteOpen = true;
	}

	public void onSelectClose()
	{
		// Cancelling first means a timer from this opening cannot set isCompleteOpen after the
		// close.
		CancelInvoke("completeOpenPopup");
		gameObject.SetActive(false);
	}

	#endregion
}
