using UnityEngine;
using System;

/// <summary>
/// Continue popup after a fall: pay CONTINUE_PRICE coins or watch a video to revive the train on
/// its block; closing goes on to the result. Offered once a run, when MainGame allows it.
/// </summary>
public class ContinueManager : MonoBehaviour
{
	public UILabel		scoreLabel;
	public UILabel		priceLabel;
	public UILabel		coinLabel;
	public GameObject	videoButton;

	private Action		_reviveTrain;
	private Action		_checkResult;

	#region POPUP
	void OnEnable()
	{
		if(!GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.CONTINUE))
		{
			GameData.getInstance().popupTypeList.Add(GameData.POPUP_TYPE.CONTINUE);
		}
	}

	void OnDisable()
	{
		if(GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.CONTINUE))
		{
			GameData.getInstance().popupTypeList.Remove(GameData.POPUP_TYPE.CONTINUE);
		}
	}
	#endregion

	#region PUBLIC_FUNCTION

	public void initContinuePopup(int score, Action reviveTrain, Action checkResult)
	{
		_reviveTrain = reviveTrain;
		_checkResult = checkResult;

		scoreLabel.text = score.ToString();
		priceLabel.text = GameData.getInstance().CONTINUE_PRICE.ToString();
		_updateCoinLabel();
		videoButton.SetActive(GameData.getInstance().getIsReadyVideo());
	}

	/// <summary>
	/// Pays the price and revives. Too few coins opens the coin shop (coins for gems); the popup
	/// stays open behind it.
	/// </summary>
	public void onSelectCoin()
	{
		int price = GameData.getInstance().CONTINUE_PRICE;
		if(GameData.getInstance().playData.coinCount < price)
		{
			GameData.getInstance().getMainGame().showCoinShop(_updateCoinLabel);
			return;
		}

		GameData.getInstance().playData.coinCount -= price;
		GameData.getInstance().updateCoinCount(true);
		AnalyticsManager.getInstance().sendGoogleAnalytics(AnalyticsManager.ANALYTICS_CATEGORY.coin_use, AnalyticsManager.ANALYTICS_ACTION.coin_continue, price.ToString());
		_close(_reviveTrain);
	}

	public void onSelectVideo()
	{
		AnalyticsManager.getInstance().sendFirebase(AnalyticsManager.ANALYTICS_CATEGORY.ads, AnalyticsManager.ANALYTICS_ACTION.video, AnalyticsManager.ANALYTICS_LABEL.continue_popup);
		AnalyticsManager.getInstance().sendGoogleAnalytics(AnalyticsManager.ANALYTICS_CATEGORY.ads, AnalyticsManager.ANALYTICS_ACTION.video, AnalyticsManager.ANALYTICS_LABEL.continue_popup);
		GameData.getInstance().showVideoAds(_completeShowVideo);
	}

	/// <summary>
	/// No continue: on to the result (review, share or the result screen).
	/// </summary>
	public void onSelectClose()
	{
		_close(_checkResult);
	}

	#endregion

	#region PRIVATE_FUNCTION

	private void _updateCoinLabel()
	{
		coinLabel.text = GameData.getInstance().playData.coinCount.ToString();
	}

	/// <summary>
	/// A video stopped before its end revives nothing; the popup stays for another choice.
	/// </summary>
	private void _completeShowVideo(bool isComplete)
	{
		if(isComplete)
		{
			_close(_reviveTrain);
		}
	}

	/// <summary>
	/// Both callbacks are dropped first, so one fall leads to one revive or one result only.
	/// </summary>
	private void _close(Action action)
	{
		_reviveTrain = null;
		_checkResult = null;
		gameObject.SetActive(false);

		if(action != null)
		{
			action();
		}
	}

	#endregion
}
