using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Map select screen: browses the maps in MAP_ID order (the bonus map is not listed), showing
/// each with its lock state and the progress of its unlock mission, and previewing its rails and
/// tiles on the menu (dimmed while locked). The choose button takes an unlocked map.
/// </summary>
public class MapSelectManager : MonoBehaviour
{
	public UILabel		nameLabel;
	public UISprite		mapIcon;
	public GameObject	lockBg;
	public UILabel		lockDescriptionLabel;
	public UISprite		progressGauge;
	public UILabel		progressLabel;
	public GameObject	selectedMark;
	public GameObject	chooseButton;

	private List<GameData.MapInfo>	_mapList = new List<GameData.MapInfo>();
	private int						_mapIndex;

	#region POPUP
	void OnEnable()
	{
		if(!GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.MAP_SELECT))
		{
			GameData.getInstance().popupTypeList.Add(GameData.POPUP_TYPE.MAP_SELECT);
		}
	}

	void OnDisable()
	{
		if(GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.MAP_SELECT))
		{
			GameData.getInstance().popupTypeList.Remove(GameData.POPUP_TYPE.MAP_SELECT);
		}
	}
	#endregion

	#region PUBLIC_FUNCTION

	/// <summary>
	/// Opens on the chosen map.
	/// </summary>
	public void initMapSelectUI()
	{
		_mapList.Clear();
		foreach(KeyValuePair<string, GameData.MapInfo> item in GameData.getInstance().mapInfoDic)
		{
			if(item.Value.mapID != GameData.MAP_ID.bonus)
			{
				_mapList.Add(item.Value);
			}
		}
		_mapList.Sort((GameData.MapInfo a, GameData.MapInfo b) => a.mapID.CompareTo(b.mapID));

		_mapIndex = Mathf.Max(0, _mapList.FindIndex((GameData.MapInfo map) => map.mapID == GameData.getInstance().selectedMap));
		_showMap();
	}

	public void onSelectLeft()
	{
		_mapIndex = (_mapIndex + _mapList.Count - 1) % _mapList.Count;
		_showMap();
	}

	public void onSelectRight()
	{
		_mapIndex = (_mapIndex + 1) % _mapList.Count;
		_showMap();
	}

	/// <summary>
	/// Takes the shown map when it is unlocked: saved, and the menu's rails and tiles redrawn.
	/// </summary>
	public void onSelectChoose()
	{
		GameData.MAP_ID mapID = _mapList[_mapIndex].mapID;
		if(!GameData.getInstance().isUnlockMap(mapID)) return;

		GameData.getInstance().selectedMap = mapID;
		GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN_TRAIN).GetComponent<MainTrainManager>().updateRailList(mapID, false);
		GameData.getInstance().getMainGame().updateBgTileList(mapID, false);

		SaveData.getInstance().setData(SaveData.SAVE_DATA.SELECTED_MAP, GameData.getInstance().selectedMap.ToString());
		SaveData.getInstance().updateSaveData();
		GameData.getInstance().getMainGame().playBuySound();

		_showMap();
	}

	/// <summary>
	/// The main menu draws the chosen map again, so a locked map's preview does not stay.
	/// </summary>
	public void closeMapSelect()
	{
		GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN).GetComponent<MainUIManager>().activeMenu(GameData.MENU_TYPE.MAIN);
	}

	#endregion

	#region PRIVATE_FUNCTION

	private void _showMap()
	{
		GameData.MapInfo mapInfo = _mapList[_mapIndex];
		bool isOpen = GameData.getInstance().isUnlockMap(mapInfo.mapID);

		nameLabel.text = mapInfo.getNameText();
		mapIcon.spriteName = "ui_background_map_" + mapInfo.mapID + (isOpen ? string.Empty : "_off");
		lockBg.SetActive(!isOpen);
		chooseButton.SetActive(isOpen && mapInfo.mapID != GameData.getInstance().selectedMap);
		selectedMark.SetActive(mapInfo.mapID == GameData.getInstance().selectedMap);

		// Progress toward the unlock: the total score or the attendance days against maxExp.
		int nowExp = 0;
		string description = string.Empty;
		if(mapInfo.missionType == GameData.MAP_MISSION.TOTAL)
		{
			nowExp = GameData.getInstance().playData.totalScore;
			description = LanguageManager.getInstance().getMissionMapTotal(mapInfo.mapID, mapInfo.maxExp);
		}
		else if(mapInfo.missionType == GameData.MAP_MISSION.ATTEND)
		{
			nowExp = GameData.getInstance().playData.accessDate;
			description = LanguageManager.getInstance().getAttendReward(mapInfo.maxExp);
		}
		else
		{
			nowExp = mapInfo.maxExp;
		}
		nowExp = Mathf.Min(nowExp, mapInfo.maxExp);

		lockDescriptionLabel.text = isOpen ? string.Empty : description;
		progressLabel.text = nowExp + "/" + mapInfo.maxExp;
		progressGauge.fillAmount = mapInfo.maxExp > 0 ? (float)nowExp / mapInfo.maxExp : 1f;

		GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN_TRAIN).GetComponent<MainTrainManager>().updateRailList(mapInfo.mapID, !isOpen);
		GameData.getInstance().getMainGame().updateBgTileList(mapInfo.mapID, !isOpen);
	}

	#endregion
}
