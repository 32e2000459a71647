using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// The game's state and rules: ids and kinds (nested enums), the trains / tails / maps tables read
/// from the shipped data file, the player's progress (playData, per-train and per-tail data,
/// missions, on/off settings) and the rules that read them.
/// </summary>
public class GameData
{
	#region ENUM

	public enum TRAIN_ID
	{
		locomotive,
		tram,
		bullet,
		steam,
		subway,
		monorail,
		cable,
		rocket,
	}

	public enum TAIL_ID
	{
		locomotive1,
		locomotive2,
		locomotive3,
		tram1,
		tram2,
		tram3,
		bullet1,
		bullet2,
		bullet3,
		steam1,
		steam2,
		steam3,
		subway1,
		subway2,
		subway3,
		monorail1,
		monorail2,
		monorail3,
		cable1,
		cable2,
		cable3,
		rocket1,
		rocket2,
		rocket3,
	}

	public enum MAP_ID
	{
		grassland,
		desert,
		snowfield,
		bonus,
	}

	public enum MODE_ID
	{
		NORMAL,
		STAGE,
		REALTIME,
	}

	public enum MODE_STAGE_ID
	{
		STAGE_1 = 0,
		STAGE_2,
		STAGE_3,
		STAGE_4,
		STAGE_5,
		STAGE_6,
		STAGE_7,
		STAGE_8,
		STAGE_9,
		STAGE_10,
		STAGE_11,
		STAGE_12,
		STAGE_13,
		STAGE_14,
		STAGE_15,
		STAGE_16,
		STAGE_17,
		STAGE_18,
		STAGE_19,
		STAGE_20,
	}

	public enum SCENE_ID
	{
		MAIN,
		GAME,
	}

	public enum MENU_TYPE
	{
		MAIN,
		GAME,
		RESULT,
		CHARACTER,
		MODE,
		COLLECTION,
		MAP,
		MISSION,
	}

	public enum MAIN_UI
	{
		MAIN,
		RESULT,
		GAME_TOP,
		MAIN_TRAIN,
		SETTING,
		MISSION,
		COIN_SHOP,
		GEM_SHOP,
	}

	public enum POPUP_TYPE
	{
		ATTEND_POPUP,
		CHARACTER_SELECT,
		COIN_SHOP,
		COLLECTION,
		CONTINUE,
		GEM_SHOP,
		MAP_SELECT,
		MISSION,
		MODE_SELECT,
		PAUSE,
		POPUP,
		PROMOTION_POPUP,
		PVP_POPUP,
		PVP_TIER,
		REWARD_POPUP,
		SETTING,
		SHARE,
		SHOP,
		TUTORIAL,
		UNLOCK_POPUP,
	}

	/// <summary>Sorting orders of the game world; tail cars add their index to TAIL.</summary>
	public enum GAME_LAYER
	{
		BG = 0,
		BLOCK = 1,
		BLOCK_OBJECT = 2,
		TAIL = 10,
		HERO = 40,
		COMBO_EFFECT = 50,
		MAIN_UI = 60,
	}

	public enum BLOCK_WAY
	{
		CENTER,
		UP,
		LEFT,
		RIGHT,
	}

	public enum HERO_WAY
	{
		UP,
		LEFT,
		RIGHT,
	}

	public enum DRAG_WAY
	{
		NONE,
		UP,
		LEFT,
		RIGHT,
	}

	public enum RAIL_WAY
	{
		UP,
		LEFT,
		RIGHT,
		LEFT_UP,
		RIGHT_UP,
		UP_LEFT,
		UP_RIGHT,
	}

	public enum CORNER_TYPE
	{
		LEFT_UP,
		RIGHT_UP,
		UP_LEFT,
		UP_RIGHT,
	}

	public enum TRAP_WAY
	{
		LEFT_RIGHT,
		LEFT_UP,
		RIGHT_UP,
		UP_LEFT,
		UP_RIGHT,
	}

	/// <summary>A run of rails: "U4L5" is four UP rails then five LEFT rails (names are parsed).</summary>
	public enum BLOCK_TYPE
	{
		U1,
		U2,
		U3,
		U4,
		U5,
		U6,
		L1,
		L2,
		L3,
		L4,
		L5,
		L6,
		R1,
		R2,
		R3,
		R4,
		R5,
		R6,
		U1L1,
		U1L2,
		U1L3,
		U1L4,
		U1L5,
		U1L6,
		U2L1,
		U2L2,
		U2L3,
		U2L4,
		U2L5,
		U2L6,
		U3L1,
		U3L2,
		U3L3,
		U3L4,
		U3L5,
		U3L6,
		U4L1,
		U4L2,
		U4L3,
		U4L4,
		U4L5,
		U4L6,
		U5L1,
		U5L2,
		U5L3,
		U5L4,
		U5L5,
		U5L6,
		U6L1,
		U6L2,
		U6L3,
		U6L4,
		U6L5,
		U6L6,
		U1R1,
		U1R2,
		U1R3,
		U1R4,
		U1R5,
		U1R6,
		U2R1,
		U2R2,
		U2R3,
		U2R4,
		U2R5,
		U2R6,
		U3R1,
		U3R2,
		U3R3,
		U3R4,
		U3R5,
		U3R6,
		U4R1,
		U4R2,
		U4R3,
		U4R4,
		U4R5,
		U4R6,
		U5R1,
		U5R2,
		U5R3,
		U5R4,
		U5R5,
		U5R6,
		U6R1,
		U6R2,
		U6R3,
		U6R4,
		U6R5,
		U6R6,
	}

