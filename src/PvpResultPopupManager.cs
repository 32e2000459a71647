/*
 * Builds the post-match PvP result popup and tracks the rematch exchange. initPvpResultPopup runs
 * once per activation, because the guard is cleared in OnDisable. It shows win, lose or out texts
 * with looping animations, pays coins and mission progress on non-friend wins, updates session and
 * saved win/loss counts, adds the match score to total score, saves, then fills both players'
 * icons, names and tiers from GPGSManager. _resultState starts at REQUEST_WATING. requestRematch
 * and rematchEnemy move it onward only from there. Either leave call locks it at ENEMY_LEAVE,
 * after which leavePlayer, leaveEnemy, rematchEnemy and requestRematch all return early. The
 * buttons send the player home or ask for a rematch when tickets remain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;

public class PvpResultPopupManager : MonoBehaviour {
	/// <summary>
	/// Rematch states. ENEMY_LEAVE is set by both leavePlayer and leaveEnemy, so it means either
	/// side left.
	/// </summary>
	public enum PVP_RESULT_STATE {
		REQUEST_WATING,
		SEND_REMATCH,
		ENEMY_REMATCH,
		ENEMY_LEAVE
	}

	public UILabel stageLabel;
	public UILabel resultLabel;
	public UILabel pvpTicketLabel;

	public UISprite playerResult;
	public UISprite playerIcon;
	public UISprite playerTier;
	public GameObject playerWinAnimation;
	public GameObject playerLoseAnimation;
	public UILabel playerNameLabel;
	public UISprite playerRewardIcon;
	public UILabel playerRewardLabel;

	public UISprite enemyResult;
	public UISprite enemyIcon;
	public UISprite enemyTier;
	public GameObject enemyWinAnimation;
	public GameObject enemyLoseAnimation;
	public UILabel enemyNameLabel;
	public UISprite enemyRewardIcon;
	public UILabel enemyRewardLabel;

	public GameObject rematchButton;
	public UISprite rematchButtonText;
	public GameObject rematchPvpTicketPanel;

	public GameObject descriptionLabel;

	private PVP_RESULT_STATE _resultState;
	private string _winAniName = "ui_pvp_effect_win";
	private string _loseAniName = "ui_pvp_effect_lose";
	/// <summary>
	/// Keeps rewards and counters from being applied twice while the popup stays active. OnDisable
	/// resets it.
	/// </summary>
	private bool _isActivePvpResult = false;
	private bool _isNeedPvpTicketAction = false;

	//==================================================
	// METHOD
	//==================================================
	private void OnEnable() {
	}

	private void OnDisable() {
		_isActivePvpResult = false;
	}

	/// <summary>
	/// isDisconnectPlayer is read only on a loss and isDisconnectEnemy only on a win. Each swaps
	/// the losing side's text to the "out" sprite.
	/// </summary>
	public void initPvpResultPopup(int stageLevel, bool isWin, bool isDisconnectPlayer = false, bool isDisconnectEnemy = false) {
		if(_isActivePvpResult) return;
		_isActivePvpResult = true;

		// The clips must be registered before playAnimationLoop is called on them below.
		_setAnimation();

		// Each showing starts a fresh rematch exchange, clearing any ENEMY_LEAVE from the last
		// one.
		_resultState = PVP_RESULT_STATE.REQUEST_WATING;

		stageLabel.text = stageLevel + "";
		_sendGoogleAnalyticsPvpStageLevel(stageLevel);

		// All four animations are hidden, and then exactly one win/lose pair is enabled below.
		playerWinAnimation.SetActive(false);
		playerLoseAnimation.SetActive(false);
		enemyWinAnimation.SetActive(false);
		enemyLoseAnimation.SetActive(false);

		// The normal rematch sprite is restored before _updatePvpTicket runs, because that call
		// may switch it to the off sprite at zero tickets.
		rematchButton.GetComponent<UISprite>().spriteName = "ui_pvp_button_rematch";

		if(LanguageManager.getInstance().languageType == LanguageManager.LANGUAGE_TYPE.KOREAN) {
			rematchButtonText.spriteName = "ui_pvp_button_text_rematch_kr";
		} else {
			rematchButtonText.spriteName = "ui_pvp_button_text_rematch_en";
		}

		_updatePvpTicket();
		_initPvpTicketLabel();

		descriptionLabel.SetActive(false);

		// Friend matches hide the ticket cost panel and place the button text at y 2.5 instead of
		// y 8.
		if(GPGSManager.getInstance().pvpData.isFriendPvp) {
			rematchPvpTicketPanel.SetActive(false);
			rematchButtonText.transform.localPosition = new Vector3(-5, 2.5f, 0);
		} else {
			rematchPvpTicketPanel.SetActive(true);
			rematchButtonText.transform.localPosition = new Vector3(-5, 8f, 0);
		}

		GameData.getInstance().getMainGame().playGameOverSound();

		if(isWin) {
			playerResult.spriteName = "ui_pvp_text_win";
			enemyResult.spriteName = "ui_pvp_text_lose";

			if(isDisconnectEnemy) {
				enemyResult.spriteName = "ui_pvp_text_out";
			}

			playerWinAnimation.SetActive(true);
			enemyLoseAnimation.SetActive(true);

			playerWinAnimation.GetComponent<AnimationManager>().playAnimationLoop(_winAniName);
			enemyLoseAnimation.GetComponent<AnimationManager>().playAnimationLoop(_loseAniName);

			// A friend win shows 0 reward and gives no coins or mission progress.
			if(GPGSManager.getInstance().pvpData.isFriendPvp) {
				playerRewardLabel.text = "0";
			} else {
				playerRewardLabel.text = GPGSManager.getInstance().PVP_REWARD + "";

				GameData.getInstance().updateMissionPvpWin();
				GameData.getInstance().playData.coinCount += GPGSManager.getInstance().PVP_REWARD;
				GameData.getInstance().updateCoinCount();
			}
			enemyRewardLabel.text = "0";

			// The pvpData counts feed resultLabel as wins:losses, for example 2:1. The playData
			// counts are lifetime totals and are saved.
			GPGSManager.getInstance().pvpData.playerWinCount++;

			GameData.getInstance().playData.pvpWinCount++;
			SaveData.getInstance().setData(SaveData.SAVE_DATA.PVP_WIN_COUNT, GameData.getInstance().playData.pvpWinCount + "");
		} else {
			playerResult.spriteName = "ui_pvp_text_lose";
			if(isDisconnectPlayer) {
				playerResult.spriteName = "ui_pvp_text_out";
			}

			enemyResult.spriteName = "ui_pvp_text_win";

			playerLoseAnimation.SetActive(true);
			enemyWinAnimation.SetActive(true);

			playerLoseAnimation.GetComponent<AnimationManager>().playAnimationLoop(_loseAniName);
			enemyWinAnimation.GetComponent<AnimationManager>().playAnimationLoop(_winAniName);

			playerRewardLabel.text = "0";
			if(GPGSManager.getInstance().pvpData.isFriendPvp) {
				enemyRewardLabel.text = "0";
			} else {
				enemyRewardLabel.text = GPGSManager.getInstance().PVP_REWARD + "";
			}
			
			GPGSManager.getInstance().pvpData.playerLoseCount++;

			GameData.getInstance().playData.pvpLoseCount++;
			SaveData.getInstance().setData(SaveData.SAVE_DATA.PVP_LOSE_COUNT, GameData.getInstance().playData.pvpLoseCount + "");
		}

		// The match score goes into total score on both win and loss. The single updateSaveData
		// call follows the win or loss count and total score being set.
		GameData.getInstance().playData.totalScore += GameData.getInstance().getMainGame().getScore();
		SaveData.getInstance().setData(SaveData.SAVE_DATA.TOTAL_SCORE, GameData.getInstance().playData.totalScore + "");
		SaveData.getInstance().updateSaveData();

		GPGSManager.PlayerInfo playerInfo = GPGSManager.getInstance().playerInfo;
		GPGSManager.PlayerInfo enemyInfo = GPGSManager.getInstance().enemyInfo;

		resultLabel.text = GPGSManager.getInstance().pvpData.playerWinCount + ":" + GPGSManager.getInstance().pvpData.playerLoseCount;

		playerIcon.spriteName = "ui_character_icon_" + GameData.getInstance().selectedTrain;
		playerNameLabel.text = playerInfo.name;
		// Uses the win count already incremented above, so a win that reaches a new tier shows
		// that tier at once.
		playerTier.spriteName = "ui_pvp_level" + GPGSManager.getInstance().getPvpTierLevel(GameData.getInstance().playData.pvpWinCount);

		enemyIcon.spriteName = "ui_character_icon_" + enemyInfo.trainID;
		enemyNameLabel.text = enemyInfo.name;
		// The enemy's tier uses the win count reported in enemyInfo.
		enemyTier.spriteName = "ui_pvp_level" + GPGSManager.getInstance().getPvpTierLevel(GPGSManager.getInstance().enemyInfo.winCount);
	}

	/// <summary>
	/// Any level other than NORMAL or HARD reports as easy. The stage level is sent as the label
	/// string.
	/// </summary>
	private void _sendGoogleAnalyticsPvpStageLevel(int stageLevel) {
		GPGSManager.PVP_LEVEL pvpLevel = GPGSManager.getInstance().pvpData.pvpLevel;

		AnalyticsManager.ANALYTICS_ACTION pvpAction = AnalyticsManager.ANALYTICS_ACTION.pvp_level_easy;
		if(pvpLevel == GPGSManager.PVP_LEVEL.NORMAL) {
			pvpAction = AnalyticsManager.ANALYTICS_ACTION.pvp_level_normal;
		} else if(pvpLevel == GPGSManager.PVP_LEVEL.HARD) {
			pvpAction = AnalyticsManager.ANALYTICS_ACTION.pvp_level_hard;
		}

		AnalyticsManager.getInstance().sendGoogleAnalytics(AnalyticsManager.ANALYTICS_CATEGORY.pvp_level, pvpAction, stageLevel + "");
	}

	/// <summary>
	/// Zero tickets only greys out the rematch sprite. onSelectRematch does its own ticket check.
	/// </summary>
	private void _updatePvpTicket() {
		int nowPvpTicket = GameData.getInstance().playData.pvpTicket;
		pvpTicketLabel.text = "" + nowPvpTicket;

		if(nowPvpTicket == 0) {
			rematchButton.GetComponent<UISprite>().spriteName = "ui_pvp_button_rematch_off";
		}
	}

	//==================================================
	// PRIVATE METHOD
	//==================================================
	public void runNeedPvpTicketAction() {
		if(_isNeedPvpTicketAction) return;

		_isNeedPvpTicketAction = true;

		StartCoroutine(needPvpTicketAction());
	}

	private void _initPvpTicketLabel() {
		pvpTicketLabel.color = Color.white;
		pvpTicketLabel.GetComponent<TweenColor>().enabled = false;

		_isNeedPvpTicketAction = false;
	}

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
	/// Differs from leaveEnemy only in the message and log. Both disable rematch and set
	/// ENEMY_LEAVE permanently for this showing.
	/// </summary>
	public void leavePlayer() {
		if(_resultState == PVP_RESULT_STATE.ENEMY_LEAVE) return;

		descriptionLabel.SetActive(true);
		descriptionLabel.GetComponent<UILabel>().text = LanguageManager.getInstance().getPlayerLeaveRoom();

		Debug.Log("GPGS PVP RESULT LEAVE PLAYER");

		rematchButton.GetComponent<UISprite>().spriteName = "ui_pvp_button_rematch_off";
		_resultState = PVP_RESULT_STATE.ENEMY_LEAVE;
	}

	public void leaveEnemy() {
		if(_resultState == PVP_RESULT_STATE.ENEMY_LEAVE) return;

		descriptionLabel.SetActive(true);
		descriptionLabel.GetComponent<UILabel>().text = LanguageManager.getInstance().getEnemyLeaveRoom();

		Debug.Log("GPGS PVP RESULT LEAVE ENEMY");

		rematchButton.GetComponent<UISprite>().spriteName = "ui_pvp_button_rematch_off";
		_resultState = PVP_RESULT_STATE.ENEMY_LEAVE;
	}

	/// <summary>
	/// The opponent's request is shown only if the player has not already sent one. In SEND_REMATCH
	/// nothing changes.
	/// </summary>
	public void rematchEnemy() {
		if(_resultState == PVP_RESULT_STATE.ENEMY_LEAVE) return;

		if(_resultState == PVP_RESULT_STATE.REQUEST_WATING) {
			descriptionLabel.SetActive(true);
			descriptionLabel.GetComponent<UILabel>().text = LanguageManager.getInstance().getResponseRematch();
			_resultState = PVP_RESULT_STATE.ENEMY_REMATCH;

			Debug.Log("GPGS PVP RESULT REMATCH ENEMY");
		}
	}

	/// <summary>
	/// The text and state change only from REQUEST_WATING. The request to GPGSManager is sent on
	/// every call that is not blocked by ENEMY_LEAVE, whenever the match state is
	/// COMPLETE_RESULT_POPUP.
	/// </summary>
	public void requestRematch() {
		if(_resultState == PVP_RESULT_STATE.ENEMY_LEAVE) return;

		if(_resultState == PVP_RESULT_STATE.REQUEST_WATING) {
			descriptionLabel.SetActive(true);
			descriptionLabel.GetComponent<UILabel>().text = LanguageManager.getInstance().getRequestRematch();
			_resultState = PVP_RESULT_STATE.SEND_REMATCH;
		}

		Debug.Log("GPGS PVP RESULT REQUEST REMATCH");

		if(GPGSManager.getInstance().pvpData.pvpState == GPGSManager.PVP_STATE.COMPLETE_RESULT_POPUP) {
			GPGSManager.getInstance().sendRequestRematch();
		}
	}
	//==================================================
	// BUTTON METHOD
	//==================================================
	public void onSelectHome() {
		// Shows an interstitial when either the time since the last one reaches the limit or the
		// play count reaches its cap. Example: started at 100s, now 310s, limit 200 gives 210 ≥
		// 200, so it shows. Counters then reset to 0 plays, a 10-play cap, a 200-second limit and
		// a start time of now.
		float elapsedTime = Time.time - GameData.getInstance().playData.pvpInterstitialStartTime;
		if(elapsedTime >= GameData.getInstance().playData.pvpMaxInterstitialTime ||
			GameData.getInstance().playData.pvpPlayCount >= GameData.getInstance().playData.pvpMaxPlayCount) {

			GameData.getInstance().getMainGame().showInterstitial();

			GameData.getInstance().playData.pvpPlayCount = 0;
			GameData.getInstance().playData.pvpMaxPlayCount = 10;
			GameData.getInstance().playData.pvpMaxInterstitialTime = 200f;
			GameData.getInstance().playData.pvpInterstitialStartTime = Time.time;
		}

		// Disconnects from the match before switching back to the main menu.
		GPGSManager.getInstance().disconnectPlayer();

		GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN).GetComponent<MainUIManager>().activeMenu(GameData.MENU_TYPE.MAIN);
	}

	public void onSelectRematch() {
		// With tickets, isUsePvpTicket is cleared and a rematch is requested. With none, the
		// ticket label flashes.
		if(GameData.getInstance().playData.pvpTicket > 0) {
			GPGSManager.getInstance().pvpData.isUsePvpTicket = false;
			requestRematch();
		} else {
			runNeedPvpTicketAction();
		}
	}

	/// <summary>
	/// Registers each of the four animators' clips only when missing, so repeated showings don't
	/// register them again.
	/// </summary>
	private void _setAnimation() {
		string winAniName = _winAniName;
		string loseAniName = _loseAniName;

		if(!playerWinAnimation.GetComponent<AnimationManager>().existAnimationName(winAniName)) {
			playerWinAnimation.GetComponent<AnimationManager>().setAnimation(AnimationManager.SPRITE_TYPE.NGUI, winAniName, 5, 0.15f, false);
		}
		if(!playerLoseAnimation.GetComponent<AnimationManager>().existAnimationName(loseAniName)) {
			playerLoseAnimation.GetComponent<AnimationManager>().setAnimation(AnimationManager.SPRITE_TYPE.NGUI, loseAniName, 4, 0.15f, false);
		}
		if(!enemyWinAnimation.GetComponent<AnimationManager>().existAnimationName(winAniName)) {
			enemyWinAnimation.GetComponent<AnimationManager>().setAnimation(AnimationManager.SPRITE_TYPE.NGUI, winAniName, 5, 0.15f, false);
		}
		if(!enemyLoseAnimation.GetComponent<AnimationManager>().existAnimationName(loseAniName)) {
			enemyLoseAnimation.GetComponent<AnimationManager>().setAnimation(AnimationManager.SPRITE_TYPE.NGUI, loseAniName, 4, 0.15f, false);
		}
	}
}
