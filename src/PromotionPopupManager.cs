using UnityEngine;

/// <summary>
/// Leave-the-game popup that the back key opens on the main menu: yes quits, no stays.
/// </summary>
public class PromotionPopupManager : MonoBehaviour
{
	public UILabel		textLabel;

	#region POPUP
	void OnEnable()
	{
		if(!GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.PROMOTION_POPUP))
		{
			GameData.getInstance().popupTypeList.Add(GameData.POPUP_TYPE.PROMOTION_POPUP);
		}
	}

	void OnDisable()
	{
		if(GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.PROMOTION_POPUP))
		{
			GameData.getInstance().popupTypeList.Remove(GameData.POPUP_TYPE.PROMOTION_POPUP);
		}
	}
	#endregion

	#region PUBLIC_FUNCTION

	public void initPromotionPopup()
	{
		gameObject.SetActive(true);
		textLabel.text = LanguageManager.getInstance().getQuitGame();
	}

	/// <summary>
	/// Saves once more before leaving, so nothing staged is lost.
	/// </summary>
	public void onSelectYesButton()
	{
		SaveData.getInstance().updateSaveData();
		gameObject.SetActive(false);
		Application.Quit();
	}

	public void onSelectNoButton()
	{
		gameObject.SetActive(false);
	}

	#endregion
}
