/*
 * Shows the popup for a newly unlocked train, tail, map or stage mode, or the all-stages-clear
 * notice, and applies the player's choice. initUnlockPopup resets the visuals, stores the type and
 * IDs, and fills the icon, name and description from GameData's info dictionaries and
 * LanguageManager. onSelectButton reads those fields to select and save the unlocked item, then
 * closes through onSelectClose. While enabled, the popup keeps an UNLOCK_POPUP entry in
 * GameData.popupTypeList.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnlockPopupManager : MonoBehaviour
{
	public GameObject unlockBg;
	public UISprite title;
	public GameObject icon;
	public GameObject train;
	public GameObject tail;
	public GameObject map;
	public GameObject commingsoon;
	
	public GameObject effect;
	
	public UILabel nameLabel;
	public UILabel descriptionLabel;
	
	private System.Action _onClosePopup;
	
	private GameData.UNLOCK_TYPE _unlockType;
	private GameData.TRAIN_ID _trainID;
	private GameData.MAP_ID _mapID;
	
	/// <summary>
	/// Reset to false by initUnlockPopup and set by completeOpenPopup; exposed read-only as
	/// isCompleteOpen.
	/// </summary>
	private bool _isCompleteOpen = false;
	
	private string _effectAniName = string.Empty;
	
	public bool isCompleteOpen
	{
		get
		{
			return _isCompleteOpen;
		}
	}
	
	void Awake()
	{
		_effectAniName = "ui_unlock_light";
		// Registered once here because setAnimation appends frames: four frames at 0.25 s without
		// the extra start frame, so one loop lasts 4 × 0.25 = 1 s.
		effect.GetComponent<AnimationManager>().setAnimation(AnimationManager.SPRITE_TYPE.NGUI, _effectAniName, 4, 0.25f, false);
	}
	
	// Use this for initialization
	void Start()
	{
	}
	
	#region POPUP
	void OnEnable()
	{
		if (!GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.UNLOCK_POPUP))
		{
			GameData.getInstance().popupTypeList.Add(GameData.POPUP_TYPE.UNLOCK_POPUP);
		}
		Debug.Log("UNLOCK POPUP ENABLE");
	}
	
	void OnDisable()
	{
		if (GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.UNLOCK_POPUP))
		{
			GameData.getInstance().popupTypeList.Remove(GameData.POPUP_TYPE.UNLOCK_POPUP);
		}
		Debug.Log("UNLOCK POPUP DISABLE");
	}
	#endregion
	
	public void completeOpenPopup()
	{
		_isCompleteOpen = true;
	}
	
	/// <summary>
	/// Only the nullable ID that matches unlockType is read with .Value, and passing null for that
	/// one throws InvalidOperationException.
	/// </summary>
	public void initUnlockPopup(GameData.UNLOCK_TYPE unlockType, GameData.TRAIN_ID? trainID, GameData.TAIL_ID? tailID, GameData.MAP_ID? mapID, System.Action onClosePopup)
	{
		_isCompleteOpen = false;
		
		_unlockType = unlockType;
		
		unlockBg.GetComponent<TweenScale>().enabled = true;
		unlockBg.GetComponent<TweenScale>().ResetToBeginning();
		// Every icon is hidden and the scale is zeroed so a reused popup starts blank; each branch
		// below then turns on only what its type needs.
		unlockBg.transform.localScale = new Vector3(0, 0, 0);
		icon.SetActive(false);
		train.SetActive(false);
		tail.SetActive(false);
		map.SetActive(false);
		commingsoon.SetActive(false);
		
		nameLabel.enabled = true;
		
		effect.GetComponent<AnimationManager>().playAnimationLoop(_effectAniName);
		
		_onClosePopup = onClosePopup;
		
		title.spriteName = "ui_unlock_title";
		
		if (unlockType == GameData.UNLOCK_TYPE.TRAIN)
		{
			// icon train
			train.SetActive(true);
			
			_trainID = trainID.Value;
			
			string trainAniName = "train_" + trainID.Value + "_left";
			
			train.transform.localPosition = new Vector3(-5, 14f, 0);
			train.GetComponent<tk2dSpriteAnimator>().Play(trainAniName);
			
			string descriptionText = string.Empty; // description
			// type, value
			GameData.TrainInfo trainInfo = GameData.getInstance().trainInfoDic[trainID.Value.ToString()];
			// The dictionary is keyed by the enum's ToString name, so a missing entry throws
			// KeyNotFoundException; any mission type other than these three leaves the description
			// empty.
			if (trainInfo.missionType == GameData.CHARACTER_MISSION.BEST)
			{
				descriptionText = LanguageManager.getInstance().getMissionBest(trainInfo.condition);
			}
			else if (trainInfo.missionType == GameData.CHARACTER_MISSION.ATTEND)
			{
				descriptionText = LanguageManager.getInstance().getAttendReward(trainInfo.condition);
			}
			else if (trainInfo.missionType == GameData.CHARACTER_MISSION.STAGE_MODE)
			{
				descriptionText = LanguageManager.getInstance().getStageModeClear(trainInfo.condition);
			}
			
			// On a nullable with a value, ToString gives the same text as Value.ToString, so this
			// reads the same entry as above.
			nameLabel.text = GameData.getInstance().trainInfoDic[trainID.ToString()].getNameText(); //  name
			descriptionLabel.text = descriptionText;
		}
		else if (unlockType == GameData.UNLOCK_TYPE.TAIL)
		{
			// A tail is drawn on its owner train, so that train comes from tailInfo; the trainID
			// argument is not read in this branch.
			GameData.TailInfo tailInfo = GameData.getInstance().tailInfoDic[tailID.Value.ToString()];
			
			// icon train
			train.SetActive(true);
			
			// icon tail
			string tailAniName = "tail_" + tailID.Value + "_left";
			string trainAniName = "train_" + tailInfo.trainID + "_left";
			
			tail.SetActive(true);
			
			train.transform.localPosition = new Vector3(12f, 14f, 0);
			
			// The frames are registered once, on the first open, and reused when it opens again.
			if (!tail.GetComponent<AnimationManager>().existAnimationName(tailAniName))
				tail.GetComponent<AnimationManager>().setAnimation(AnimationManager.SPRITE_TYPE.TK2D, tailAniName, 4, 0.15f, false);
			tail.GetComponent<AnimationManager>().playAnimationLoop(tailAniName);
			
			if (!train.GetComponent<AnimationManager>().existAnimationName(trainAniName))
				train.GetComponent<AnimationManager>().setAnimation(AnimationManager.SPRITE_TYPE.TK2D, trainAniName, 4, 0.15f, false);
			train.GetComponent<AnimationManager>().playAnimationLoop(trainAniName);
			
			string descriptionText = LanguageManager.getInstance().getTailUnlock(GameData.getInstance().trainInfoDic[tailInfo.trainID.ToString()].getNameText(), tailInfo.unlockLevel);
			
			// name
			nameLabel.text = GameData.getInstance().tailInfoDic[tailID.ToString()].getNameText();
			
			// description
			descriptionLabel.text = descriptionText;
		}
		else if (unlockType == GameData.UNLOCK_TYPE.MAP)
		{
			// icon map
			map.SetActive(true);
			_mapID = mapID.Value;
			map.GetComponent<UISprite>().spriteName = "ui_background_map_" + mapID.Value;
			
			string descriptionText = string.Empty;
			
			GameData.MapInfo mapInfo = GameData.getInstance().mapInfoDic[mapID.Value.ToString()];
			if (mapInfo.missionType == GameData.MAP_MISSION.TOTAL)
			{
				// TOTAL passes the map ID and its maxExp; ATTEND reuses the attendance text with
				// maxExp as the count; any other type leaves the description empty.
				descriptionText = LanguageManager.getInstance().getMissionMapTotal(mapID.Value, mapInfo.maxExp);
			}
			else if (mapInfo.missionType == GameData.MAP_MISSION.ATTEND)
			{
				descriptionText = LanguageManager.getInstance().getAttendReward(mapInfo.maxExp);
			}
			
			nameLabel.text = GameData.getInstance().mapInfoDic[mapID.ToString()].getNameText(); // name
			descriptionLabel.text = descriptionText; // description
		}
		else if (unlockType == GameData.UNLOCK_TYPE.STAGE_MODE)
		{
			icon.SetActive(true);
			nameLabel.text = LanguageManager.getInstance().getStageMode(); //  name
			// The best-score mission text is shown with GameData.UNLOCK_STAGE_MODE as its
			// threshold.
			descriptionLabel.text = LanguageManager.getInstance().getMissionBest(GameData.getInstance().UNLOCK_STAGE_MODE); // description
		}
		else if (unlockType == GameData.UNLOCK_TYPE.STAGE_ALLCLEAR)
		{
			title.spriteName = "ui_unlock_stageallclear";
			commingsoon.SetActive(true);
			// The hidden name label is turned back on by the next initUnlockPopup.
			nameLabel.enabled = false;
			descriptionLabel.text = LanguageManager.getInstance().getStageAllClear();
		}
	}
	
	public void onSelectButton()
	{
		if (_unlockType == GameData.UNLOCK_TYPE.TRAIN)
		{
			// Also selects the train's tail whose sequence is 1 and saves it; the loop scans every
			// tail, so if several match, the last one in dictionary order wins.
			GameData.getInstance().selectedTrain = _trainID;
			
			// 기본꼬리
			foreach (KeyValuePair<string, GameData.TailInfo> kvp in GameData.getInstance().tailInfoDic)
			{
				if (kvp.Value.trainID == _trainID && kvp.Value.sequence == 1)
				{
						
					GameData.getInstance().selectedTail = kvp.Value.tailID;
					
					SaveData.getInstance().setData(SaveData.SAVE_DATA.SELECTED_TAIL, GameData.getInstance().selectedTail.ToString());
					GameData.getInstance().updateTrainData(_trainID, null, null, false, 0, null, true);
				}
			}
			
			GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN_TRAIN).GetComponent<MainTrainManager>().startAnimation();
			SaveData.getInstance().setData(SaveData.SAVE_DATA.SELECTED_TRAIN, GameData.getInstance().selectedTrain.ToString());
			// Each branch stores its values with setData before the single updateSaveData call
			// that ends it.
			SaveData.getInstance().updateSaveData();
		}
		else if (_unlockType == GameData.UNLOCK_TYPE.MAP)
		{
			GameData.getInstance().selectedMap = _mapID;
			
			GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN_TRAIN).GetComponent<MainTrainManager>().updateRailList(GameData.getInstance().selectedMap, false);
			
			SaveData.getInstance().setData(SaveData.SAVE_DATA.SELECTED_MAP, GameData.getInstance().selectedMap.ToString());
			SaveData.getInstance().updateSaveData();
		}
		else if (_unlockType == GameData.UNLOCK_TYPE.STAGE_MODE)
		{
			GameData.getInstance().selectedMode = GameData.MODE_ID.STAGE;
			SaveData.getInstance().setData(SaveData.SAVE_DATA.SELECTED_MODE, GameData.getInstance().selectedMode.ToString());
			SaveData.getInstance().updateSaveData();
		}
		
		// TAIL and STAGE_ALLCLEAR have no case above, so for them the button only closes the
		// popup.
		onSelectClose();
	}
	
	public void onSelectClose()
	{
		// The light effect stops and the object is hidden before the close callback runs, so by
		// then OnDisable has already removed UNLOCK_POPUP.
		effect.GetComponent<AnimationManager>().stopAnimation();
		gameObject.SetActive(false);
		
		if (_onClosePopup != null)
		{
			_onClosePopup();
		}
				
		// After the all-clear notice, the mode goes back to NORMAL and is saved, and the main menu
		// is shown, all after the caller's callback.
		if (_unlockType == GameData.UNLOCK_TYPE.STAGE_ALLCLEAR)
		{
			GameData.getInstance().selectedMode = GameData.MODE_ID.NORMAL;
			SaveData.getInstance().setData(SaveData.SAVE_DATA.SELECTED_MODE, GameData.getInstance().selectedMode.ToString());
			SaveData.getInstance().updateSaveData();
			
			GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN).GetComponent<MainUIManager>().activeMenu(GameData.MENU_TYPE.MAIN);
		}
	}
}
