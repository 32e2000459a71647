using UnityEngine;
using System;

/// <summary>
/// Asks for a store review after good runs. Reviewing stops the asking; later asks again at the
/// next step of play count (reviewPopupCount 0, 1, 2). Either way the result follows.
/// </summary>
public class ReviewPopupManager : MonoBehaviour
{
	public UILabel		textLabel;

	private const string STORE_URL = "market://details?id=YOUR_PACKAGE_NAME";
	private const int	 MAX_REVIEW_POPUP_COUNT = 3;

	private Action		_onClose;

	#region PUBLIC_FUNCTION

	public void showReviewPopup(Action onClose)
	{
		gameObject.SetActive(true);
		_onClose = onClose;
		textLabel.text = LanguageManager.getInstance().getReview();
	}

	public void onSelectReview()
	{
		_saveReviewPopupCount(MAX_REVIEW_POPUP_COUNT);
		Application.OpenURL(STORE_URL);
		_close();
	}

	public void onSelectLater()
	{
		_saveReviewPopupCount(GameData.getInstance().playData.reviewPopupCount + 1);
		_close();
	}

	#endregion

	#region PRIVATE_FUNCTION

	private void _saveReviewPopupCount(int count)
	{
		GameData.getInstance().playData.reviewPopupCount = Mathf.Min(count, MAX_REVIEW_POPUP_COUNT);
		SaveData.getInstance().setData(SaveData.SAVE_DATA.REVIEW_POPUP_COUNT, GameData.getInstance().playData.reviewPopupCount.ToString());
		SaveData.getInstance().updateSaveData();
	}

	private void _close()
	{
		gameObject.SetActive(false);

		Action onClose = _onClose;
		_onClose = null;
		if(onClose != null)
		{
			onClose();
		}
	}

	#endregion
}
