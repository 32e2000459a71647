using UnityEngine;

/// <summary>
/// Pause popup of a run. Opening stops the run (isPause); continue closes it and plays the 3-2-1
/// count, which lifts the pause at its end; home leaves the run for the main menu.
/// </summary>
public class PausePopupManager : MonoBehaviour
{
	public UILabel		scoreLabel;
	public UILabel		bestLabel;

	#region POPUP
	void OnEnable()
	{
		if(!GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.PAUSE))
		{
			GameData.getInstance().popupTypeList.Add(GameData.POPUP_TYPE.PAUSE);
		}
	}

	void OnDisable()
	{
		if(GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.PAUSE))
		{
			GameData.getInstance().popupTypeList.Remove(GameData.POPUP_TYPE.PAUSE);
		}
	}
	#endregion

	#region PUBLIC_FUNCTION

	public void initPausePopup()
	{
		GameData.getInstance().isPause = true;
		scoreLabel.text = GameData.getInstance().getMainGame().getScore().ToString();
		bestLabel.text = GameData.getInstance().playData.bestScore.ToString();
	}

	/// <summary>
	/// The pause stays on until the count animation completes.
	/// </summary>
	public void onSelectContinue()
	{
		gameObject.SetActive(false);
		GameData.getInstance().getMainGame().playCountAnimation();
	}

	/// <summary>
	/// Ends the run without a result: the main menu removes the run's objects.
	/// </summary>
	public void onSelectHome()
	{
		gameObject.SetActive(false);
		GameData.getInstance().isPause = false;
		GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN).GetComponent<MainUIManager>().activeMenu(GameData.MENU_TYPE.MAIN);
	}

	#endregion
}