	public enum BLOCK_LEVEL
	{
		LEVEL1,
		LEVEL2,
		LEVEL3,
		LEVEL4,
	}

	public enum DASH_TYPE
	{
		NORMAL,
		POWER,
	}

	public enum COMBO_TYPE
	{
		nice,
		wow,
		amazing,
		infinite,
	}

	public enum WEATHER_TYPE
	{
		RAIN,
		SNOW,
	}

	public enum MEDAL_TYPE
	{
		none,
		bronze,
		silver,
		gold,
	}

	public enum CURRENCY_TYPE
	{
		COIN,
		GEM,
	}

	/// <summary>How a locked train opens; NONE = bought with its currency and price.</summary>
	public enum CHARACTER_MISSION
	{
		NONE,
		SCORE,
		BEST,
		STAGE_MODE,
		ATTEND,
		DOWNLOAD_INFINTESTAIRS,
	}

	/// <summary>How a map opens: TOTAL = total score reaches maxExp, ATTEND = maxExp days attended.</summary>
	public enum MAP_MISSION
	{
		NONE,
		TOTAL,
		ATTEND,
	}

	public enum MISSION_TYPE
	{
		TRAIN_BEST,
		MAP_TOTAL,
		MEDAL_TOTAL,
		PVP_WIN,
	}

	public enum UNLOCK_TYPE
	{
		TRAIN,
		TAIL,
		MAP,
		STAGE_MODE,
		STAGE_ALLCLEAR,
	}

	public enum REWARD_TYPE
	{
		COIN,
		GEM,
		DASH_TICKET,
		PVP_TICKET,
	}

	public enum ONOFF_ID
	{
		IS_ON_BGM,
		IS_ON_SOUND,
		IS_ON_VIBRATOR,
		IS_REMOVE_ADS,
		IS_NEW_MODE,
	}

	public enum SPRITE_COLLECTION
	{
		CHARACTER,
		CHARACTER2,
	}

	/// <summary>Store items; the receipt server answers with the index of one of these.</summary>
	public enum INAPP_ID
	{
		GEM_1,
		GEM_2,
		GEM_3,
		DASH_TICKET_1,
		DASH_TICKET_2,
		DASH_TICKET_3,
		REMOVE_ADS,
	}

	public enum TRANSLATE_MESSAGE_TYPE
	{
		PURCHASE_COMPLETE,
		PURCHASE_FAILED,
		RESTORE_EMPTY,
		EXIT_USER,
		INPUT_ERROR,
	}

	public enum ACHIEVEMENT_TYPE
	{
		ACHIEVEMENT_1,
		ACHIEVEMENT_2,
		ACHIEVEMENT_3,
		ACHIEVEMENT_4,
		ACHIEVEMENT_5,
		ACHIEVEMENT_6,
		ACHIEVEMENT_7,
		ACHIEVEMENT_8,
		ACHIEVEMENT_9,
		ACHIEVEMENT_10,
		ACHIEVEMENT_11,
		ACHIEVEMENT_12,
		ACHIEVEMENT_13,
		ACHIEVEMENT_14,
		ACHIEVEMENT_15,
		ACHIEVEMENT_16,
		ACHIEVEMENT_17,
		ACHIEVEMENT_18,
		ACHIEVEMENT_19,
		ACHIEVEMENT_20,
	}

	#endregion

	#region CLASS

	/// <summary>One run's score sheet.</summary>
	public class ScoreData
	{
		public int score;
		public int tailCount;
		public int nowTailCount;
		public int coinCount;
		public bool isStageClear;
		public MEDAL_TYPE medalType;
		public int niceCount;
		public int wowCount;
		public int amazingCount;
		public int infiniteCount;

		public void initData()
		{
			score = 0;
			tailCount = 0;
			nowTailCount = 0;
			coinCount = 0;
			isStageClear = false;
			medalType = MEDAL_TYPE.none;
			niceCount = 0;
			wowCount = 0;
			amazingCount = 0;
			infiniteCount = 0;
		}
	}

	/// <summary>State of the bonus run (three lanes, heroPosX 0..2).</summary>
	public class BonusInfo
	{
		public bool isActive;
		public bool isBonusFinish;
		public float bonusTime;
		public float bonusFinishTime;
		public int blockCount;
		public int createCount;
		public int heroPosX = 1;
		public int nowCoinPosX = 1;

