/*
 * Shows the end-of-game coin bonus and offers a video ad that doubles it. initBonusPopup stores
 * the base amount and shows the video button only if a video is ready. onSelectBonusVideo logs to
 * both analytics services and plays the ad, and a completed view credits the bonus once more.
 */
using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;

public class ResultBonusPopupManager : MonoBehaviour {
	public UILabel coinLabel;
	public GameObject videoButton;

	//==================================================
	// VARIABLE
	//==================================================
	private int _coinCount;
	//==================================================
	// METHOD
	//==================================================
	private void Start() {
	}

	public void initBonusPopup(int coinCount) {
		coinLabel.text = coinCount + "";
		_coinCount = coinCount;

		if(GameData.getInstance().getIsReadyVideo()) {
			videoButton.SetActive(true);
		} else {
			videoButton.SetActive(false);
		}
	}

	//==================================================
	// BUTTON METHOD
	//==================================================
	public void onSelectBonusVideo() {
		// Both analytics events are sent before the ad plays, whether or not it completes.
		AnalyticsManager.getInstance().sendFirebase(AnalyticsManager.ANALYTICS_CATEGORY.ads, 
													AnalyticsManager.ANALYTICS_ACTION.video, 
													AnalyticsManager.ANALYTICS_LABEL.result_bonus);
		AnalyticsManager.getInstance().sendGoogleAnalytics(	AnalyticsManager.ANALYTICS_CATEGORY.ads, 
															AnalyticsManager.ANALYTICS_ACTION.video, 
															AnalyticsManager.ANALYTICS_LABEL.result_bonus);
		GameData.getInstance().showVideoAds(_completeShowVideo);
	}

	/// <summary>
	/// Example: a base of 30 shows 60 and adds 30 more coins. The button is then hidden so the
	/// bonus isn't offered again. An incomplete view changes nothing.
	/// </summary>
	private void _completeShowVideo(bool isComplete) {
		if(isComplete) {
			coinLabel.text = (_coinCount * 2) + "";
			GameData.getInstance().playData.coinCount += _coinCount;
			GameData.getInstance().updateCoinCount();
			videoButton.SetActive(false);
		}
	}
}
