using UnityEngine;
using System;

/// <summary>
/// Mode select screen: normal mode with the best score, stage mode with the best stage. Stage mode
/// opens at a best score of UNLOCK_STAGE_MODE and closes again once every stage is cleared.
/// Choosing a mode saves it and returns to the main menu.
/// </summary>
public class ModeSelectManager : MonoBehaviour
{
	public UILabel		normalBestLabel;
	public UILabel		stageBestLabel;
	public GameObject	normalSelect;
	public GameObject	stageSelect;
	public GameObject	stageLock;
	public UILabel		stageLockLabel;

	#region POPUP
	void OnEnable()
	{
		if(!GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.MODE_SELECT))
		{
			GameData.getInstance().popupTypeList.Add(GameData.POPUP_TYPE.MODE_SELECT);
		}
	}

	void OnDisable()
	{
		if(GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.MODE_SELECT))
		{
			GameData.getInstance().popupTypeList.Remove(GameData.POPUP_TYPE.MODE_SELECT);
		}
	}
	#endregion

	#region PUBLIC_FUNCTION

	public void initModeSelectUI()
	{
		int stageCount = Enum.GetValues(typeof(GameData.MODE_STAGE_ID)).Length;

		normalBestLabel.text = GameData.getInstance().playData.bestScore.ToString();
		// Stages are stored from 0; the one to play next is shown from 1.
		stageBestLabel.text = Mathf.Min(GameData.getInstance().playData.bestStage + 1, stageCount).ToString();

		stageLock.SetActive(!_isOpenStageMode());
		stageLockLabel.text = GameData.getInstance().playData.bestStage >= stageCount
			? LanguageManager.getInstance().getStageAllClear()
			: LanguageManager.getInstance().getMissionBest(GameData.getInstance().UNLOCK_STAGE_MODE);

		_updateSelect();
	}

	public void onSelectNormalMode()
	{
		_selectMode(GameData.MODE_ID.NORMAL);
	}

	/// <summary>
	/// A locked stage mode keeps the screen open, showing what opens it.
	/// </summary>
	public void onSelectStageMode()
	{
		if(!_isOpenStageMode()) return;

		_selectMode(GameData.MODE_ID.STAGE);
	}

	public void closeModeSelect()
	{
		GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN).GetComponent<MainUIManager>().activeMenu(GameData.MENU_TYPE.MAIN);
	}

	#endregion

	#region PRIVATE_FUNCTION

	private bool _isOpenStageMode()
	{
		int stageCount = Enum.GetValues(typeof(GameData.MODE_STAGE_ID)).Length;
		return GameData.getInstance().playData.bestScore >= GameData.getInstance().UNLOCK_STAGE_MODE
			&& GameData.getInstance().playData.bestStage < stageCount;
	}

	private void _selectMode(GameData.MODE_ID modeID)
	{
		GameData.getInstance().selectedMode = modeID;
		SaveData.getInstance().setData(SaveData.SAVE_DATA.SELECTED_MODE, GameData.getInstance().selectedMode.ToString());
		SaveData.getInstance().updateSaveData();

		_updateSelect();
		closeModeSelect();
	}

	private void _updateSelect()
	{
		normalSelect.SetActive(GameData.getInstance().selectedMode == GameData.MODE_ID.NORMAL);
		stageSelect.SetActive(GameData.getInstance().selectedMode == GameData.MODE_ID.STAGE);
	}

	#endregion
}