		public void initInfo()
		{
			isActive = false;
			isBonusFinish = false;
			bonusTime = 0f;
			bonusFinishTime = 0f;
			blockCount = 0;
			createCount = 0;
			heroPosX = 1;
			nowCoinPosX = 1;
		}
	}

	public struct TouchInfo
	{
		public bool isUse;
		public Vector2 startPosition;
	}

	/// <summary>From the block startBlock on, the move time drops by decreaseSpeed every decreaseBlock blocks.</summary>
	public class SpeedInfo
	{
		public int startBlock;
		public int decreaseBlock;
		public float decreaseSpeed;

		public SpeedInfo(int startBlock, int decreaseBlock, float decreaseSpeed)
		{
			this.startBlock = startBlock;
			this.decreaseBlock = decreaseBlock;
			this.decreaseSpeed = decreaseSpeed;
		}
	}

	/// <summary>One rail of a block run: its grid cell and the way to the next rail.</summary>
	public class CombineBlockInfo
	{
		public int posX;
		public int posY;
		public BLOCK_WAY blockWay;

		public CombineBlockInfo(int posX, int posY, BLOCK_WAY blockWay)
		{
			this.posX = posX;
			this.posY = posY;
			this.blockWay = blockWay;
		}
	}

	/// <summary>
	/// A mission: condition is a train id (TRAIN_BEST), a map id (MAP_TOTAL) or the least medal
	/// (MEDAL_TOTAL); conditionCount the target; nowCount the progress; state 1 once rewarded.
	/// </summary>
	public class MissionInfo
	{
		public MISSION_TYPE type;
		public int condition;
		public int conditionCount;
		public int nowCount;
		public int state;

		public MissionInfo(MISSION_TYPE type, int condition, int conditionCount, int nowCount, int state)
		{
			this.type = type;
			this.condition = condition;
			this.conditionCount = conditionCount;
			this.nowCount = nowCount;
			this.state = state;
		}

		public bool isComplete()
		{
			return nowCount >= conditionCount;
		}

		public override string ToString()
		{
			return type + "," + condition + "," + conditionCount + "," + nowCount + "," + state;
		}

		public static MissionInfo parse(string text)
		{
			string[] fields = text.Split(',');
			return new MissionInfo((MISSION_TYPE)Enum.Parse(typeof(MISSION_TYPE), fields[0]), Convert.ToInt32(fields[1]),
				Convert.ToInt32(fields[2]), Convert.ToInt32(fields[3]), Convert.ToInt32(fields[4]));
		}
	}

	/// <summary>The player's lasting numbers (the save file holds them).</summary>
	public class PlayData
	{
		public int coinCount;
		public int gemCount;
		public int dashTicket;
		public int pvpTicket;

		public int bestScore;
		public int totalScore;
		public int bestStage;
		public int bestTailCount;
		public int bonusTotalCount;

		public int playCount;
		public int lowScoreCount;
		public int tutorialCount;
		public int reviewPopupCount;

		public int accessDate;
		public int accessUpdateDate;
		public int attendDate;

		public int pvpWinCount;
		public int pvpLoseCount;
		public int pvpPlayCount;
		public int pvpMaxPlayCount = 10;

		public float interstitialStartTime;
		public float pvpInterstitialStartTime;
		public float pvpMaxInterstitialTime = 200f;

		/// <summary>The signed-in name (the play-games sign-in sets it on GPGSManager's player).</summary>
		public string playerName
		{
			get { return GPGSManager.getInstance().playerInfo.name; }
		}
	}

	public class ConfigInfo
	{
		public bool isOnBGM = true;
		public bool isOnSound = true;
		public bool isOnVibrator = true;
	}

	public class LevelInfo
	{
		public int level;
		/// <summary>Exp gathered inside the current level.</summary>
		public int restExp;
		/// <summary>Exp the current level needs.</summary>
		public int maxExp;
	}

	/// <summary>A row of the trains table.</summary>
	public class TrainInfo
	{
		public TRAIN_ID trainID;
		public int sequence;
		public bool isActive;
		public string name;
		public string nameKo;
		public string nameEn;
		public CHARACTER_MISSION missionType;
		public int condition;
		public CURRENCY_TYPE currencyType;
		public int price;

		public string getNameText()
		{
			return LanguageManager.getInstance().languageType == LanguageManager.LANGUAGE_TYPE.KOREAN ? nameKo : nameEn;
		}
	}

	/// <summary>A row of the tails table; sequence counts from 1 per train.</summary>
	public class TailInfo
	{
		public TAIL_ID tailID;
		public TRAIN_ID trainID;
		public int sequence;
		public string nameKo;
		public string nameEn;
		public CURRENCY_TYPE currencyType;
		public int price;
		/// <summary>Train level that opens this tail for free (0: bought only).</summary>
		public int unlockLevel;

