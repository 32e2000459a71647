/*
 * Runs the main menu screen. activeMenu is the single switch point: it hides every sub-panel
 * through _initMenu, records the menu in GameData, shows the chosen menu's panels, and places the
 * coin counter and shop button. The MAIN, CHARACTER, MODE and MAP menus go through _initGameUI,
 * which tears down the running game, leaves the bonus map and restarts the train display. The
 * class also counts daily access for attendance and achievements, flashes the coin label on
 * request, and routes button presses to popups held by the main game object.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainUIManager : MonoBehaviour
{
	/// <summary>
	/// [Serializable] lets Unity edit the two references in the inspector.
	/// </summary>
	[Serializable]
	public class BottomMenuInfo
	{
		public GameObject button;
		public GameObject on;
	}
	
	public GameObject attendPopupPrefab;
	public GameObject mainTitle;
	public GameObject mainTrainPanel;
	public GameObject characterSelectUI;
	public GameObject mapSelectUI;
	public GameObject modeSelectUI;
	public GameObject collectionUI;
	public GameObject pvpUI;
	public GameObject pvpResultUI;
	
	public GameObject bottomUI;
	public GameObject mainCoinBg;
	public GameObject mainGemBg;
	public UILabel mainCoinLabel;
	public UILabel mainGemLabel;
	
	public GameObject mainMissionNew;
	public GameObject mainModeNew;
	public GameObject mainCharacterNew;
	public GameObject mainMapNew;
	
	public GameObject shopButton;
	public GameObject modeFlag;
	public UISprite modeText;
	public GameObject pvpButton;
	public GameObject shopButtonIOS;
	
	private bool _isUpdateGameCamera;
	private float _nowGameCameraUpdateTime;
	
	private bool _isNeedCoinAction;
	
	#region base methods.
	void Start()
	{
		GameData.getInstance().getMainGame().initGPGSLogin();
		
		pvpButton.SetActive(true);
		shopButton.SetActive(true);
		shopButtonIOS.SetActive(false);
		
		// Banner refresh time.
		GameData.getInstance().bannerRefreshTime = Time.time;
	}

	/// <summary>
	/// On success this sets the GPGS login flag and grants ACHIEVEMENT_1; a failed attempt changes
	/// nothing.
	/// </summary>
	static void ProcessAuthentication (bool isSuccess) {
        if (isSuccess) {
			GPGSManager.getInstance().isLoginGPGS = true;
			AchievementManager.getInstance().setAchievement(GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_1);
        }
    }
	
	void Update()
	{
	}
	#endregion
	
	#region public methods.
	public void showAttendPopup()
	{
		// Today is compared with two stored days: accessUpdateDate gates the access counter and
		// attendDate gates the popup, so the two can hold different days.
		int date = GameData.getInstance().getNowDay();
		// Any day that differs from the stored one counts, so the days need not be consecutive; a
		// return after a week raises accessDate by one.
		if(date != GameData.getInstance().playData.accessUpdateDate)
		{
			GameData.getInstance().playData.accessDate++;
			GameData.getInstance().playData.accessUpdateDate = date;
			
			// These checks repeat on every later new day once their thresholds are reached. From 7
			// days ACHIEVEMENT_19 is set, and from 16 days both 19 and 20 are set again each new
			// day.
			if(GameData.getInstance().playData.accessDate >= 7)
			{
				AchievementManager.getInstance().setAchievement(GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_19);
			}
			if(GameData.getInstance().playData.accessDate >= 16)
			{
				AchievementManager.getInstance().setAchievement(GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_20);
			}
			
			AnalyticsManager.getInstance().sendGoogleAnalytics(AnalyticsManager.ANALYTICS_CATEGORY.attendance_total, GameData.getInstance().playData.accessDate.ToString(), GameData.getInstance().getTotalScoreText(GameData.getInstance().playData.totalScore));
			AnalyticsManager.getInstance().sendGoogleAnalytics(AnalyticsManager.ANALYTICS_CATEGORY.attendance_train, GameData.getInstance().playData.accessDate.ToString(), GameData.getInstance().getAmountTrain().ToString());
			AnalyticsManager.getInstance().sendGoogleAnalytics(AnalyticsManager.ANALYTICS_CATEGORY.stage, AnalyticsManager.ANALYTICS_ACTION.level, GameData.getInstance().playData.bestStage.ToString());
			
			// Both values are written before updateSaveData, so a second visit on the same day
			// does not count again.
			SaveData.getInstance().setData(SaveData.SAVE_DATA.ACCESS_DATE, GameData.getInstance().playData.accessDate.ToString());
			SaveData.getInstance().setData(SaveData.SAVE_DATA.ACCESS_UPDATE_DATE, GameData.getInstance().playData.accessUpdateDate.ToString());
			SaveData.getInstance().updateSaveData();
		}
		
		// This block does not write attendDate, so the popup appears on every call until
		// attendDate matches today.
		if(date != GameData.getInstance().playData.attendDate)
		{
			GameObject attendPopup = Instantiate(attendPopupPrefab);
			attendPopup.transform.parent = transform;
			attendPopup.transform.localScale = new Vector3(1f, 1f, 1f);
			attendPopup.transform.localPosition = new Vector3(0f, -50f, 0f);
			attendPopup.GetComponent<AttendPopupManager>().updateAttendPopup();
		}
	}
	
	public void onSelectStartButton()
	{
		activeMenu(GameData.MENU_TYPE.GAME);
	}
	
	public void updateMainUI()
	{
		activeMenu(GameData.MENU_TYPE.MAIN);
	}
	
	public void updateCoinCount()
	{
		mainCoinLabel.text = GameData.getInstance().playData.coinCount.ToString();
	}
	
	public void updateGemCount()
	{
		mainGemLabel.text = GameData.getInstance().playData.gemCount.ToString();
	}
	
	public void onSelectShareButton()
	{
		
	}
	
	public void onSelectMysteryBoxButton()
	{
		
	}
	
	public void onSelectSettingButton()
	{
		GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.SETTING).SetActive(true);
		GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.SETTING).GetComponent<SettingManager>().initSettingPopup();
	}
	#endregion
	
	#region private methods.
	/// <summary>
	/// Hides the sub-panels that activeMenu may show. collectionUI and mainTrainPanel are not
	/// touched, so they keep their state across menu changes.
	/// </summary>
	private void _initMenu()
	{
		mainTitle.SetActive(false);
		bottomUI.SetActive(false);
		characterSelectUI.SetActive(false);
		modeSelectUI.SetActive(false);
		mapSelectUI.SetActive(false);
		pvpUI.SetActive(false);
		pvpResultUI.SetActive(false);
	}
	
	/// <summary>
	/// Clears the game objects, redraws the background for selectedMap with isOff false, shows the
	/// MAIN UI, and hides GAME_TOP and RESULT.
	/// </summary>
	private void _hideGameUI()
	{
		GameData.getInstance().getMainGame().removeGameObject();
		GameData.getInstance().getMainGame().updateBgTileList(GameData.getInstance().selectedMap, false);
		
		GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN).SetActive(true);
		GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.GAME_TOP).SetActive(false);
		GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.RESULT).SetActive(false);
	}
	
	private void _initGameUI()
	{
		// The order matters here. _hideGameUI draws the background for selectedMap, which may
		// still be the bonus map; _initBonusStage then restores the previous map and redraws, so
		// the rails set below use the restored map.
		GameData.getInstance().getMainGame().playBGM();
		
		_hideGameUI();
		
		_initBonusStage();
		
		// The new-mode badge mirrors IS_NEW_MODE, which opening the MODE menu clears.
		if(GameData.getInstance().onOffDic[GameData.ONOFF_ID.IS_NEW_MODE])
			mainModeNew.SetActive(true);
		else
			mainModeNew.SetActive(false);
		
		_isUpdateGameCamera = false;
		
		mainTrainPanel.GetComponent<MainTrainManager>().startAnimation();
		mainTrainPanel.GetComponent<MainTrainManager>().updateRailList(GameData.getInstance().selectedMap);
		GameData.getInstance().isStartGame = false;
	}
	
	private void _updateModeFlag()
	{
		modeFlag.SetActive(false);
		if(GameData.getInstance().selectedMode == GameData.MODE_ID.STAGE)
		{
			modeFlag.SetActive(true);
		}
	}
	
	/// <summary>
	/// Every call starts with all sub-panels hidden, so each menu only shows its own. COLLECTION
	/// and MISSION end with nothing extra shown and the coin counter moved away from its main
	/// position.
	/// </summary>
	public void activeMenu(GameData.MENU_TYPE menu)
	{
		_initMenu();
		
		GameData.getInstance().menuType = menu;
		
		bool isMain = false;
		
		switch(menu)
		{
			case GameData.MENU_TYPE.GAME:
				GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN).SetActive(false);
				GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.RESULT).SetActive(false);
				GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.GAME_TOP).SetActive(true);
				// The bonus map never carries into a new game: beforeSelectedMap is restored
				// before startGame is called.
				if(GameData.getInstance().selectedMap == GameData.MAP_ID.bonus)
				{
					GameData.getInstance().selectedMap = GameData.getInstance().beforeSelectedMap;
				}
				GameData.getInstance().getMainGame().startGame();
				GameData.getInstance().isStartGame = true;
				break;
				
			case GameData.MENU_TYPE.RESULT:
				// RESULT only opens the result popup; the title and bottom bar stay hidden from
				// _initMenu.
				GameData.getInstance().getMainGame().showResultPopup();
				break;
				
			case GameData.MENU_TYPE.MAIN:
				_initGameUI();
				_initMainCoinLabel();
				// Returning to the main menu leaves REALTIME and restores the mode chosen before
				// it.
				if(GameData.getInstance().selectedMode == GameData.MODE_ID.REALTIME)
				{
					GameData.getInstance().selectedMode = GameData.getInstance().previousSelectMode;
				}
				_updateModeFlag();
				updateCoinCount();
				
				mainTitle.SetActive(true);
				bottomUI.SetActive(true);
				
				GameData.getInstance().getMainGame().setHeroPosition(0f, 0f);
				GameData.getInstance().getMainGame().setGameCameraMove(false);
				GameData.getInstance().getMainGame().initGameCamera();
				isMain = true;
				break;
				
			case GameData.MENU_TYPE.CHARACTER:
				_initGameUI();
				
				characterSelectUI.SetActive(true);
				characterSelectUI.GetComponent<CharacterSelectManager>().initCharacterSelectUI();
				break;
				
			case GameData.MENU_TYPE.MODE:
				_initGameUI();
				// The flag is cleared after _initGameUI has already shown the badge, so the badge
				// disappears on the next menu that runs _initGameUI.
				if(GameData.getInstance().onOffDic[GameData.ONOFF_ID.IS_NEW_MODE])
					GameData.getInstance().updateOnOff(GameData.ONOFF_ID.IS_NEW_MODE, false, true);
				
				modeSelectUI.SetActive(true);
				modeSelectUI.GetComponent<ModeSelectManager>().initModeSelectUI();
				break;

			case GameData.MENU_TYPE.COLLECTION:
				
				break;
				
			case GameData.MENU_TYPE.MAP:
				_initGameUI();
				
				mapSelectUI.SetActive(true);
				mapSelectUI.GetComponent<MapSelectManager>().initMapSelectUI();
				break;
				
			case GameData.MENU_TYPE.MISSION:
				break;
		}
		
		// Only the main menu keeps the coin counter at y = -40 with the shop button below it at
		// -105. Every other menu moves the counter to y = 250 and hides the shop button.
		if(isMain)
		{
			mainCoinBg.transform.localPosition = new Vector3(235f, -40f, 0f);
			shopButton.SetActive(true);
			shopButton.transform.localPosition = new Vector3(235f, -105f, 0f);
		}
		else
		{
			mainCoinBg.transform.localPosition = new Vector3(235f, 250f, 0f);
			shopButton.SetActive(false);
		}
	}
	
	/// <summary>
	/// When the bonus map is selected, this restores beforeSelectedMap, hides the bonus panel, and
	/// redraws the background and rails for it. For any other map it does nothing.
	/// </summary>
	private void _initBonusStage()
	{
		if(GameData.getInstance().selectedMap == GameData.MAP_ID.bonus)
		{
			GameData.getInstance().selectedMap = GameData.getInstance().beforeSelectedMap;
			GameData.getInstance().getMainGame().hideBonusPanel();
			GameData.getInstance().getMainGame().updateBgTileList(GameData.getInstance().selectedMap, false);
			GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN_TRAIN).GetComponent<MainTrainManager>().updateRailList(GameData.getInstance().selectedMap);
		}
	}
	
	public void onSelectMapButton()
	{
		activeMenu(GameData.MENU_TYPE.MAP);
	}
	
	public void onSelectCharacterButton()
	{
		activeMenu(GameData.MENU_TYPE.CHARACTER);
	}
	
	public void onSelectModeButton()
	{
		activeMenu(GameData.MENU_TYPE.MODE);
	}
	
	public void onSelectMissionButton()
	{
		GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MISSION).SetActive(true);
		GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MISSION).GetComponent<MissionManager>().initMission();
	}
	
	public void showCollection()
	{
		// This opens outside activeMenu, so other panels keep their state.
		collectionUI.SetActive(true);
		collectionUI.GetComponent<CollectionManager>().initCollection();
	}
	
	public void runNeedCoinAction()
	{
		// The flag keeps a second flash from starting while one runs; _initMainCoinLabel clears
		// it.
		if(_isNeedCoinAction) return;
		
		_isNeedCoinAction = true;
		StartCoroutine(needCoinAction());
	}
	
	/// <summary>
	/// Resets the label to white with the tween off. The main menu also calls this, which ends any
	/// running flash early.
	/// </summary>
	private void _initMainCoinLabel()
	{
		mainCoinLabel.color = Color.white;
		mainCoinLabel.GetComponent<TweenColor>().enabled = false;
		_isNeedCoinAction = false;
	}
	
	/// <summary>
	/// Enables the color tween, adds Time.deltaTime on each fixed-update step, and once the total
	/// reaches 0.5 calls _initMainCoinLabel and ends.
	/// </summary>
	private IEnumerator needCoinAction()
	{
		float nowTime = 0f;
		mainCoinLabel.GetComponent<TweenColor>().enabled = true;
		while(true)
		{
			if(nowTime >= 0.5f)
			{
				_initMainCoinLabel();
				break;
			}
			nowTime += Time.deltaTime;
			yield return new WaitForFixedUpdate();
		}
	}
	
	public void onSelectRankingButton()
	{
		AchievementManager.getInstance().showLeaderboard();
	}
	
	public void onSelectAchievementButton()
	{
		Social.ShowAchievementsUI();
	}
	
	public void onSelectPvpButton()
	{
		// With no network the button does nothing. Otherwise a signed-in GPGS player gets the PvP
		// popup, and anyone else gets a login attempt instead.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			return;
		}
		
		if(GPGSManager.getInstance().isLoginGPGS)
		{
			pvpUI.SetActive(true);
			pvpUI.GetComponent<PvpPopupManager>().initPvp();
		}
		else
		{
			GameData.getInstance().getMainGame().tryGPGSLogin();
		}
	}
	
	public void onSelectShopButton()
	{
		GameData.getInstance().getMainGame().showShop(null);
	}
	
	public void onSelectShopButtonOff()
	{
	}
	
	public void onSelectCollectionButton()
	{
		
	}
	
	public void onSelectCoinShop()
	{
		GameData.getInstance().getMainGame().showCoinShop();
	}
	
	public void onSelectGemShop()
	{
		GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.GEM_SHOP).SetActive(true);
	}
	#endregion
}
