using UnityEngine;
using System;

/// <summary>
/// Shows the picture taken of a new best with its score; closing goes on to the result.
/// </summary>
public class SharePopupManager : MonoBehaviour
{
	public UILabel		scoreLabel;

	private Texture2D	_shareTexture;
	private Action		_onClose;

	#region POPUP
	void OnEnable()
	{
		if(!GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.SHARE))
		{
			GameData.getInstance().popupTypeList.Add(GameData.POPUP_TYPE.SHARE);
		}
	}

	void OnDisable()
	{
		if(GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.SHARE))
		{
			GameData.getInstance().popupTypeList.Remove(GameData.POPUP_TYPE.SHARE);
		}
	}
	#endregion

	#region PUBLIC_FUNCTION

	/// <summary>
	/// The texture is the square capture of the screen that ShareScreenshot made.
	/// </summary>
	public void initSharePopup(Texture2D texture, int score, Action onClose)
	{
		_shareTexture = texture;
		_onClose = onClose;
		scoreLabel.text = score.ToString();
	}

	/// <summary>
	/// The capture is freed and the result follows.
	/// </summary>
	public void onClose()
	{
		if(_shareTexture != null)
		{
			Destroy(_shareTexture);
			_shareTexture = null;
		}
		gameObject.SetActive(false);

		Action onClosePopup = _onClose;
		_onClose = null;
		if(onClosePopup != null)
		{
			onClosePopup();
		}
	}

	#endregion
}
