using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Waiting popup while the game talks to a server or the other player. A negative show time keeps
/// it until closed; otherwise it closes itself after that many seconds and then calls back.
/// </summary>
public class ConnectPopupManager : MonoBehaviour
{
	public UILabel		connectLabel;
	public GameObject	loadingAnimation;

	private Coroutine	_showTimeRoutine;

	#region PUBLIC_FUNCTION

	public void showConnectPopup(string connectText, float showTime, Action completeShowTime)
	{
		gameObject.SetActive(true);
		connectLabel.text = connectText;
		loadingAnimation.SetActive(true);

		_stopShowTime();
		if(showTime >= 0f)
		{
			_showTimeRoutine = StartCoroutine(_closeAfter(showTime, completeShowTime));
		}
	}

	public void closeConnectPopup()
	{
		_stopShowTime();
		loadingAnimation.SetActive(false);
		gameObject.SetActive(false);
	}

	#endregion

	#region PRIVATE_FUNCTION

	private void _stopShowTime()
	{
		if(_showTimeRoutine != null)
		{
			StopCoroutine(_showTimeRoutine);
			_showTimeRoutine = null;
		}
	}

	/// <summary>
	/// Closes through MainGame, so its connect flag (which blocks the back key) is cleared too.
	/// </summary>
	private IEnumerator _closeAfter(float showTime, Action completeShowTime)
	{
		float nowTime = 0f;
		while(nowTime < showTime)
		{
			nowTime += Time.deltaTime;
			yield return null;
		}

		_showTimeRoutine = null;
		GameData.getInstance().getMainGame().hideConnectPanel();

		if(completeShowTime != null)
		{
			completeShowTime();
		}
	}

	#endregion
}