		public string getNameText()
		{
			return LanguageManager.getInstance().languageType == LanguageManager.LANGUAGE_TYPE.KOREAN ? nameKo : nameEn;
		}
	}

	/// <summary>A row of the maps table; maxExp is the goal of its missionType.</summary>
	public class MapInfo
	{
		public MAP_ID mapID;
		public int cellMax;
		public MAP_MISSION missionType;
		public int maxExp;
		public string nameKo;
		public string nameEn;

		public string getNameText()
		{
			return LanguageManager.getInstance().languageType == LanguageManager.LANGUAGE_TYPE.KOREAN ? nameKo : nameEn;
		}
	}

	/// <summary>The player's data for one train. selectedSequence is the chosen tail, from 0.</summary>
	public class TrainData
	{
		public TRAIN_ID trainID;
		public bool isGet;
		public int exp;
		public bool isNew;
		public int selectedSequence;
		public int bestScore;

		public LevelInfo getTrainLevel()
		{
			LevelInfo info = new LevelInfo();
			info.level = 1;
			info.restExp = exp;
			while(info.level < MAX_TRAIN_LEVEL && info.restExp >= _getLevelExp(info.level))
			{
				info.restExp -= _getLevelExp(info.level);
				info.level++;
			}
			info.maxExp = _getLevelExp(info.level);
			info.restExp = Mathf.Min(info.restExp, info.maxExp);
			return info;
		}

		public override string ToString()
		{
			return trainID + ":" + (isGet ? 1 : 0) + ":" + exp + ":" + (isNew ? 1 : 0) + ":" + selectedSequence + ":" + bestScore;
		}
	}

	public class TailData
	{
		public TAIL_ID tailID;
		public bool isActive;
	}

	#endregion

	#region CONSTANT

	public const float BLOCK_WIDTH = 1.28f;
	public const float BLOCK_HEIGHT = 1.28f;
	public const float RATIO_X = 4f;
	public const float RATIO_Y = 4f;
	private const int MAX_TRAIN_LEVEL = 10;
	private const string VIDEO_PLACEMENT = "rewardedVideo";

	public int MAX_BONUS_TAIL = 20;
	public int CONTINUE_PRICE = 100;
	/// <summary>Best score that opens the stage mode.</summary>
	public int UNLOCK_STAGE_MODE = 200;
	public int ITEM_DASH_TICKET_1 = 5;
	public int ITEM_DASH_TICKET_2 = 15;
	public int ITEM_DASH_TICKET_3 = 30;
	public int MISSION_REWARD_COIN = 100;

	#endregion

	#region FIELD

	private static GameData _instance;

	public PlayData playData = new PlayData();
	public ConfigInfo configInfo = new ConfigInfo();
	public Dictionary<ONOFF_ID, bool> onOffDic = new Dictionary<ONOFF_ID, bool>();
	public List<POPUP_TYPE> popupTypeList = new List<POPUP_TYPE>();
	public List<SpeedInfo> speedInfoList = new List<SpeedInfo>();
	/// <summary>The three missions in their saved form (MissionInfo.ToString).</summary>
	public List<string> missionStringDataList = new List<string>();

	public Dictionary<string, TrainInfo> trainInfoDic = new Dictionary<string, TrainInfo>();
	public Dictionary<string, TailInfo> tailInfoDic = new Dictionary<string, TailInfo>();
	public Dictionary<string, MapInfo> mapInfoDic = new Dictionary<string, MapInfo>();

	public TRAIN_ID selectedTrain;
	public TAIL_ID selectedTail;
	public MAP_ID selectedMap;
	public MAP_ID beforeSelectedMap;
	public MODE_ID selectedMode;
	public MODE_ID previousSelectMode;
	public SCENE_ID selectedScene;
	public MENU_TYPE menuType;

	public bool isStartGame;
	public bool isPause;
	public bool isActiveGPGSProcess;
	public bool isInstallInfiniteStaircase;
	public float bannerRefreshTime;
	public string uuid = string.Empty;
	/// <summary>Called after a bought item has been given.</summary>
	public Action completePurchaseItem;

	private Dictionary<TRAIN_ID, TrainData> _trainDataDic = new Dictionary<TRAIN_ID, TrainData>();
	private Dictionary<TAIL_ID, TailData> _tailDataDic = new Dictionary<TAIL_ID, TailData>();
	private Dictionary<string, AudioClip> _audioClipDic = new Dictionary<string, AudioClip>();
	private IMainGame _mainGame;

	#endregion

	#region INSTANCE

	public static GameData getInstance()
	{
		if(_instance == null)
		{
			_instance = new GameData();
		}
		return _instance;
	}

	private GameData()
	{
		_loadTable();
		initPlayerData();
	}

