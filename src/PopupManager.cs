using UnityEngine;
using System;

/// <summary>
/// Message popup with one OK button or Yes/No buttons. The callbacks are kept until a button
/// closes the popup; the popup is hidden before the callback runs, so a callback may open it again.
/// </summary>
public class PopupManager : MonoBehaviour
{
	public enum POPUP_TYPE
	{
		OK,
		YESNO,
	}

	public UILabel		textLabel;
	public GameObject	okButton;
	public GameObject	yesButton;
	public GameObject	noButton;

	private Action		_onYes;
	private Action		_onNo;

	#region POPUP
	void OnEnable()
	{
		if(!GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.POPUP))
		{
			GameData.getInstance().popupTypeList.Add(GameData.POPUP_TYPE.POPUP);
		}
	}

	void OnDisable()
	{
		if(GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.POPUP))
		{
			GameData.getInstance().popupTypeList.Remove(GameData.POPUP_TYPE.POPUP);
		}
	}
	#endregion

	#region PUBLIC_FUNCTION

	/// <summary>
	/// OK shows one button that runs onYes; YESNO runs onYes or onNo. Either callback may be null.
	/// </summary>
	public void showPopup(POPUP_TYPE popupType, string text, Action onYes, Action onNo = null)
	{
		gameObject.SetActive(true);
		_onYes = onYes;
		_onNo = onNo;
		textLabel.text = text;

		okButton.SetActive(popupType == POPUP_TYPE.OK);
		yesButton.SetActive(popupType == POPUP_TYPE.YESNO);
		noButton.SetActive(popupType == POPUP_TYPE.YESNO);
	}

	public void onSelectOkButton()
	{
		_close(_onYes);
	}

	public void onSelectYesButton()
	{
		_close(_onYes);
	}

	/// <summary>
	/// Also the back key's answer, for both kinds: an OK popup is closed without its callback.
	/// </summary>
	public void onSelectNoButton()
	{
		_close(_onNo);
	}

	#endregion

	#region PRIVATE_FUNCTION

	private void _close(Action action)
	{
		_onYes = null;
		_onNo = null;
		gameObject.SetActive(false);

		if(action != null)
		{
			action();
		}
	}

	#endregion
}
