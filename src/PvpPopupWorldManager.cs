/*
 * Sets up the world-match PvP popup from saved play data: ticket count, win/loss record, player
 * name, character and tier icons, and which difficulty buttons appear, chosen by best score. A
 * video-ad button is offered when tickets are below 99 and a video is ready. A completed view adds
 * 5 tickets, saves them and refreshes the label. runNeedPvpTicketAction flashes the ticket label
 * through its TweenColor for about half a second, and the _isNeedPvpTicketAction flag blocks
 * overlapping flashes until _initPvpTicketLabel clears it.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;

public class PvpPopupWorldManager : MonoBehaviour {
	public UILabel winCountLabel;
	public UILabel loseCountLabel;
	public UISprite icon;
	public UISprite iconTier;
	public UILabel nameLabel;
	public GameObject easyButton;
	public UISprite easyButtonText;
	public UILabel easyPvpTicketLabel;
	public GameObject normalButton;
	public UISprite normalButtonText;
	public UILabel normalPvpTicketLabel;
	public GameObject hardButton;
	public UISprite hardButtonText;
	public UILabel hardPvpTicketLabel;
	public GameObject pvpVideoButton;
	public UILabel pvpTicketLabel;

	//==================================================
	// VARIABLE
	//==================================================
	private bool _isNeedPvpTicketAction = false;
	//==================================================
	// METHOD
	//==================================================
	public void initWorldPvp(GameData.TRAIN_ID trainID) {
		updatePvpTicket();
		// Unity stops a coroutine when its object is deactivated, which can leave the flag set and
		// the label tinted. Resetting here restores white and lets a later flash start.
		_initPvpTicketLabel();
		
		pvpVideoButton.SetActive(false);

		// Both conditions must hold. At 99 or more tickets the button stays hidden even if a video
		// is ready.
		if(GameData.getInstance().playData.pvpTicket < 99 && GameData.getInstance().getIsReadyVideo()) {
			pvpVideoButton.SetActive(true);
		}

		icon.spriteName = "ui_character_icon_" + trainID;
		
		winCountLabel.text = GameData.getInstance().playData.pvpWinCount + "";
		loseCountLabel.text = GameData.getInstance().playData.pvpLoseCount + "";
		nameLabel.text = GameData.getInstance().playData.playerName;

		int bestScore = GameData.getInstance().playData.bestScore;
		// All three buttons are hidden first, so only the branch at the end decides what shows.
		easyButton.SetActive(false);
		normalButton.SetActive(false);
		hardButton.SetActive(false);

		if(LanguageManager.getInstance().languageType == LanguageManager.LANGUAGE_TYPE.KOREAN) {
			easyButtonText.spriteName = "ui_pvp_button_text_beginner_kr";
			normalButtonText.spriteName = "ui_pvp_button_text_middle_kr";
			hardButtonText.spriteName = "ui_pvp_button_text_higher_kr";
		} else {
			easyButtonText.spriteName = "ui_pvp_button_text_beginner_en";
			normalButtonText.spriteName = "ui_pvp_button_text_middle_en";
			hardButtonText.spriteName = "ui_pvp_button_text_higher_en";
		}

		// The tier comes from the lifetime win count, not from score.
		int pvpTierLevel = GPGSManager.getInstance().getPvpTierLevel(GameData.getInstance().playData.pvpWinCount);
		iconTier.spriteName = "ui_pvp_level" + pvpTierLevel;

		// Worked cases: bestScore 850 shows hard and normal, with normal shifted to x -35. 450
		// shows only normal, centred at x 0. 120 shows only easy. Easy never appears alongside the
		// others.
		if(bestScore >= 700) {
			hardButton.SetActive(true);
			normalButton.SetActive(true);
			normalButton.transform.localPosition = new Vector3(-35, -73, 0);
		} else if(bestScore >= 300) {
			normalButton.SetActive(true);
			normalButton.transform.localPosition = new Vector3(0, -73, 0);
		} else {
			easyButton.SetActive(true);
		}
	}

	public void onSelectPvpVideoButton() {
		GameData.getInstance().showVideoAds(_completeShowVideo);
	}

	/// <summary>
	/// Runs when the ad closes. When isComplete is false, no tickets are given, but button
	/// visibility is still refreshed.
	/// </summary>
	private void _completeShowVideo(bool isComplete) {
		if(isComplete) {
			// The new count is written as a string and persisted by updateSaveData before the
			// label is refreshed.
			GameData.getInstance().playData.pvpTicket += 5;
			
			// SAVEDATA UPDATE
			SaveData.getInstance().setData(SaveData.SAVE_DATA.PVP_TICKET, GameData.getInstance().playData.pvpTicket + "");
			SaveData.getInstance().updateSaveData();
			updatePvpTicket();
		}

		// Visibility here depends only on video readiness, not on the 99-ticket limit checked in
		// initWorldPvp.
		if(GameData.getInstance().getIsReadyVideo()) {
			pvpVideoButton.SetActive(true);
		} else {
			pvpVideoButton.SetActive(false);
		}
	}

	//==================================================
	// PRIVATE METHOD
	//==================================================
	public void runNeedPvpTicketAction() {
		// Ignores calls while a flash is already running.
		if(_isNeedPvpTicketAction) return;

		_isNeedPvpTicketAction = true;

		StartCoroutine(needPvpTicketAction());
	}

	private void _initPvpTicketLabel() {
		pvpTicketLabel.color = Color.white;
		pvpTicketLabel.GetComponent<TweenColor>().enabled = false;

		_isNeedPvpTicketAction = false;
	}

	/// <summary>
	/// Adds Time.deltaTime per step and waits for each fixed update. Once the total reaches 0.5
	/// seconds, it disables the tween, restores white and clears the flag.
	/// </summary>
	private IEnumerator needPvpTicketAction() {
		float nowTime = 0;

		pvpTicketLabel.GetComponent<TweenColor>().enabled = true;

		while(true) {
			if(nowTime >= 0.5f) {
				_initPvpTicketLabel();
				break;
			}

			nowTime += Time.deltaTime;
			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// Reads the live ticket count from playData, so call it after any change to pvpTicket.
	/// </summary>
	public void updatePvpTicket() {
		string nowCount = GameData.getInstance().playData.pvpTicket + "";
		pvpTicketLabel.text = nowCount;

		Debug.Log("GPGS WORLD MATCH PVP TICKET = " + nowCount);
	}
}