	/// <summary>
	/// First-start state: nothing played, only the free trains and the free tails owned, sound
	/// settings on. SaveData.initSaveData calls it before it loads the save on top.
	/// </summary>
	public void initPlayerData()
	{
		playData = new PlayData();
		configInfo = new ConfigInfo();
		speedInfoList.Clear();
		missionStringDataList.Clear();
		isStartGame = false;
		isPause = false;
		isActiveGPGSProcess = false;
		foreach(ONOFF_ID id in Enum.GetValues(typeof(ONOFF_ID)))
		{
			onOffDic[id] = id == ONOFF_ID.IS_ON_BGM || id == ONOFF_ID.IS_ON_SOUND || id == ONOFF_ID.IS_ON_VIBRATOR;
		}
		foreach(TrainInfo info in trainInfoDic.Values)
		{
			TrainData data = new TrainData();
			data.trainID = info.trainID;
			data.isGet = info.missionType == CHARACTER_MISSION.NONE && info.price == 0;
			_trainDataDic[info.trainID] = data;
		}
		foreach(TailInfo info in tailInfoDic.Values)
		{
			TailData data = new TailData();
			data.tailID = info.tailID;
			data.isActive = info.price == 0 && info.unlockLevel == 0;
			_tailDataDic[info.tailID] = data;
		}
	}

	#endregion

	#region MAIN_GAME

	public void setMainGame(IMainGame mainGame)
	{
		_mainGame = mainGame;
	}

	public IMainGame getMainGame()
	{
		return _mainGame;
	}

	#endregion

	#region TRAIN_TAIL

	public TrainData getTrainData(TRAIN_ID trainID)
	{
		return _trainDataDic[trainID];
	}

	public TailData getTailData(TAIL_ID tailID)
	{
		return _tailDataDic[tailID];
	}

	/// <summary>The tail of the train at the 0-based sequence; the train's first tail when none matches.</summary>
	public TailInfo getSelectTail(TRAIN_ID trainID, int sequence)
	{
		TailInfo first = null;
		foreach(KeyValuePair<string, TailInfo> item in tailInfoDic)
		{
			if(item.Value.trainID != trainID) continue;
			if(item.Value.sequence - 1 == sequence) return item.Value;
			if(item.Value.sequence == 1) first = item.Value;
		}
		return first;
	}

	/// <summary>Number of trains the player owns.</summary>
	public int getAmountTrain()
	{
		int count = 0;
		foreach(TrainData data in _trainDataDic.Values)
		{
			if(data.isGet) count++;
		}
		return count;
	}

	/// <summary>Changes the given fields (null leaves a field as it is) and saves.</summary>
	public void updateTrainData(TRAIN_ID trainID, bool? isGet = null, int? exp = null, bool? isNew = null,
		int? selectedSequence = null, int? bestScore = null, bool isSave = true)
	{
		TrainData data = getTrainData(trainID);
		if(isGet != null) data.isGet = isGet.Value;
		if(exp != null) data.exp = exp.Value;
		if(isNew != null) data.isNew = isNew.Value;
		if(selectedSequence != null) data.selectedSequence = selectedSequence.Value;
		if(bestScore != null) data.bestScore = bestScore.Value;

		SaveData.getInstance().setData(SaveData.SAVE_DATA.TRAIN_DATA, getTrainDataText());
		if(isSave) SaveData.getInstance().updateSaveData();
	}

	/// <summary>Owns the train (shown as new, first tail chosen) and saves.</summary>
	public void unlockTrain(TRAIN_ID trainID)
	{
		updateTrainData(trainID, true, null, true, 0);
	}

	public void updateTailData(TAIL_ID tailID, bool isActive, bool isSave = true)
	{
		getTailData(tailID).isActive = isActive;
		SaveData.getInstance().setData(SaveData.SAVE_DATA.TAIL_DATA, getTailDataText());
		if(isSave) SaveData.getInstance().updateSaveData();
	}

	/// <summary>
	/// Adds run exp to a train and opens, for free, its tails whose unlockLevel the new level
	/// reaches; returns those tails (for unlock popups). Saves.
	/// </summary>
	public List<TAIL_ID> addTrainExp(TRAIN_ID trainID, int exp)
	{
		TrainData data = getTrainData(trainID);
		updateTrainData(trainID, null, data.exp + exp, null, null, null, false);
		int level = data.getTrainLevel().level;

		List<TAIL_ID> openList = new List<TAIL_ID>();
		foreach(TailInfo info in tailInfoDic.Values)
		{
			if(info.trainID == trainID && info.unlockLevel > 0 && info.unlockLevel <= level && !getTailData(info.tailID).isActive)
			{
				updateTailData(info.tailID, true, false);
				openList.Add(info.tailID);
			}
		}
		SaveData.getInstance().updateSaveData();
		return openList;
	}

