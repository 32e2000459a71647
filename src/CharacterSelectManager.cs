/*
 * Drives the character selection screen. It shows one train at a time, steps through the trains by
 * their sequence number, lists the shown train's tails in cell objects, and reflects lock, level
 * and price state in labels and buttons. initCharacterSelectUI starts from the stored selected
 * train. The left and right buttons, purchases and selection all redraw by calling selectTrain.
 * The shown train and tail live in _trainSequence, _selectTrainID and _selectTailID, and flags
 * carry state between presses: selectTrain and selectTail decide what onSelectButton does, and
 * onSelectButton decides which purchase onBuyButton carries out.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class CharacterSelectManager : MonoBehaviour 
{
	public UILabel	trainNameLabel;
	public UILabel	totalLabel;
	public UILabel	bestLabel;
	public UISprite	bestText;

	public GameObject	infoBg;
	public UISprite		infoIcon;
	public UISprite		infoGaugeBar;
	public UILabel		infoGaugeLabel;
	public UILabel		infoLevelLabel;

	public GameObject	lockBg;
	public UISprite		lockIcon;
	public UILabel		lockDescriptionLabel;

	public GameObject	selectButton;
	public GameObject	selectButtonPanel;
	public UISprite		selectButtonIcon;
	public UILabel		selectButtonLabel;

	public GameObject	buyButton;

	/// <summary>
	/// _isLockSelect is set for trains locked behind a mission, and it makes onSelectButton return
	/// at once. _isActiveSelect is true only while the shown train is owned.
	/// _isActiveTailLockSelect marks that the picked tail is still locked and can be bought.
	/// </summary>
	private bool		_isLockSelect;
	private bool		_isActiveSelect;
	private bool		_isActiveTailLockSelect;

	private string		_selectPointOn;
	private string		_selectPointOff;

	/// <summary>
	/// onSelectButton sets these when the balance covers the price and the buy button is shown.
	/// onBuyButton reads them to choose between buying the picked tail and buying the shown train,
	/// and onBuyBgButton clears them.
	/// </summary>
	private bool		_isActiveTailBuyButton;
	private bool		_isActiveBuyButton;

	/// <summary>
	/// Tail cells are filled by position, with entry i showing the train's i-th tail in
	/// selectTrain. The list must therefore hold at least as many entries as any train has tails.
	/// </summary>
	public List<TailObjectInfo>	tailObjectList = new List<TailObjectInfo>();

	/// <summary>
	/// The shown train's ordering number from trainInfoDic, used for left and right stepping and
	/// turned back into an ID with getTrainID.
	/// </summary>
	private int				_trainSequence;

	private GameData.TRAIN_ID	_selectTrainID;
	private GameData.TAIL_ID	_selectTailID;

	/// <summary>
	/// Pairs a tail cell object with the tail it currently shows; selectTrain rewrites tailID and
	/// selectTail matches against it.
	/// </summary>
	[Serializable]
	public class TailObjectInfo
	{
		public GameData.TAIL_ID	tailID;
		public GameObject		obj;
		public GameObject		icon;
	}

/////////////////////////////////////////////////////////////////

	#region PROPERTY

	public bool isActiveTailBuyButton
	{
		get { return _isActiveTailBuyButton; }
	}

	public bool isActiveBuyButton
	{
		get { return _isActiveBuyButton; }
	}

	#endregion

	#region UNITY_FUNCTION

	void Awake() 
	{
		_selectPointOn = "ui_character_select_1_";
		_selectPointOff = "ui_character_select_2_";
	}

	// Use this for initialization
	void Start () 
	{	
	}

	/// <summary>
	/// Registers this screen in the shared list of open popups. The Contains check keeps at most
	/// one entry for it, and OnDisable removes that entry again.
	/// </summary>
	void OnEnable() 
	{
		if(!GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.CHARACTER_SELECT))
		{
			GameData.getInstance().popupTypeList.Add(GameData.POPUP_TYPE.CHARACTER_SELECT);
		}
	}

	void OnDisable() 
	{
		if(GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.CHARACTER_SELECT))
		{
			GameData.getInstance().popupTypeList.Remove(GameData.POPUP_TYPE.CHARACTER_SELECT);
		}
	}

	#endregion



	#region PUBLIC_FUNCTION

	/// <summary>
	/// Closes the character select.
	/// </summary>
	public void closeCharacterSelect()
	{
		// Clearing this flag stops a locked tail picked during this visit from turning a later
		// select press into a purchase.
		_isActiveTailLockSelect = false;

		GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN).GetComponent<MainUIManager>().activeMenu(GameData.MENU_TYPE.MAIN);
	}

	/// <summary>
	/// 캐릭터 UI 초기화.
	/// </summary>
	public void initCharacterSelectUI()
	{
		// Starts from the saved train and mode. The ID is found again from its sequence before
		// selectTrain is called, and the cast of the nullable result throws if no train carries
		// that sequence.
		_selectTrainID = GameData.getInstance().selectedTrain;	// init setting
		_trainSequence = GameData.getInstance().trainInfoDic[_selectTrainID.ToString()].sequence;  // init setting
		_updateTopUI(GameData.getInstance().selectedMode);

		selectTrain((GameData.TRAIN_ID)getTrainID(_trainSequence));
	}

	#endregion

	#region PRIVATE_FUNCTION

	/// <summary>
	/// TOP UI 갱신.
	/// </summary>
	/// <param name="modeID">Mode I.</param>
	private void _updateTopUI(GameData.MODE_ID modeID)
	{
		// Stage mode shows the best stage reached, for example a bestStage of 4 is displayed as 5.
		// Every other mode shows the best score, and the total score is shown in both cases.
		if(modeID == GameData.MODE_ID.STAGE)
		{
			bestText.spriteName = "ui_background_stage";
			bestLabel.text = (GameData.getInstance().playData.bestStage+1).ToString();	// 스테이지는 인덱스는 0부터 시작해서 +1 해줌
		}
		else
		{
			bestText.spriteName = "ui_background_best";
			bestLabel.text = GameData.getInstance().playData.bestScore.ToString();
		}
		
		totalLabel.text = GameData.getInstance().playData.totalScore.ToString();

	}

	/// <summary>
	/// Collects every tail whose trainID matches, in the enumeration order of tailInfoDic. That
	/// order decides which cell each tail gets and which index selectTail saves later. The result
	/// is an empty list when the train has no tails.
	/// </summary>
	private List<GameData.TailInfo> _getTrainTailList(GameData.TRAIN_ID trainID)
	{
		List<GameData.TailInfo> trainTailList = new List<GameData.TailInfo>();

		foreach(KeyValuePair<string, GameData.TailInfo> item in GameData.getInstance().tailInfoDic)
		{
			if(item.Value.trainID == trainID)
			{
				trainTailList.Add(item.Value);
			}
		}

		return trainTailList;
	}

	private void _updateTrainTotal()
	{

	}

	/// <summary>
	/// Selects the train.
	/// </summary>
	/// <param name="trainID">Train I.</param>
	public void selectTrain(GameData.TRAIN_ID trainID)
	{
		// trainData is null for trains without player data. In that case levelInfo stays null and
		// the locked branch runs, and that branch never reads levelInfo.
		GameData.TrainData trainData = GameData.getInstance().getTrainData(trainID);
		_trainSequence = GameData.getInstance().trainInfoDic[trainID.ToString()].sequence;

		IMainGame mainGame = GameData.getInstance().getMainGame();
		GameObject trainUI = mainGame.getMainUI(GameData.MAIN_UI.MAIN_TRAIN);
		GameObject trainObject = trainUI.GetComponent<MainTrainManager>().mainHeroObject;
		GameData.TrainInfo trainInfo = GameData.getInstance().trainInfoDic[trainID.ToString()];
		GameData.LevelInfo levelInfo = trainData != null ? trainData.getTrainLevel() : null;

		// 기본상태로 변경
		infoBg.SetActive(false);
		lockBg.SetActive(false);
		selectButtonPanel.SetActive(false);
		buyButton.SetActive(false);
		_isLockSelect = false;

		// By default the tail view is shown and the train is moved right. The locked branch below
		// hides the tail and centres the train instead, and isTrainDustON follows the same split.
		GameObject tailUI = GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN_TRAIN).GetComponent<MainTrainManager>().mainTailObject;
		GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN_TRAIN).GetComponent<MainTrainManager>().moveRightTrainObject();
		bool isTrainDustON = true;
		tailUI.SetActive(true);

		_updateTrainTotal();
		// 해금되어 선택된 상태.
		if(trainData != null && trainData.isGet)
		{
			_isActiveSelect = true;

			infoBg.SetActive(true);
			selectButton.GetComponent<UISprite>().spriteName = "ui_button_select";
			infoIcon.spriteName = "ui_character_icon_" + trainID.ToString() ;
			infoLevelLabel.text = levelInfo.level.ToString();
			infoGaugeLabel.text = levelInfo.restExp.ToString() + "/" + levelInfo.maxExp.ToString();
			
			Debug.Log("LEVEL INFO EXP = "+levelInfo.restExp + "   MAX EXP = "+levelInfo.maxExp);
			
			// Fill ratio of the experience gauge. For example, restExp 30 with maxExp 120 gives
			// 0.25; the float casts keep the quotient fractional.
			infoGaugeBar.fillAmount = (float)levelInfo.restExp / (float)levelInfo.maxExp;

			// Saved index of the chosen tail, compared below with each tail's position in
			// trainTailList.
			int selectedTailSequence = trainData.selectedSequence;
            Debug.Log("TRAIN = " + trainID + "   SELECT SEQUENCE = " + selectedTailSequence);

			List<GameData.TailInfo> trainTailList = _getTrainTailList(trainID);

			// Every cell is hidden first and then only as many as this train has tails are shown
			// again, so cells left over from a train with more tails disappear.
			for(int i = 0; i < tailObjectList.Count; i++)
			{
				tailObjectList[i].obj.SetActive(false);
			}


			for(int i = 0; i < trainTailList.Count; i++)
			{
				tailObjectList[i].obj.SetActive(true);

				

				GameData.TailInfo tailInfo = GameData.getInstance().tailInfoDic[trainTailList[i].tailID.ToString()];
				GameData.TailData tailData = GameData.getInstance().getTailData(trainTailList[i].tailID);
				bool isLock = true;
				// A tail counts as locked until its data is marked active, so getTailData must
				// return data for every listed tail.
				if(tailData.isActive)
				{
					isLock = false;
				}
				
				bool isSelected = false;
				// Only the saved tail drives the train view's tail animation and gets the
				// highlighted cell.
				if(i == selectedTailSequence)
				{
					GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN_TRAIN).GetComponent<MainTrainManager>().updateTailAnimation(trainTailList[i].tailID, isLock);
					isSelected = true;
				}

				tailObjectList[i].tailID = trainTailList[i].tailID;
				// selectTail is passed as the callback, so tapping a cell calls back into this
				// class with that cell's tail ID.
				tailObjectList[i].obj.GetComponent<CharacterTailCellManager>().initTailCell(trainTailList[i].tailID, isLock, isSelected, selectTail);
			}



			trainObject.GetComponent<tk2dSpriteAnimator>().Play("train_" + trainInfo.name + "_left");
		}
		else	// LOCK
		{
			_isActiveSelect = false;

			lockBg.SetActive(true);
			selectButton.GetComponent<UISprite>().spriteName = "ui_button_bg";
			// Mission-locked trains set _isLockSelect and grey out the select button, so
			// onSelectButton ignores presses on them. Any other mission type means the train is
			// bought with currency, so the price panel is shown instead.
			if(trainInfo.missionType == GameData.CHARACTER_MISSION.DOWNLOAD_INFINTESTAIRS)
			{
				_isLockSelect = true;
				selectButton.GetComponent<UISprite>().spriteName = "ui_button_select_off";
				lockDescriptionLabel.text = LanguageManager.getInstance().getUnlockDownload();
			}
			else if(trainInfo.missionType == GameData.CHARACTER_MISSION.STAGE_MODE)
			{
				_isLockSelect = true;
				selectButton.GetComponent<UISprite>().spriteName = "ui_button_select_off";
				lockDescriptionLabel.text = LanguageManager.getInstance().getStageModeClear(trainInfo.condition);
			}
			else if(trainInfo.missionType == GameData.CHARACTER_MISSION.SCORE)
			{
				_isLockSelect = true;
				selectButton.GetComponent<UISprite>().spriteName = "ui_button_select_off";
				lockDescriptionLabel.text = LanguageManager.getInstance().getMissionBest(trainInfo.condition);
			}
			else
			{
				GameData.CURRENCY_TYPE currencyType = trainInfo.currencyType;
				int price = trainInfo.price;
				_activeSelectButtonPanel(currencyType, price);
				lockDescriptionLabel.text = LanguageManager.getInstance().getPossibleUnlockCoinDescription();
			}


			tailUI.SetActive(false);
			GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN_TRAIN).GetComponent<MainTrainManager>().moveCenterTrainObject();

			lockIcon.spriteName = "ui_character_icon_" + trainID.ToString() + "_off";

			

			trainObject.GetComponent<tk2dSpriteAnimator>().Play("train_" + trainInfo.name + "_lock");

			isTrainDustON = false;
		}
		// isTrainDustON is false only when the locked branch ran.
		GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN_TRAIN).GetComponent<MainTrainManager>().updateTrainDust(trainID, isTrainDustON);

		trainNameLabel.text = GameData.getInstance().trainInfoDic[trainID.ToString()].getNameText();

	}

	/// <summary>
	/// Shows the price panel with a coin or gem icon. A currency type other than those two keeps
	/// whichever icon was set before.
	/// </summary>
	private void _activeSelectButtonPanel(GameData.CURRENCY_TYPE currencyType, int price)
	{
		selectButton.GetComponent<UISprite>().spriteName = "ui_button_bg";
		selectButtonPanel.SetActive(true);

		if(currencyType == GameData.CURRENCY_TYPE.COIN)
		{
			selectButtonIcon.spriteName = "ui_gameover_video_coin";
		}
		else if(currencyType == GameData.CURRENCY_TYPE.GEM)
		{
			selectButtonIcon.spriteName = "ui_gameover_video_gem";
		}
		selectButtonLabel.text = price.ToString();
	}

	/// <summary>
	/// Finds the train's tail whose 1-based sequence matches the 0-based saved index, so saved
	/// index 0 matches the tail with sequence 1. The dictionary key is parsed as a TAIL_ID name, so
	/// every key must be a valid enum name. When nothing matches, locomotive1 is returned.
	/// </summary>
	private GameData.TAIL_ID _getTailID(GameData.TRAIN_ID trainID, int selectedSequence)
	{
		foreach(KeyValuePair<string, GameData.TailInfo> item in GameData.getInstance().tailInfoDic)
		{
			if(item.Value.trainID == trainID && (item.Value.sequence - 1) == selectedSequence)	// 내부적으로는 -1 해줌. 0부터 시작
			{
				return (GameData.TAIL_ID)System.Enum.Parse(typeof(GameData.TAIL_ID), item.Key);
			}
		}

		return GameData.TAIL_ID.locomotive1;
	}

	/// <summary>
	/// Selects the tail.
	/// </summary>
	/// <param name="tailID">Tail I.</param>
	public void selectTail(GameData.TAIL_ID tailID)
	{
		// Visits every cell so each one learns whether it is the chosen one. Only the cell whose
		// tailID matches changes state, and all the others are drawn unselected.
		for(int i = 0; i < tailObjectList.Count; i++)
		{
			bool isSelected = false;
			if(tailObjectList[i].tailID == tailID)
			{
				GameData.TailData tailData = GameData.getInstance().getTailData(tailID);
				bool isTailLock = false;


				_selectTailID = tailID;

				_isActiveTailLockSelect = false;
				selectButtonPanel.SetActive(false);
				selectButton.GetComponent<UISprite>().spriteName = "ui_button_select";

				isSelected = true;
				// An owned tail becomes the selected tail at once, is saved, and its cell index i
				// is stored as the train's selected index. A locked tail instead sets
				// _isActiveTailLockSelect and shows its price, so the next select press starts a
				// purchase.
				if(tailData.isActive)
				{
					GameData.getInstance().selectedTail = tailID;
                    SaveData.getInstance().setData(SaveData.SAVE_DATA.SELECTED_TAIL, GameData.getInstance().selectedTail.ToString());
                    GameData.getInstance().updateTrainData(_selectTrainID, null, null, false, i);
                }
				else
				{
					isTailLock = true;
					_isActiveTailLockSelect = true;
					
					GameData.TailInfo tailInfo = GameData.getInstance().tailInfoDic[tailID.ToString()];
					GameData.CURRENCY_TYPE currencyType = tailInfo.currencyType;
					int price = tailInfo.price;
					_activeSelectButtonPanel(currencyType, price);
				}
				GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN_TRAIN).GetComponent<MainTrainManager>().updateTailAnimation(tailID, isTailLock);
			}
			tailObjectList[i].obj.GetComponent<CharacterTailCellManager>().updateTailCell(isSelected);
		}
	}

	/// <summary>
	/// Steps down to the previous active train, wrapping from below 1 to 19. The wrap check runs
	/// only inside the loop, so a first step to 0 is tested as a sequence before wrapping. The loop
	/// continues until _isActiveCharacter reports an active train.
	/// </summary>
	public void onLeftButton()
	{
		_trainSequence--;

		while(!_isActiveCharacter(_trainSequence))
		{
			_trainSequence--;
			if(_trainSequence < 1)
			{
				_trainSequence = 19;
			}
		}

		_isActiveTailLockSelect = false;
		_selectTrainID = (GameData.TRAIN_ID)getTrainID(_trainSequence);
		Debug.Log("SELECTED TRAIN ID = " + _selectTrainID);

		selectTrain(_selectTrainID);
    }

	/// <summary>
	/// Returns false when no train has this sequence, so the stepping loops skip gaps and
	/// out-of-range numbers.
	/// </summary>
	private bool _isActiveCharacter(int sequence)
	{
		GameData.TRAIN_ID? id = getTrainID(sequence);
		if(id == null)
			return false;

		return GameData.getInstance().trainInfoDic[id.ToString()].isActive;
	}

	/// <summary>
	/// Scans trainInfoDic and returns the first train with this sequence, or null when none has it.
	/// Callers that cast the result to TRAIN_ID throw on null.
	/// </summary>
	public GameData.TRAIN_ID? getTrainID(int sequence)
	{
		Debug.Log("GET TRAIN SEQUENCE = "+sequence);

		foreach(KeyValuePair<string, GameData.TrainInfo> item in GameData.getInstance().trainInfoDic)
		{
			if(item.Value.sequence == sequence)
			{
				return item.Value.trainID;
			}
		}
		return null;
	}

	/// <summary>
	/// Mirror of onLeftButton. Starting from 19, the loop tests 20, then 21 wraps to 1, and it
	/// stops at the first active train from 1 upward, provided no train carries sequence 20.
	/// </summary>
	public void onRightButton()
	{
		_trainSequence++;

		while(!_isActiveCharacter(_trainSequence))
		{
			_trainSequence++;
			if(_trainSequence > 19)
			{
				_trainSequence = 1;
			}
		}

		_isActiveTailLockSelect = false;
		_selectTrainID = (GameData.TRAIN_ID)getTrainID(_trainSequence);

		selectTrain(_selectTrainID);
    }

	/// <summary>
	/// Stores the tail's 0-based position as the train's selected index (sequence 3 becomes 2) and
	/// marks the tail active. Callers redraw with selectTrain afterwards.
	/// </summary>
	private void _unlockTail(GameData.TAIL_ID tailID)
	{
		GameData.TailInfo tailInfo = GameData.getInstance().tailInfoDic[tailID.ToString()];

		GameData.getInstance().updateTrainData(_selectTrainID, null, null, null, tailInfo.sequence - 1);
		GameData.getInstance().updateTailData(tailID, true);
	}

	public void onSelectCollectionButton()
	{
		GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN).GetComponent<MainUIManager>().showCollection();
	}

	/// <summary>
	/// Tapping outside closes the buy confirmation and drops one pending purchase flag, checking
	/// the train flag before the tail flag.
	/// </summary>
	public void onBuyBgButton()
	{
		if(_isActiveBuyButton)
		{
			buyButton.SetActive(false);
			_isActiveBuyButton = false;
		}
		else if(_isActiveTailBuyButton)
		{
			buyButton.SetActive(false);
			_isActiveTailBuyButton = false;
		}
	}

	/// <summary>
	/// Carries out the purchase that onSelectButton armed after checking the balance, so this
	/// method only subtracts the price. The tail flag is tested first; otherwise the shown train is
	/// bought. Each path unlocks the item, redraws through selectTrain and clears its flag, and
	/// analytics are sent only for coin payments.
	/// </summary>
	public void onBuyButton()
	{
		if(_isActiveTailBuyButton)	// Tail 추가 해금하기.
		{
			GameData.TailInfo tailInfo = GameData.getInstance().tailInfoDic[_selectTailID.ToString()];
			if(tailInfo.currencyType == GameData.CURRENCY_TYPE.COIN)
			{
				int price = tailInfo.price;
				GameData.getInstance().playData.coinCount = GameData.getInstance().playData.coinCount - price;
				GameData.getInstance().updateCoinCount(true);

				AnalyticsManager.getInstance().sendGoogleAnalytics(AnalyticsManager.ANALYTICS_CATEGORY.coin_use, AnalyticsManager.ANALYTICS_ACTION.coin_tail, tailInfo.tailID.ToString());

				_unlockTail(_selectTailID);
				selectTrain(_selectTrainID);
			}
			else
			{
				int price = tailInfo.price;
				GameData.getInstance().playData.gemCount = GameData.getInstance().playData.gemCount - price;
				GameData.getInstance().updateGemCount(true);

				_unlockTail(_selectTailID);
				selectTrain(_selectTrainID);
			}
			GameData.getInstance().getMainGame().playBuySound();
			_isActiveTailBuyButton = false;
			_isActiveTailLockSelect = false;
		}
		else	// Train 추가 해금하기.
		{
			GameData.TRAIN_ID trainID = (GameData.TRAIN_ID)getTrainID(_trainSequence);
			GameData.TrainInfo trainInfo = GameData.getInstance().trainInfoDic[trainID.ToString()];
			GameData.TrainData trainData = GameData.getInstance().getTrainData(trainID);
			if(trainInfo.currencyType == GameData.CURRENCY_TYPE.COIN)
			{
				int price = trainInfo.price;
				GameData.getInstance().playData.coinCount = GameData.getInstance().playData.coinCount - price;
				GameData.getInstance().updateCoinCount(true);

				AnalyticsManager.getInstance().sendGoogleAnalytics(AnalyticsManager.ANALYTICS_CATEGORY.coin_use, AnalyticsManager.ANALYTICS_ACTION.coin_tail, trainInfo.trainID.ToString());

				GameData.getInstance().unlockTrain(trainID);
				selectTrain(trainID);
			}
			else
			{
				int price = trainInfo.price;
				GameData.getInstance().playData.gemCount = GameData.getInstance().playData.gemCount - price;
				GameData.getInstance().updateGemCount(true);

				GameData.getInstance().unlockTrain(trainID);
				selectTrain(trainID);
			}
			GameData.getInstance().getMainGame().playBuySound();
			_isActiveBuyButton = false;
		}
	}

	/// <summary>
	/// Picks one of four outcomes from the flags set by selectTrain and selectTail. It ignores
	/// mission-locked trains, offers a locked tail for sale, offers the shown train for sale, or
	/// makes the owned train the selected one. For a sale, enough currency shows the buy button and
	/// arms onBuyButton; too few coins runs the main UI's coin prompt, and too few gems opens the
	/// gem shop.
	/// </summary>
	public void onSelectButton()
	{
		if(_isLockSelect)
			return;

		if(_isActiveTailLockSelect)	// 해금 Tail 이 선택됨.
		{
			GameData.TailInfo tailInfo = GameData.getInstance().tailInfoDic[_selectTailID.ToString()];
			if(tailInfo.currencyType == GameData.CURRENCY_TYPE.COIN)
			{
				int price = tailInfo.price;
				if(GameData.getInstance().playData.coinCount >= price)
				{
					_isActiveTailBuyButton = true;
					buyButton.SetActive(true);
				}
				else
				{
					GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN).GetComponent<MainUIManager>().runNeedCoinAction();
				}
			}
			else
			{
				int price = tailInfo.price;
				if(GameData.getInstance().playData.gemCount >= price)
				{
					_isActiveTailBuyButton = true;
					buyButton.SetActive(true);
				}
				else
				{
					GameData.getInstance().getMainGame().showGemShop(null);
				}
			}
		}
		else if(!_isActiveSelect)	// Lock Train 이 선택됨은 위에서 걸러짐. 프리미엄 코인으로만 해금되는 Train 인 경우.
		{
			GameData.TRAIN_ID trainID = (GameData.TRAIN_ID)getTrainID(_trainSequence);
			GameData.TrainInfo trainInfo = GameData.getInstance().trainInfoDic[trainID.ToString()];
			GameData.TrainData trainData = GameData.getInstance().getTrainData(trainID);
			if(trainInfo.currencyType == GameData.CURRENCY_TYPE.COIN)
			{
				int price = trainInfo.price;
				if(GameData.getInstance().playData.coinCount >= price)
				{
					_isActiveBuyButton = true;
					buyButton.SetActive(true);
				}
				else
				{
					GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN).GetComponent<MainUIManager>().runNeedCoinAction();
				}
			}
			else
			{
				int price = trainInfo.price;
				if(GameData.getInstance().playData.gemCount >= price)
				{
					_isActiveBuyButton = true;
					buyButton.SetActive(true);
				}
				else
				{
					GameData.getInstance().getMainGame().showGemShop(null);
				}
			}
		}
		else	// Train 선택됨.
		{
			// Saves the train and plays its horn. It then picks the train's saved tail through
			// _getTailID and selectTail, which also saves the tail, before returning to the main
			// menu.
			GameData.TRAIN_ID trainID = (GameData.TRAIN_ID)getTrainID(_trainSequence);
			GameData.getInstance().selectedTrain = trainID;
            SaveData.getInstance().setData(SaveData.SAVE_DATA.SELECTED_TRAIN, GameData.getInstance().selectedTrain.ToString());
            SaveData.getInstance().updateSaveData();
            GameData.getInstance().getMainGame().playSound("train/sound_" + trainID.ToString() + "_horn");	// add sound

            GameData.TrainData trainData = GameData.getInstance().getTrainData(trainID);
			GameData.TAIL_ID tailID = _getTailID(trainID, trainData.selectedSequence);
			selectTail(tailID);

			GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN).GetComponent<MainUIManager>().activeMenu(GameData.MENU_TYPE.MAIN);
		}
	}

	#endregion
}