	/// <summary>
	/// Owns every mission-locked train whose mission is now met (best score for SCORE / BEST, best
	/// stage for STAGE_MODE, attended days for ATTEND, the other game installed for the download
	/// mission); returns them (for unlock popups).
	/// </summary>
	public List<TRAIN_ID> checkUnlockTrain()
	{
		List<TRAIN_ID> openList = new List<TRAIN_ID>();
		foreach(TrainInfo info in trainInfoDic.Values)
		{
			if(getTrainData(info.trainID).isGet) continue;
			bool isOpen = false;
			switch(info.missionType)
			{
			case CHARACTER_MISSION.SCORE:
			case CHARACTER_MISSION.BEST:
				isOpen = playData.bestScore >= info.condition;
				break;
			case CHARACTER_MISSION.STAGE_MODE:
				isOpen = playData.bestStage >= info.condition;
				break;
			case CHARACTER_MISSION.ATTEND:
				isOpen = playData.accessDate >= info.condition;
				break;
			case CHARACTER_MISSION.DOWNLOAD_INFINTESTAIRS:
				isOpen = isInstallInfiniteStaircase;
				break;
			}
			if(isOpen)
			{
				unlockTrain(info.trainID);
				openList.Add(info.trainID);
			}
		}
		return openList;
	}

	/// <summary>Whether the map can be chosen: free, or its total score / attendance goal met.</summary>
	public bool isUnlockMap(MAP_ID mapID)
	{
		MapInfo info = mapInfoDic[mapID.ToString()];
		if(info.missionType == MAP_MISSION.TOTAL) return playData.totalScore >= info.maxExp;
		if(info.missionType == MAP_MISSION.ATTEND) return playData.accessDate >= info.maxExp;
		return true;
	}

	/// <summary>Per-train data in its saved form: "id:isGet:exp:isNew:sequence:best" joined by ','.</summary>
	public string getTrainDataText()
	{
		List<string> list = new List<string>();
		foreach(TrainData data in _trainDataDic.Values)
		{
			list.Add(data.ToString());
		}
		return string.Join(",", list.ToArray());
	}

	public string getTailDataText()
	{
		List<string> list = new List<string>();
		foreach(TailData data in _tailDataDic.Values)
		{
			list.Add(data.tailID + ":" + (data.isActive ? 1 : 0));
		}
		return string.Join(",", list.ToArray());
	}

	/// <summary>Reads saved per-train data (unknown ids are skipped).</summary>
	public void loadTrainData(string text)
	{
		foreach(string item in text.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries))
		{
			string[] fields = item.Split(':');
			TRAIN_ID id;
			if(fields.Length < 6 || !Enum.TryParse(fields[0], out id) || !_trainDataDic.ContainsKey(id)) continue;
			TrainData data = _trainDataDic[id];
			data.isGet = fields[1] == "1";
			data.exp = Convert.ToInt32(fields[2]);
			data.isNew = fields[3] == "1";
			data.selectedSequence = Convert.ToInt32(fields[4]);
			data.bestScore = Convert.ToInt32(fields[5]);
		}
	}

	public void loadTailData(string text)
	{
		foreach(string item in text.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries))
		{
			string[] fields = item.Split(':');
			TAIL_ID id;
			if(fields.Length < 2 || !Enum.TryParse(fields[0], out id) || !_tailDataDic.ContainsKey(id)) continue;
			_tailDataDic[id].isActive = fields[1] == "1";
		}
	}

	#endregion

	#region PLAY_DATA

	/// <summary>Medal for a run's score: bronze from 100, silver from 300, gold from 500.</summary>
	public MEDAL_TYPE getMedalType(int score)
	{
		if(score >= 500) return MEDAL_TYPE.gold;
		if(score >= 300) return MEDAL_TYPE.silver;
		if(score >= 100) return MEDAL_TYPE.bronze;
		return MEDAL_TYPE.none;
	}

	/// <summary>
	/// Way of a drag from start to now once it is longer than distance: up (45..135 degrees), left
	/// (135..225), right (315..45); NONE when shorter or downward.
	/// </summary>
	public DRAG_WAY getDragWay(Vector3 startPosition, Vector3 nowPosition, float distance)
	{
		float dx = nowPosition.x - startPosition.x;
		float dy = nowPosition.y - startPosition.y;
		if(dx * dx + dy * dy < distance * distance) return DRAG_WAY.NONE;

		double angle = Math.Atan2(dy, dx) * 180.0 / Math.PI;
		if(angle < 0) angle += 360.0;
		if(angle >= 45 && angle < 135) return DRAG_WAY.UP;
		if(angle >= 135 && angle < 225) return DRAG_WAY.LEFT;
		if(angle >= 315 || angle < 45) return DRAG_WAY.RIGHT;
		return DRAG_WAY.NONE;
	}

	/// <summary>Seconds per block of a stage (from the stage lists).</summary>
	public float getStageModeSpeed(MODE_STAGE_ID stageID)
	{
		return CombineBlockManager.getInstance().getStageSpeed(stageID);
	}

	/// <summary>Today as yyyyMMdd.</summary>
	public int getNowDay()
	{
		DateTime now = DateTime.Now;
		return now.Year * 10000 + now.Month * 100 + now.Day;
	}

	/// <summary>Analytics label of a best score: its range of 100 ("300~399").</summary>
	public string getBestScoreText(int score)
	{
		int low = score / 100 * 100;
		return low + "~" + (low + 99);
	}

	/// <summary>Analytics label of a total score: its range of 10000 ("20000~29999").</summary>
	public string getTotalScoreText(int score)
	{
		int low = score / 10000 * 10000;
		return low + "~" + (low + 9999);
	}

	/// <summary>Stages playData.coinCount (and writes the save when isSave), and refreshes the main label.</summary>
	public void updateCoinCount(bool isSave = true)
	{
		SaveData.getInstance().setData(SaveData.SAVE_DATA.COIN_COUNT, playData.coinCount.ToString());
		if(isSave) SaveData.getInstance().updateSaveData();
		if(_mainGame != null) _mainGame.getMainUI(MAIN_UI.MAIN).GetComponent<MainUIManager>().updateCoinCount();
	}

	public void updateGemCount(bool isSave = true)
	{
		SaveData.getInstance().setData(SaveData.SAVE_DATA.GEM_COUNT, playData.gemCount.ToString());
		if(isSave) SaveData.getInstance().updateSaveData();
		if(_mainGame != null) _mainGame.getMainUI(MAIN_UI.MAIN).GetComponent<MainUIManager>().updateGemCount();
	}

	/// <summary>Sets an on/off setting (the sound settings also in configInfo), staged or saved.</summary>
	public void updateOnOff(ONOFF_ID id, bool isOn, bool isSave)
	{
		onOffDic[id] = isOn;
		if(id == ONOFF_ID.IS_ON_BGM) configInfo.isOnBGM = isOn;
		else if(id == ONOFF_ID.IS_ON_SOUND) configInfo.isOnSound = isOn;
		else if(id == ONOFF_ID.IS_ON_VIBRATOR) configInfo.isOnVibrator = isOn;

		SaveData.getInstance().setData(SaveData.SAVE_DATA.ONOFF_DATA, getOnOffText());
		if(isSave) SaveData.getInstance().updateSaveData();
	}

	/// <summary>On/off settings in their saved form: "IS_ON_BGM:1,IS_ON_SOUND:1,...".</summary>
	public string getOnOffText()
	{
		List<string> list = new List<string>();
		foreach(KeyValuePair<ONOFF_ID, bool> item in onOffDic)
		{
			list.Add(item.Key + ":" + (item.Value ? 1 : 0));
		}
		return string.Join(",", list.ToArray());
	}

	public void loadOnOff(string text)
	{
		foreach(string item in text.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries))
		{
			string[] fields = item.Split(':');
			ONOFF_ID id;
			if(fields.Length == 2 && Enum.TryParse(fields[0], out id)) onOffDic[id] = fields[1] == "1";
		}
	}

	#endregion

	#region MISSION

	/// <summary>Adds a mission with no progress; stages the missions in the save when isSave.</summary>
	public void addMissionData(MISSION_TYPE type, int condition, int conditionCount, bool isSave)
	{
		missionStringDataList.Add(new MissionInfo(type, condition, conditionCount, 0, 0).ToString());
		if(isSave) _stageMission();
	}

	public MissionInfo getMissionInfo(int index)
	{
		return MissionInfo.parse(missionStringDataList[index]);
	}

	public void setMissionInfo(int index, MissionInfo info)
	{
		missionStringDataList[index] = info.ToString();
		_stageMission();
	}

	/// <summary>
	/// Counts a finished run in the missions: best score with the mission's train, score added on
	/// the mission's map, a medal at least as good as the mission's. Staged; then checks completion.
	/// </summary>
	public void updateMissionResult(int score, MEDAL_TYPE medalType)
	{
		for(int i = 0; i < missionStringDataList.Count; i++)
		{
			MissionInfo info = getMissionInfo(i);
			if(info.type == MISSION_TYPE.TRAIN_BEST && info.condition == (int)selectedTrain)
				info.nowCount = Mathf.Max(info.nowCount, score);
			else if(info.type == MISSION_TYPE.MAP_TOTAL && info.condition == (int)selectedMap)
				info.nowCount += score;
			else if(info.type == MISSION_TYPE.MEDAL_TOTAL && (int)medalType >= info.condition)
				info.nowCount++;
			else continue;
			info.nowCount = Mathf.Min(info.nowCount, info.conditionCount);
			missionStringDataList[i] = info.ToString();
		}
		_stageMission();
		checkMissionComplete();
	}

	/// <summary>Counts a PvP win in the PVP_WIN missions.</summary>
	public void updateMissionPvpWin()
	{
		for(int i = 0; i < missionStringDataList.Count; i++)
		{
			MissionInfo info = getMissionInfo(i);
			if(info.type != MISSION_TYPE.PVP_WIN) continue;
			info.nowCount = Mathf.Min(info.nowCount + 1, info.conditionCount);
			missionStringDataList[i] = info.ToString();
		}
		_stageMission();
		checkMissionComplete();
	}

	/// <summary>Shows the mission "new" mark when any mission is complete, hides it otherwise.</summary>
	public void checkMissionComplete()
	{
		bool isComplete = false;
		for(int i = 0; i < missionStringDataList.Count; i++)
		{
			if(getMissionInfo(i).isComplete()) isComplete = true;
		}
		if(_mainGame != null) _mainGame.activeMissionNew(isComplete);
	}

	#endregion

	#region SOUND_ADS

	/// <summary>A sound under Resources/Sound, loaded once.</summary>
	public AudioClip getAudioClip(string fileName)
	{
		AudioClip clip;
		if(!_audioClipDic.TryGetValue(fileName, out clip))
		{
			clip = Resources.Load<AudioClip>("Sound/" + fileName);
			_audioClipDic[fileName] = clip;
		}
		return clip;
	}

	public bool getIsReadyVideo()
	{
		return UnityEngine.Advertisements.Advertisement.IsReady(VIDEO_PLACEMENT);
	}

	/// <summary>Shows a rewarded video; onComplete(true) when it was watched to the end.</summary>
	public void showVideoAds(Action<bool> onComplete)
	{
		UnityEngine.Advertisements.ShowOptions options = new UnityEngine.Advertisements.ShowOptions();
		options.resultCallback = (UnityEngine.Advertisements.ShowResult result) =>
		{
			if(onComplete != null) onComplete(result == UnityEngine.Advertisements.ShowResult.Finished);
		};
		UnityEngine.Advertisements.Advertisement.Show(VIDEO_PLACEMENT, options);
	}

	#endregion

	#region PRIVATE_FUNCTION

	/// <summary>Reads the trains, tails and maps tables.</summary>
	private void _loadTable()
	{
		JsonData table = JsonMapper.ToObject(Resources.Load<TextAsset>("Data/gamedata").text);

		JsonData trains = table["trains"];
		for(int i = 0; i < trains.Count; i++)
		{
			JsonData row = trains[i];
			TrainInfo info = new TrainInfo();
			info.trainID = _parseEnum<TRAIN_ID>(row["trainID"]);
			info.sequence = (int)row["sequence"];
			info.isActive = (bool)row["isActive"];
			info.name = (string)row["name"];
			info.nameKo = (string)row["nameKo"];
			info.nameEn = (string)row["nameEn"];
			info.missionType = _parseEnum<CHARACTER_MISSION>(row["missionType"]);
			info.condition = (int)row["condition"];
			info.currencyType = _parseEnum<CURRENCY_TYPE>(row["currencyType"]);
			info.price = (int)row["price"];
			trainInfoDic[info.trainID.ToString()] = info;
		}

		JsonData tails = table["tails"];
		for(int i = 0; i < tails.Count; i++)
		{
			JsonData row = tails[i];
			TailInfo info = new TailInfo();
			info.tailID = _parseEnum<TAIL_ID>(row["tailID"]);
			info.trainID = _parseEnum<TRAIN_ID>(row["trainID"]);
			info.sequence = (int)row["sequence"];
			info.nameKo = (string)row["nameKo"];
			info.nameEn = (string)row["nameEn"];
			info.currencyType = _parseEnum<CURRENCY_TYPE>(row["currencyType"]);
			info.price = (int)row["price"];
			info.unlockLevel = (int)row["unlockLevel"];
			tailInfoDic[info.tailID.ToString()] = info;
		}

		JsonData maps = table["maps"];
		for(int i = 0; i < maps.Count; i++)
		{
			JsonData row = maps[i];
			MapInfo info = new MapInfo();
			info.mapID = _parseEnum<MAP_ID>(row["mapID"]);
			info.cellMax = (int)row["cellMax"];
			info.missionType = _parseEnum<MAP_MISSION>(row["missionType"]);
			info.maxExp = (int)row["maxExp"];
			info.nameKo = (string)row["nameKo"];
			info.nameEn = (string)row["nameEn"];
			mapInfoDic[info.mapID.ToString()] = info;
		}
	}

	private static T _parseEnum<T>(JsonData data)
	{
		return (T)Enum.Parse(typeof(T), (string)data);
	}

	/// <summary>Exp that the given train level needs to reach the next one.</summary>
	private static int _getLevelExp(int level)
	{
		return level * 100;
	}

	private void _stageMission()
	{
		SaveData.getInstance().setData(SaveData.SAVE_DATA.MISSION_DATA, string.Join("|", missionStringDataList.ToArray()));
	}

	#endregion
}
