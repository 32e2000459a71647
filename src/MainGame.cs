/*
 * Drives one train run on a scrolling grid of rail blocks, along with the menus, popups, sound and
 * saved data around it. Each frame, Update routes control by state: back key, paused, slide
 * prompts before motion, bonus lanes, dash, stage clear, or normal swipes with a timer that steps
 * the hero one block per move interval. Every step in _moveHero advances the hero index, checks
 * the hero's direction against the direction stored for the block entered, collects pickups, moves
 * attached tails, and calls _createRandomBlock, which keeps the track ten rows ahead and releases
 * blocks left behind. _blockList, _blockWayList and the coin, zombie and ticket lists share block
 * indices, so old block entries are nulled rather than removed. A wrong direction starts the drop
 * animation, whose callback leads to the continue, review, share or result screens, or in realtime
 * mode to the two-player round bookkeeping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

/// <summary>
/// Registers itself with GameData in Awake, so Start can reach its own panels through
/// GameData.getMainGame(). It owns the pool prewarming, the background tile window and every
/// per-run list declared below.
/// </summary>
public class MainGame : MonoBehaviour, IMainGame{
	public GameObject blockPrefab;//rail prefab
	public GameObject heroPrefab;//train prefab
	public GameObject zombiePrefab;//zombie prefab
	public GameObject bgCellPrefab;//bg
	public GameObject coinPrefab;//coin
	public GameObject pvpTicketPrefab; //pvp ticket
	public GameObject dashBlockPrafab;//dash
	public GameObject reviveEffectPrefab;//rivive
	public GameObject reviveSlidePrefab;
	public GameObject tutorialPopupPrefab;//tutorial popup
	public GameObject trainDustPrefab; //train dust effect
	public GameObject trainEffectPrefab;//train effect
	public GameObject weatherPrefab;//weather
	public GameObject missPrefab;//miss
	public GameObject gameStartPrefab;//game start prefab
	public GameObject turnPointPrefab;//turn point
	/// <summary>
	/// Stored in _dropWay when a step fails the direction check in _moveHero, chosen to mirror the
	/// hero's direction.
	/// </summary>
	public enum DROP_WAY
	{
		UP = 0,
		LEFT = 1,
		RIGHT = 2
	}

	public enum MAIN_OBJECT
	{
		HERO = 0,
		COMBO,
		REVIVE_EFFECT,
		REVIVE_SLIDE,
		WEATHER,
		MISS
		
	}

	public enum MAIN_PREFAB
	{
		BLOCK = 0, 
		HERO, 
		ZOMBIE, 
		BG_CELL, 
		COIN, 
		COMBO, 
		DASH_BLOCK,
		REVIVE_EFFECT,
		REVIVE_SLIDE,
		TUTORIAL_POPUP,
		TRAIN_DUST,
		TRAIN_EFFECT,
		WEATHER,
		MISS
	}

	/// <summary>
	/// Sorting-order counters. block and blockObject start from the GAME_LAYER values in _initData
	/// and go down by one as each rail, coin, zombie or turn point is placed, so later objects sort
	/// below earlier ones; bgTile stays fixed.
	/// </summary>
	public struct LayerInfo
	{
		public int block;
		public int blockObject;
		public int bgTile;
	}

	/// <summary>
	/// Base seconds per block step. _setTrainSpeed overwrites it with the startspeed value,
	/// _initData copies it into _moveTime at each run, and HeroManager receives a quarter of it
	/// when the hero is created.
	/// </summary>
	private float START_MOVE_SPEED = 0.3f;
	private float BONUS_MOVE_SPEED = 0.1f;
	private int MAX_CREATE_BLOCK_COUNT = 100; 
	private int TUTORIAL_LOW_SCORE = 50;
	private float MAX_BONUS_TIME = 15f;
	/// <summary>
	/// Spacing in points and interval decrement used by _upSpeed. Both are replaced whenever the
	/// score equals a speedinfo entry's startblock, so these first values last only until the first
	/// match.
	/// </summary>
	private int DECREASE_BLOCK_COUNT = 20;
	private float DECREASE_SPEED = 0.01f;
	/// <summary>
	/// Cap on kept tail objects: once _zombieList reaches this count after a pickup, the oldest
	/// tail GameObject is destroyed.
	/// </summary>
	private int MAX_CREATE_TRAIL_TAIL = 20;

	public GameObject GPGSProcess;

	public GameObject characterSpriteCollection;
	public GameObject characterSpriteCollection2;

	public GameObject pausePopup;
	public GameObject settingPopup;
	public GameObject missionPopup;

	public GameObject gameTopNormal;
	public GameObject gameTopStage;

	public UILabel mainScoreLabel;//메인 점수(normal)
	public UILabel mainStageLabel; //메인 스테이지(stage)

	public GameObject mainBestPanel;//최고 점수
	public GameObject mainBestText;
	public GameObject mainBestNew;//신기록
	public UILabel mainBestLabel;

	public UILabel coinLabel;//동전 개수

	public GameObject mainTailPanel;

	public UILabel infectionLabel;//감염율 레이블
	public UISprite tailGaugeBar;//감염 게이지

	public GameObject mainPanel;//메인 UI
	public GameObject resultPanel;//결과창
	public GameObject gameTopUI;//상단 in game UI
	public GameObject gameTopMoveUI;
	public GameObject gameBottomUI;

	public GameObject tutorialUI;

	public GameObject gameShareUI;//공유창
	public UILabel gameShareLabel;//공유 점수
	public UISprite gameShareBest;
	public UISprite gameShareTitle;

	public GameObject gameTopSinglePanel;
	public GameObject gameTopPvpPanel;

	public GameObject stageResultAnimation;

	public GameObject coinShopUI;
	public GameObject gemShopUI;

	public GameObject unlockPanel;
	public GameObject continuePopupUI;
	public GameObject sharePopupUI;
	public GameObject shopPopupUI;
	public GameObject rewardPanel;
	public GameObject connectPanel;

	public GameObject mainTrainPanel;
	public GameObject countPanel;
	public GameObject gameCamera;//게임 카메라
	public GameObject gamePanel;
	public GameObject stationPanel;//역사
	public GameObject startLine;
	public GameObject clearLine;
	public GameObject popupPanel;//팝업
	public GameObject promotionPopupPanel;

	public GameObject reviewPanel;

	public GameObject comboAnimation;//콤보

	public GameObject dashPanel;//대쉬
	public UILabel dashTicketLabel;
	public GameObject dashButton;
	public GameObject dashButtonBuy;
	public GameObject dashButtonTicketPanel;
	public GameObject dashButtonLock;

	public GameObject powerDashButton;
	public GameObject powerDashButtonTicketPanel;
	public GameObject powerDashButtonBuy;

	public UILabel speedLabel;//speed
	public UILabel touchLabel;

	public GameObject bonusPanel;//보너스 windows
	public UISprite bonusGaugeBar;
	public tk2dSpriteAnimator bonusTextAnimation;

	public UISprite mainTitle;

	public AudioSource mainBGM;//bgm

	private GameObject _heroObj;

	//현재 블록 위치 기준
	private int _nowBlockPosX;
	/// <summary>
	/// Grid cursor where _createBlock places the next rail. It moves one column or row in the
	/// direction of each block created, and _initData resets it to the origin.
	/// </summary>
	private int _nowBlockPosY;
	//이동 방향
	private GameData.HERO_WAY _heroWay;
	//블록 위치 인덱스
	private int _heroIndex;
	//블록 생성 시간
	private float _nowTime;
	//블록 이동 시간
	private float _moveTime;
	/// <summary>
	/// Extra time added to _moveTime for the next timed step. It is set to thirty percent of
	/// _moveTime when the hero stands on a corner block, and zeroed after each step or accepted
	/// swipe.
	/// </summary>
	private float _moveTurnTime;
	//블록 제거 인덱스
	private int _destroyBlockIndex;
	//카메라 이동 여부
	private bool _isStartCamera;
	//카메라 줌 조절
	private float _gameCameraZoomFactor;
	//블록 이동 횟수; 콤보를 위해 사용됨
	private int _moveCount;
	//이어가기 사용 여부
	private bool _isUseContinue;
	/// <summary>
	/// Set while the train waits at a slide prompt after a continue; _updateSlideTouchEvent clears
	/// it once a matching drag is accepted.
	/// </summary>
	private bool _isReviveTrain;
	/// <summary>
	/// Direction the current slide prompt expects. _showSlide sets it from the block after the
	/// hero, and _updateSlideTouchEvent compares each drag against it.
	/// </summary>
	private GameData.BLOCK_WAY _reviveBlockWay;
	private GameObject _reviveEffect;
	private GameObject _reviveSlide;
	//weather
	private GameObject _weatherObject;
	private GameObject _missObject;
	//블록 생성을 위한 변수
	private int _createCombineBlockIndex;
	//사운드
	private AudioSource _audio;
	//블록 생성을 랜덤으로 조합하기 위한 변수
	private int _blockRandomIndex;
	private bool _isPlayBGM;
	/// <summary>
	/// True from the start of the drop animation until a revive or a new run. It blocks timed steps
	/// in Update, turns swipes into a miss animation and blocks the pause popup.
	/// </summary>
	private bool _isRunDropAction;
	private bool _isShowTutorial;
	/// <summary>
	/// Interactive tutorial stage. Odd values wait in _checkIsShowTutorial for the next corner
	/// block, even values wait for the matching drag, and stages 1 to 6 cover three turns.
	/// </summary>
	private int _tutorialSequence;
	private bool _isActiveMainBestText;
	private DROP_WAY _dropWay;
	/// <summary>
	/// Bounds of the background tile window in grid cells. Each range is half-open, so tiles occupy
	/// min up to max minus one; _moveBgTile shifts both bounds of an axis together.
	/// </summary>
	private int _minTilePositionX;
	private int _maxTilePositionX;
	private int _minTilePositionY;
	private int _maxTilePositionY;
	/// <summary>
	/// Highest tile variant number for the current map, read by _getRandomTileName.
	/// </summary>
	private int _maxTileCell;
	private bool _isCharacterBest;
	//캐릭터 위치 보정
	private float _characterPositionY;

	//Mode
	private int _nowStageModeIndex;
	/// <summary>
	/// Ensures the stage goal marker and the clear line are placed only once per run in
	/// _createRandomBlock.
	/// </summary>
	private bool _isCreateStageCompleteBlock;
	private bool _isStageClear;
	private float _stageClearTime;
	private bool _isPlayCountAnimation;
	private bool _isShowConnectPanel;

	//pvp
	private bool _isInitTurnAnimation;

	/// <summary>
	/// Track blocks in creation order; the hero, coins, zombies and tickets refer to them by index.
	/// _blockWayList holds a leading CENTER plus one entry per block, so _blockWayList[i] is the
	/// direction used to enter block i, the same value stored in that block's blockWay.
	/// </summary>
	private List<BlockInfo> _blockList = new List<BlockInfo>();
	private List<BonusBlockInfo> _bonusBlockList = new List<BonusBlockInfo>();
	private List<BlockInfo> _trapBlockList = new List<BlockInfo>();
	private List<BgTileInfo> _bgTileList = new List<BgTileInfo>();
	/// <summary>
	/// Block types in use: the ordered stage list in STAGE and REALTIME modes, or in NORMAL mode
	/// the history of generated types, whose last entry steers the next choice.
	/// </summary>
	private List<GameData.BLOCK_TYPE> _blockTypeList = new List<GameData.BLOCK_TYPE>();
	//블록 방향 리스트(블록 방향을 체크하여 블록 타입을 조합한다)
	private List<GameData.BLOCK_WAY> _blockWayList = new List<GameData.BLOCK_WAY>();
	//좀비 리스트
	private List<ZombieInfo> _zombieList = new List<ZombieInfo>();
	//코인 리스트
	private List<CoinInfo> _coinList = new List<CoinInfo>();
	//보너스 코인 리스트
	private List<BonusCoinInfo> _bonusCoinList = new List<BonusCoinInfo>();
	//pvp 티켓
	private List<PvpTicketInfo> _pvpTicketList = new List<PvpTicketInfo>();
	//trainDust 리스트
	private List<GameObject> _trainDustList = new List<GameObject>();
	//trainEffect 리스트
	private List<GameObject> _trainEffectList = new List<GameObject>();
	/// <summary>
	/// Trap state. isOn marks the hero as standing on a trap approach, and isUpLeftOn or
	/// isUpRightOn ask the next _combineBlock call to adjust its piece. It is a struct held in a
	/// field, so its members are changed in place.
	/// </summary>
	private TrapInfo _trapInfo = new TrapInfo();
	private DashInfo _dashInfo = new DashInfo();
	//bonus 정보
	private GameData.BonusInfo _bonusInfo = new GameData.BonusInfo();
	//점수 정보
	private GameData.ScoreData _scoreData = new GameData.ScoreData();
	/// <summary>
	/// Block counters for spawning tails and traps. nowCount grows with each created block, a spawn
	/// happens once it reaches createCount, and createCount is then rolled again.
	/// </summary>
	private CreateObjectInfo _createTail = new CreateObjectInfo();
	private CreateObjectInfo _createTrap = new CreateObjectInfo();
	private CreatePvpTicketInfo _createPvpTicketInfo = new CreatePvpTicketInfo();
	/// <summary>
	/// Press point and active flag for the mouse-pointer input read by the slide prompt and bonus
	/// lane handlers, which use slot 0.
	/// </summary>
	private Vector3[] _startTouch = new Vector3[2];
	private bool[] _isTouchBg = new bool[2];
	private LayerInfo _layerInfo = new LayerInfo();
	/// <summary>
	/// Per-finger swipe state indexed by Touch.fingerId in _updateTouchEvent, so finger ids must
	/// stay below five.
	/// </summary>
	private GameData.TouchInfo[] _touchInfoList = new GameData.TouchInfo[5];

	public string message = string.Empty;
	//을 체크하여 몇번째 그룹이 마술을 성공했는지 가져옴
	private List<int> _comboList = new List<int>();

	//infinite dash를 할때에 사용되는 변수들
	private bool _isUseMemoryPool = true;
	/// <summary>
	/// Dash trail sprites, one per dash step. They are trimmed in batches during the dash and all
	/// destroyed when it ends.
	/// </summary>
	private List<GameObject> _dashObjectList = new List<GameObject>(); 

	//FIRST TURN POINT
	private List<GameObject> _turnPointEffectList = new List<GameObject>();

	//dash_type - default buy
	public static int DASH_MIN_SCORE = 300;
	/// <summary>
	/// The MIN_SCORE values are best-score thresholds that unlock the dash and power dash buttons
	/// at run start; the MAX_COUNT values are the scores at which each kind of dash stops.
	/// </summary>
	public static int POWER_DASH_MIN_SCORE = 500;
	public static int DASH_MAX_COUNT = 200;
	public static int POWER_DASH_MAX_COUNT = 400;
	private static int DASH_PRICE = 200;

	/// <summary>
	/// Runs before Start. It registers this instance with GameData first and loads saved data, then
	/// copies the BGM, sound and vibration switches from the saved on/off dictionary into
	/// configInfo, so playBGM and _playSound see them from the start.
	/// </summary>
	private void Awake () {
		_audio = GetComponent<AudioSource>();
		GameData.getInstance().setMainGame(this);
		SaveData.getInstance().initSaveData();
		//config
		GameData.getInstance().configInfo.isOnBGM = GameData.getInstance().onOffDic[GameData.ONOFF_ID.IS_ON_BGM];
		GameData.getInstance().configInfo.isOnSound = GameData.getInstance().onOffDic[GameData.ONOFF_ID.IS_ON_SOUND];
		GameData.getInstance().configInfo.isOnVibrator = GameData.getInstance().onOffDic[GameData.ONOFF_ID.IS_ON_VIBRATOR];

		if(GameData.getInstance().onOffDic[GameData.ONOFF_ID.IS_REMOVE_ADS])
		{
			removeAds();
		}

	}

	public GameObject adsBg;
	/// <summary>
	/// Hides the ad background, moves the top UI to y 100 and lets the settings popup refresh its
	/// remove-ads state. Awake calls it when the saved flag is set.
	/// </summary>
	public void removeAds()
	{
		adsBg.SetActive(false);
		gameTopMoveUI.transform.localPosition = new Vector3(0, 100, 0);
		settingPopup.GetComponent<SettingManager>().updateRemoveAds();
	}

	private void onDestory()
	{
	}

	//유니티 광고 초기화(광고)
	private void _initUnityAds(){
		UnityEngine.Advertisements.Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
	}

	//배너 광고 초기화(광고)
	private void _initBanner(){
	}

	//전면 광고 초기화(광고)
	private void _initInterstitial(){
	}

	/// <summary>
	/// Requests an interstitial through PluginManager unless the saved remove-ads flag is on.
	/// </summary>
	public void showInterstitial()
	{
		if(!GameData.getInstance().onOffDic[GameData.ONOFF_ID.IS_REMOVE_ADS])
		{
			PluginManager.getInstance().showInterstitial();
		}
	}

	/// <summary>
	/// Builds a Play Games configuration with saved games, activates the platform, then starts
	/// tryLoginDelay, which calls tryGPGSLogin after 1.5 seconds.
	/// </summary>
	public void initGPGSLogin()
	{
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build();
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.Activate();

		StartCoroutine("tryLoginDelay");
	}

	/// <summary>
	/// isTryLogin blocks overlapping attempts: it is set before Authenticate and cleared in the
	/// callback whatever the outcome. On success the login flag, the first achievement and the
	/// local user's name and id are recorded.
	/// </summary>
	public void tryGPGSLogin()
	{
		if(GPGSManager.getInstance().isTryLogin)
		{
			return;
		}

		GPGSManager.getInstance().isTryLogin = true;
		Social.localUser.Authenticate((bool success) => 
        {
			if (success)
			{
				GPGSManager.getInstance().isLoginGPGS = true;
				AchievementManager.getInstance().setAchievement(GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_1);
				GPGSManager.getInstance().playerInfo.name = Social.localUser.userName;
				GPGSManager.getInstance().playerInfo.userID = Social.localUser.id;
			}
			
			GPGSManager.getInstance().isTryLogin = false;
		});
	}

	private IEnumerator tryLoginDelay()
	{
		yield return new WaitForSeconds(1.5f);
		tryGPGSLogin();
	}

	public void setActiveGPGS(bool isActive)
	{
		GameData.getInstance().isActiveGPGSProcess = isActive;
		GPGSProcess.SetActive(isActive);
	}


	/// <summary>
	/// Picks a direction that cannot match the next block. _blockWayList[_heroIndex + 1] is the
	/// direction into the next block, so UP yields a random LEFT or RIGHT and a sideways block
	/// yields UP. This forces the displayed run to fall.
	/// </summary>
	private GameData.HERO_WAY getDropWay()
	{
		//이동할 방향
		GameData.HERO_WAY nextWay = GameData.HERO_WAY.UP;
		//현재 블록이 가지고 있는 방꽝
		GameData.BLOCK_WAY nowBlockWay = _blockWayList[_heroIndex + 1];
		//다음 블록이 위쪽일 때
		if(nowBlockWay == GameData.BLOCK_WAY.UP)
		{
			if(UnityEngine.Random.Range(0, 2) == 0)
			{
				nextWay = GameData.HERO_WAY.LEFT;
			}
			else
			{
				nextWay = GameData.HERO_WAY.RIGHT;
			}
		}
		else//다음 블록이 좌우일 때에는 위쪽으로 움직전 OK
		{
			nextWay = GameData.HERO_WAY.UP;
		}

		return nextWay;
	}

	/// <summary>
	/// Does nothing once a drop is running; otherwise it steps the hero in the failing direction
	/// from getDropWay and shows the opponent's failed result.
	/// </summary>
	private void _enemyDropAction()
	{
		if(_isRunDropAction)
		{
			return;
		}

		_moveHero(getDropWay(), 0);

		_playPvpFailedAnimation();
	}

	private void _playPvpFailedAnimation()
	{
		stageResultAnimation.GetComponent<StageResultAnimationManager>().playFailedAnimation();
		gameTopPvpPanel.GetComponent<PvpGameUIManager>().setEnemyResult(PvpGameUIManager.PVP_RESULT.FAILED);
	}

	//enemy routine
	public void runEnemyDropAction()
	{
		// If the camera has not started following yet, the drop is deferred through
		// enemyInfo.isDrop, which _moveHero consumes on the first realtime step after the camera
		// starts.
		if(_isStartCamera)
		{
			_enemyDropAction();
		}
		else
		{
			GPGSManager.getInstance().enemyInfo.isDrop = true;
		}

	}

	private void _loadInterstitial(){
	}

	private void HandleOnClosed(object sender, EventArgs args)
	{
		_loadInterstitial();
	}

	/// <summary>
	/// Order matters: pools are prewarmed and panels reset before the main UI refreshes, background
	/// tiles are laid for the selected map, and the default speed table is parsed last so _moveTime
	/// holds its start speed.
	/// </summary>
	private void Start(){
		_initUnityAds();

		//오브젝트풀 초기화
		if(_isUseMemoryPool)
		{
			// Prewarms 50 rails, 20 coins and 2 PVP tickets; _setObjectList skips any type whose
			// pool already holds objects.
			_setObjectList(ObjectPoolManager.OBJECT_TYPE.RAIL, 50);
			_setObjectList(ObjectPoolManager.OBJECT_TYPE.COIN, 20);
			_setObjectList(ObjectPoolManager.OBJECT_TYPE.PVP_TICKET, 2);
		}

		_initPanel();
		GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN).GetComponent<MainUIManager>().updateCoinCount();
		GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN).GetComponent<MainUIManager>().updateGemCount();
		mainBestLabel.text = GameData.getInstance().playData.bestScore.ToString();
		mainPanel.GetComponent<MainUIManager>().updateMainUI();
		//기본 타일 생성
		updateBgTileList(GameData.getInstance().selectedMap);
		
		mainTrainPanel.GetComponent<MainTrainManager>().startAnimation();
		bonusPanel.SetActive(false);
		mainPanel.SetActive(true);
		gameBottomUI.SetActive(true);
		playBGM();
		_initMission();
		GameData.getInstance().checkMissionComplete();

		//받은 데이터(처음 시작시 기본 데이터)
		string data = "{\"startspeed\": \"0.35\",\"speedinfo\": [{\"startblock\": \"1\",\"decrease\": \"10\",\"speed\": \"0.006\"},{\"startblock\": \"80\",\"decrease\": \"10\",\"speed\": \"0.005\"},{\"startblock\": \"200\",\"decrease\": \"10\",\"speed\": \"0.004\"},{\"startblock\": \"300\",\"decrease\": \"10\",\"speed\": \"0.002\"},{\"startblock\": \"400\",\"decrease\": \"20\",\"speed\": \"0.001\"},{\"startblock\": \"1700\",\"decrease\": \"1000\",\"speed\": \"0\"}]}";
		// The built-in table gives a start interval and, for each speedinfo entry, the score at
		// which a new decrement and point spacing take effect; see _upSpeed.
		_setTrainSpeed(data);
		// The first PVP ticket appears after 100 to 199 created blocks; later gaps are rolled in
		// _createPvpTicket.
		_createPvpTicketInfo.maxIndex = UnityEngine.Random.Range(100, 200);
	}

	public GameObject getSpriteCollection(GameData.SPRITE_COLLECTION collection)
	{
		if(collection == GameData.SPRITE_COLLECTION.CHARACTER)
		{
			return characterSpriteCollection;
		}
		else if(collection == GameData.SPRITE_COLLECTION.CHARACTER2)
		{
			return characterSpriteCollection2;
		}

		return null;
	}

	
	/// <summary>
	/// Fills a pool only when it is empty, creating count objects through _setObject, which
	/// registers each one with ObjectPoolManager.
	/// </summary>
	private void _setObjectList(ObjectPoolManager.OBJECT_TYPE type, int count)
	{
		if(ObjectPoolManager.getInstance().getObjectList(type).Count > 0)
		{
			return;
		}

		for(int i=0; i<count; i++)
		{
			_setObject(type);
		}
	}

	/// <summary>
	/// Dispatches to the per-type factory; a type without a case returns null and creates nothing.
	/// </summary>
	private GameObject _setObject(ObjectPoolManager.OBJECT_TYPE type)
	{
		switch(type)
		{
			case ObjectPoolManager.OBJECT_TYPE.COIN:
				return _setCoinObject();
			case ObjectPoolManager.OBJECT_TYPE.RAIL:
				return _setRailObject();
			case ObjectPoolManager.OBJECT_TYPE.TILE:
				return _setTileObject();
			case ObjectPoolManager.OBJECT_TYPE.TRAIN_DUST:
				return _setTrainDustObject();
			case ObjectPoolManager.OBJECT_TYPE.TRAIN_EFFECT:
				return _setTrainEffectObject();
			case ObjectPoolManager.OBJECT_TYPE.PVP_TICKET:
				return _setPvpTicketObject();
		}

		return null;
	}

	private GameObject _setTileObject()
	{
		GameObject block = GameObject.Instantiate(bgCellPrefab);
		block.transform.parent = transform;
		ObjectPoolManager.getInstance().setObject(ObjectPoolManager.OBJECT_TYPE.TILE, block);
		return block;
	}

	private GameObject _setCoinObject()
	{
		GameObject coin = GameObject.Instantiate(coinPrefab);
		coin.transform.parent = transform;
		ObjectPoolManager.getInstance().setObject(ObjectPoolManager.OBJECT_TYPE.COIN, coin);
		return coin;
	}

	private GameObject _setPvpTicketObject()
	{
		GameObject ticket = GameObject.Instantiate(pvpTicketPrefab);
		ticket.transform.parent = transform;
		ObjectPoolManager.getInstance().setObject(ObjectPoolManager.OBJECT_TYPE.PVP_TICKET, ticket);
		return ticket;
	}

	private GameObject _setRailObject()
	{
		GameObject block = GameObject.Instantiate(blockPrefab);
		block.transform.parent = transform;
		ObjectPoolManager.getInstance().setObject(ObjectPoolManager.OBJECT_TYPE.RAIL, block);
		return block;
	}

	/// <summary>
	/// Dust objects get the screen-ratio scale and a fixed sorting order of 10 before registration,
	/// the same settings _getTrainDust uses.
	/// </summary>
	private GameObject _setTrainDustObject()
	{
		GameObject smoke = GameObject.Instantiate(trainDustPrefab);
		smoke.transform.parent = transform;
		smoke.transform.localScale = new Vector3(GameData.RATIO_X, GameData.RATIO_Y, 1);
		smoke.GetComponent<tk2dSprite>().SortingOrder = 10;
		ObjectPoolManager.getInstance().setObject(ObjectPoolManager.OBJECT_TYPE.TRAIN_DUST, smoke);
		return smoke;
	}

	private GameObject _setTrainEffectObject()
	{
		GameObject effect = GameObject.Instantiate(trainEffectPrefab);
		effect.transform.parent = transform;
		effect.transform.localScale = new Vector3(GameData.RATIO_X, GameData.RATIO_Y, 1);
		ObjectPoolManager.getInstance().setObject(ObjectPoolManager.OBJECT_TYPE.TRAIN_EFFECT, effect);
		return effect;
	}

	/// <summary>
	/// Seeds three starter missions, then saves, but only when saved mission data does not hold
	/// exactly three entries: a TRAIN_BEST mission for the locomotive, a MAP_TOTAL mission for
	/// grassland and a MEDAL_TOTAL mission for silver, each added through addMissionData.
	/// </summary>
	private void _initMission()
	{
		//save data에 아무것도 없을 때만
		if(GameData.getInstance().missionStringDataList.Count != 3)
		{
			//mission(임시 데이터)
			for(int i=0; i<3; i++)
			{
				GameData.MISSION_TYPE type = GameData.MISSION_TYPE.TRAIN_BEST;
				GameData.MissionInfo missionInfo;

				if(i == 0)
				{
					type = GameData.MISSION_TYPE.TRAIN_BEST;
					missionInfo = new GameData.MissionInfo(	type, 
						Convert.ToInt32(GameData.TRAIN_ID.locomotive), 
						100, 0, 0);
				}
				else if(i == 1)
				{
					type = GameData.MISSION_TYPE.MAP_TOTAL;
					missionInfo = new GameData.MissionInfo(	type, 
						Convert.ToInt32(GameData.MAP_ID.grassland), 
						1000, 0, 0);
				}
				else
				{
					type = GameData.MISSION_TYPE.MEDAL_TOTAL;
					missionInfo = new GameData.MissionInfo(	type, 
						Convert.ToInt32(GameData.MEDAL_TYPE.silver), 
						5, 0, 0);
				}

				GameData.getInstance().addMissionData(type, missionInfo.condition, missionInfo.conditionCount, true);
			}

			SaveData.getInstance().updateSaveData();
		}
	}

	/// <summary>
	/// Lays the background grid around the origin for a map; isOff selects the _off tile sprites.
	/// </summary>
	public void updateBgTileList(GameData.MAP_ID mapID, bool isOff = false)
	{
		_updateBgTile(mapID, 0, 0, isOff);
	}

	private void _initPanel()
	{
		mainPanel.SetActive(false);
		gameTopUI.SetActive(false);
		gameBottomUI.SetActive(false);
		resultPanel.SetActive(false);
	}

	public void showCoinShop(Action closeCoinShop = null)
	{
		coinShopUI.SetActive(true);
		coinShopUI.GetComponent<CoinShopManager>().initCoinShop(closeCoinShop);
	}

	public void showGemShop(Action closeGemShop = null)
	{
		gemShopUI.SetActive(true);
		gemShopUI.GetComponent<GemShopManager>().initGemShop(closeGemShop);
	}

	public void showUnlockPopup(GameData.UNLOCK_TYPE unlockType, GameData.TRAIN_ID? trainID, GameData.TAIL_ID? tailID, GameData.MAP_ID? mapID, Action onClosePopup)
	{
		unlockPanel.SetActive(true);
		unlockPanel.GetComponent<UnlockPopupManager>().initUnlockPopup(unlockType, trainID, tailID, mapID, onClosePopup);
		//show popup sound
		playBuySound();
	}

	public void showRewardPopup(GameData.REWARD_TYPE rewardType, int count)
	{
		rewardPanel.SetActive(true);
		rewardPanel.GetComponent<RewardPopupManager>().initRewardPopup(rewardType, count);
		//show popup sound
		playBuySound();
	}

	//현재 점수
	public int getScore()
	{
		return _scoreData.score;
	}

	//트레일 개수
	public int getTailCount()
	{
		return _scoreData.tailCount;
	}

	public void stopBGM()
	{
		mainBGM.Stop();
		_isPlayBGM = false;
	}

	/// <summary>
	/// _isPlayBGM prevents restarting a track that is already playing; nothing plays while BGM is
	/// switched off in configInfo.
	/// </summary>
	public void playBGM()
	{
		if(!GameData.getInstance().configInfo.isOnBGM)
		{
			return;
		}

		if(!_isPlayBGM)
		{
			mainBGM.Play();
			_isPlayBGM = true;
		}
	}

	public void playSound(string fileName)
	{
		_playSound(fileName);
	}

	public void playBuySound()
	{
		_playSound("sound_buy");
	}

	public void playGameOverSound()
	{
		stopBGM();
		_playSound("sound_gameover");
	}

	public void playClearSound()
	{
		stopBGM();
		_playSound("sound_stageclear");
	}

	public void playSlideSound()
	{
		_playSound("sound_slide1");
	}

	/// <summary>
	/// Backslashes are stripped first so that an escaped JSON string from the server can be parsed.
	/// Each speedinfo entry is appended to GameData.speedInfoList, which is not cleared here, and
	/// _moveTime is reset to the new start speed.
	/// </summary>
	private void _setTrainSpeed(string data)
	{
		data = data.Replace("\\", string.Empty);
		var jsonMap = LitJson.JsonMapper.ToObject(data);
		START_MOVE_SPEED = Convert.ToSingle(jsonMap["startspeed"].ToString());
		LitJson.JsonData speedInfoList = jsonMap["speedinfo"];
		for(int i=0; i<speedInfoList.Count; i++)
		{
			int startBlock = Convert.ToInt32(speedInfoList[i]["startblock"].ToString());
			int decreaseBlock = Convert.ToInt32(speedInfoList[i]["decrease"].ToString());
			float speed = Convert.ToSingle(speedInfoList[i]["speed"].ToString());
			GameData.getInstance().speedInfoList.Add(new GameData.SpeedInfo(startBlock, decreaseBlock, speed));
		}

		_moveTime = START_MOVE_SPEED;
	}

	/// <summary>
	/// Server reply handler. It re-enables touch on the object named Camera and applies the data
	/// field as a speed table only when error is -1. Any other value leads straight to hiding the
	/// connect panel.
	/// </summary>
	private void HandleOnHttpRequest(int id, string resData)
	{
		UnityEngine.GameObject.Find("Camera").GetComponent<UICamera>().useTouch = true;
		Debug.Log("INIT MAIN DATA = " + resData);
		var jsonMap = LitJson.JsonMapper.ToObject(resData);
		string error = jsonMap["error"].ToString();


		//에러(1 ~ )
		if(Convert.ToInt32(error) != -1)
		{

		}
		//이어달리기 정보 데이터
		else
		{
			_setTrainSpeed(jsonMap["data"].ToString());
		}

		hideConnectPanel();
	}

	//서버 통신 팝업 표시
	public void showConnectPanel(string connectText = "connect", float showTime = -1, Action completeShowTime = null)
	{
		_isShowConnectPanel = true;
		connectPanel.GetComponent<ConnectPopupManager>().showConnectPopup(connectText, showTime, completeShowTime);
	}

	//서버 통신 팝업 감추기
	public void hideConnectPanel()
	{
		_isShowConnectPanel = false;
		connectPanel.GetComponent<ConnectPopupManager>().closeConnectPopup();
	}

	//보너스 블록 팝업창 감추기
	public void hideBonusPanel()
	{
		// Also destroys the bonus lane rails and bonus coins, which are instantiated directly
		// rather than taken from a pool.
		bonusPanel.SetActive(false);
		//감염자 보너스 코인 제거
		_removeBonusBlockObjectList();
		_removeBonusCoinObjectList();
	}

	//카메라 이동 On Off
	public void setGameCameraMove(bool isEnable)
	{
		// Enabling CameraMove makes the camera follow the hero. It is switched off on drops, stage
		// clears and dash ends, and back on when motion resumes.
		gameCamera.GetComponent<CameraMove>().enabled = isEnable;
	}

	//결과창 보이기
	public void showResultPopup(){
		//현재 점수에 의한 메달 정보
		_scoreData.medalType = GameData.getInstance().getMedalType(_scoreData.score);
		getMainUI(GameData.MAIN_UI.RESULT).SetActive(true);
		getMainUI(GameData.MAIN_UI.RESULT).GetComponent<ResultPopupManager>().updateResultUI(_scoreData);
		SaveData.getInstance().setData(SaveData.SAVE_DATA.COIN_COUNT, GameData.getInstance().playData.coinCount.ToString());
		_isRunDropAction = false;

		//최고 감염자 기록 갱신
		if(_scoreData.tailCount > GameData.getInstance().playData.bestTailCount)
		{
			GameData.getInstance().playData.bestTailCount = _scoreData.tailCount;
			SaveData.getInstance().setData(SaveData.SAVE_DATA.BEST_TAIL, 
				GameData.getInstance().playData.bestTailCount.ToString());
		}

		//게임오버시 튜토리얼 카운트 증가(낮은 점수의 경우)
		if(_isActiveTutorialPopup())
		{
			// Applies only while tutorials are active (NORMAL mode, fewer than three shown). A
			// score of 50 or less counts as a low score for _checkShowTutorialPopup; any better
			// score ends tutorials by setting the count to 3.
			if(_scoreData.score <= TUTORIAL_LOW_SCORE)
			{
				GameData.getInstance().playData.lowScoreCount ++;
			}
			else
			{
				GameData.getInstance().playData.tutorialCount = 3;
				SaveData.getInstance().setData(SaveData.SAVE_DATA.TUTORIAL_COUNT, 
					GameData.getInstance().playData.tutorialCount.ToString());
			}
		}

		getMainUI(GameData.MAIN_UI.MAIN).GetComponent<MainUIManager>().updateCoinCount();
		getMainUI(GameData.MAIN_UI.MAIN).GetComponent<MainUIManager>().updateGemCount();

		//pvp ticket
		SaveData.getInstance().setData(SaveData.SAVE_DATA.PVP_TICKET, 
			GameData.getInstance().playData.pvpTicket.ToString());

		//총 점수 저장
		GameData.getInstance().playData.totalScore += _scoreData.score;
		SaveData.getInstance().setData(SaveData.SAVE_DATA.TOTAL_SCORE, GameData.getInstance().playData.totalScore.ToString());
		//play count
		GameData.getInstance().playData.playCount ++;
		SaveData.getInstance().setData(SaveData.SAVE_DATA.PLAY_COUNT, GameData.getInstance().playData.playCount.ToString());

		//시나리오 모드일 때에는 클리어 시에 다음 스테이지 데이터 저장
		if(GameData.getInstance().selectedMode == GameData.MODE_ID.STAGE
			&& _scoreData.isStageClear)
		{
			// Raising bestStage moves STAGE mode to the next stage on the following run, because
			// _initGame loads the block list for bestStage.
			GameData.getInstance().playData.bestStage ++;
			SaveData.getInstance().setData(SaveData.SAVE_DATA.BEST_STAGE, GameData.getInstance().playData.bestStage.ToString());
		}

		SaveData.getInstance().updateSaveData();

		//achievement
		if(_scoreData.score >= 1000)
		{
			// Each threshold is checked on its own, so a score of 750 grants achievements 2
			// through 8 in one call.
			AchievementManager.getInstance().setAchievement(GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_11);
		}
		if(_scoreData.score >= 900)
		{
			AchievementManager.getInstance().setAchievement(GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_10);
		}
		if(_scoreData.score >= 800)
		{
			AchievementManager.getInstance().setAchievement(GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_9);
		}
		if(_scoreData.score >= 700)
		{
			AchievementManager.getInstance().setAchievement(GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_8);
		}
		if(_scoreData.score >= 600)
		{
			AchievementManager.getInstance().setAchievement(GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_7);
		}
		if(_scoreData.score >= 500)
		{
			AchievementManager.getInstance().setAchievement(GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_6);
		}
		if(_scoreData.score >= 400)
		{
			AchievementManager.getInstance().setAchievement(GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_5);
		}
		if(_scoreData.score >= 300)
		{
			AchievementManager.getInstance().setAchievement(GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_4);
		}
		if(_scoreData.score >= 200)
		{
			AchievementManager.getInstance().setAchievement(GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_3);
		}
		if(_scoreData.score >= 100)
		{
			AchievementManager.getInstance().setAchievement(GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_2);
		}
	}

	//yes no popup
	public void showPopup(PopupManager.POPUP_TYPE popupType, string text, Action onYes, Action onNo = null)
	{
		popupPanel.GetComponent<PopupManager>().showPopup(popupType, text, onYes, onNo);
	}

	public void showPromotionPopup()
	{
		promotionPopupPanel.SetActive(true);
		promotionPopupPanel.GetComponent<PromotionPopupManager>().initPromotionPopup();
	}

	//미션 New 표시
	public void activeMissionNew(bool isNew)
	{
		if(isNew)
		{
			mainPanel.GetComponent<MainUIManager>().mainMissionNew.SetActive(true);
		}
		else
		{
			mainPanel.GetComponent<MainUIManager>().mainMissionNew.SetActive(false);
		}
	}

	/// <summary>
	/// Ignored before the hero exists; the position is local to this object.
	/// </summary>
	public void setHeroPosition(float posX, float posY)
	{
		if(_heroObj != null)
		{
			_heroObj.transform.localPosition = new Vector3(posX, posY, 0);
		}
	}

	public void updateMainTitle()
	{
		string spriteName = string.Empty;
		if(LanguageManager.getInstance().languageType == LanguageManager.LANGUAGE_TYPE.KOREAN)
		{
			spriteName = "ui_main_title";
		}
		else
		{
			spriteName = "ui_main_title_en";
		}
		mainTitle.spriteName = spriteName;
	}

	public void showShop(Action completeCloseShop)
	{
		shopPopupUI.SetActive(true);
		shopPopupUI.GetComponent<ShopManager>().initShop(ShopManager.SHOP_ITEM_TYPE.START_DASH, completeCloseShop);
	}

	/// <summary>
	/// Returns null for MAIN_UI values without a case.
	/// </summary>
	public GameObject getMainUI(GameData.MAIN_UI mainUI)
	{
		switch(mainUI){
			case GameData.MAIN_UI.MAIN : 
				return mainPanel;
			case GameData.MAIN_UI.RESULT : 
				return resultPanel;
			case GameData.MAIN_UI.GAME_TOP : 
				return gameTopUI;
			case GameData.MAIN_UI.MAIN_TRAIN : 
				return mainTrainPanel;
			case GameData.MAIN_UI.SETTING : 
				return settingPopup;
			case GameData.MAIN_UI.MISSION : 
				return missionPopup;
			case GameData.MAIN_UI.COIN_SHOP:
				return coinShopUI;
			case GameData.MAIN_UI.GEM_SHOP:
				return gemShopUI;
		}

		return null;
	}

	//플레이어가 보고 있는 블록 인덱스
	public int getHeroIndex()
	{
		return _heroIndex;
	}

	//블록 방향 리스트
	public List<GameData.BLOCK_WAY> getBlockWayList()
	{
		return _blockWayList;
	}

	/// <summary>
	/// Tutorials apply only in NORMAL mode and stop after three have been shown.
	/// </summary>
	private bool _isActiveTutorialPopup()
	{
		if(GameData.getInstance().selectedMode == GameData.MODE_ID.NORMAL &&
			GameData.getInstance().playData.tutorialCount < 3)
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Thresholds rise with each tutorial: the first shows unconditionally, the second after 3 low
	/// scores, the third after 5. _showTutorialPopup resets lowScoreCount whenever one is shown.
	/// </summary>
	private bool _checkShowTutorialPopup()
	{
		if(_isActiveTutorialPopup())
		{
			//팝업 카운트가 0일때에는 무조건 표시
			if(GameData.getInstance().playData.tutorialCount == 0)
			{
				return true;
			}
			//팝업 카운트가 1일때에는 낮은 점수 횟수가 3이 넘었을 때
			else if(GameData.getInstance().playData.tutorialCount == 1)
			{
				if(GameData.getInstance().playData.lowScoreCount >= 3)
				{
					return true;
				}
			}
			//팝업 카운트가 2일때에는 낮은 점수 횟수가 5가 넘었을 때
			else if(GameData.getInstance().playData.tutorialCount == 2)
			{
				if(GameData.getInstance().playData.lowScoreCount >= 5)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// The first tutorial is the interactive slide sequence played in the run itself; later ones
	/// open the TURN popup. The new count is saved immediately.
	/// </summary>
	private void _showTutorialPopup()
	{
		if(GameData.getInstance().playData.tutorialCount == 0)
		{
			_isShowTutorial = true;
			_tutorialSequence = 1;
		}
		else
		{
			tutorialUI.GetComponent<TutorialPopupManager>().initTutorialPopup(TutorialPopupManager.TUTORIAL_TYPE.TURN);
		}

		GameData.getInstance().playData.tutorialCount ++;
		GameData.getInstance().playData.lowScoreCount = 0;
		SaveData.getInstance().setData(SaveData.SAVE_DATA.TUTORIAL_COUNT, 
			GameData.getInstance().playData.tutorialCount.ToString());
		SaveData.getInstance().updateSaveData();
	}

	/// <summary>
	/// Resets the board for a new run: tutorial decision, coin pool trim, scene and panel state,
	/// single or PVP header, bonus map setup. _initGame then builds the track before the camera
	/// resets and the horn plays.
	/// </summary>
	public void startGame()
	{
		playBGM();
		touchLabel.text = string.Empty;
		GameData.getInstance().isPause = false;

		//check tutorial
		if(_checkShowTutorialPopup())
		{
			_showTutorialPopup();
		}
		else
		{
			_isShowTutorial = false;
		}

		//장식 제거
		int count = ObjectPoolManager.getInstance().getObjectList(ObjectPoolManager.OBJECT_TYPE.COIN).Count;
		// Pooled coins above 20 are removed so the pool returns to its prewarmed size; for
		// example, 27 pooled coins lose 7.
		if(count > 20)
		{
			ObjectPoolManager.getInstance().removeObject(ObjectPoolManager.OBJECT_TYPE.COIN, count - 20);
		}

		GameData.getInstance().selectedScene = GameData.SCENE_ID.GAME;
		stageResultAnimation.SetActive(false);
		gamePanel.SetActive(true);
		stationPanel.SetActive(true);
		startLine.SetActive(true);
		clearLine.SetActive(false);
		mainBestPanel.SetActive(true);
		mainTailPanel.SetActive(true);
		bonusPanel.SetActive(false);

		gameBottomUI.SetActive(false);
		
		if(GameData.getInstance().selectedMode == GameData.MODE_ID.REALTIME)
		{
			gameTopSinglePanel.SetActive(false);
			gameTopPvpPanel.SetActive(true);
			gameTopPvpPanel.GetComponent<PvpGameUIManager>().initPvpGameUI();
		}
		else
		{
			gameTopSinglePanel.SetActive(true);
			gameTopPvpPanel.SetActive(false);
		}

		stationPanel.GetComponent<StationManager>().updateStationAnimation();
		_bonusInfo.initInfo();
		// The bonus map hides the start line, station and best and tail panels, fills the gauge,
		// and rolls the first coin run of 5 to 9 coins.
		if(GameData.getInstance().selectedMap == GameData.MAP_ID.bonus){
			_bonusInfo.isActive = true;
			startLine.SetActive(false);
			stationPanel.SetActive(false);
			mainBestPanel.SetActive(false);
			mainTailPanel.SetActive(false);
			bonusGaugeBar.fillAmount = 1f;
			bonusPanel.SetActive(true);
			bonusTextAnimation.Play("bonus_text");
			_bonusInfo.createCount = UnityEngine.Random.Range(5, 10);
		}

		// The camera stays still until _moveHero reaches the index where it starts following.
		setGameCameraMove(false);
		_initGame();
		initGameCamera();
		_heroObj.GetComponent<HeroManager>().playTrainHornSound();
	}

	/// <summary>
	/// Pausing during an unpaused run opens the pause popup; resuming with an active Play Games
	/// process disconnects the player.
	/// </summary>
	private void OnApplicationPause (bool pause) {
		//게임 도중에 홈버튼이나 백버튼을 눌렀을 경우
		if (pause) {
			// pause the game
			if(GameData.getInstance().isStartGame && !GameData.getInstance().isPause)
			{
				onPauseButton();
			}
		}else{
			if(GameData.getInstance().isActiveGPGSProcess)
			{
				GPGSManager.getInstance().disconnectPlayer();
			}
		}
	}

	//초기화 함수
	private void _initData()
	{
		// Per-run reset of direction, cursors, indices, timers, sorting layers, spawn counters
		// (tails every 10 to 29 blocks, traps every 10 to 39 at first), trap and dash state, and
		// score. The tail count starts from the saved bonusTotalCount, not zero.
		_heroWay = GameData.HERO_WAY.UP;
		_destroyBlockIndex = 0;
		_isRunDropAction = false;
		_nowBlockPosX = 0;
		_nowBlockPosY = 0;
		_heroIndex = 0;
		_nowTime = 0;
		_moveTime = START_MOVE_SPEED;
		_moveTurnTime = 0;
		GameData.getInstance().isStartGame = false;
		_isTouchBg[0] = false;
		_isTouchBg[1] = false;
		_layerInfo.block = Convert.ToInt32(GameData.GAME_LAYER.BLOCK);
		_layerInfo.blockObject = Convert.ToInt32(GameData.GAME_LAYER.BLOCK_OBJECT);
		_layerInfo.bgTile = Convert.ToInt32(GameData.GAME_LAYER.BG);
		//clear 리스트
		_comboList.Clear();
		_isStartCamera = false;
		_createTail.nowCount = 0;
		_createTail.createCount = UnityEngine.Random.Range(10, 30);

		_createTrap.nowCount = 0;
		_createTrap.createCount = UnityEngine.Random.Range(10, 40);

		_trapInfo.initTrapInfo();
		_moveCount = 0;
		_isUseContinue = false;
		_isReviveTrain = false;

		_dashInfo.initDashInfo();
		_scoreData.initData();
		_scoreData.tailCount = GameData.getInstance().playData.bonusTotalCount;
		speedLabel.text = _moveTime.ToString();
		_updateTailCount();
	}

	//처음 시작시 초기화
	private void _initGame()
	{	
		// Clears the previous run's objects and _blockWayList before anything is created, then
		// resets the block combiner to the city file and level 1.
		_removeAllObjectList();
		//stage 2 관련 작업
		CombineBlockManager.getInstance().stageFileName = "city";
		CombineBlockManager.getInstance().initBlockTypeList();
		CombineBlockManager.getInstance().setPossibleBlockList(GameData.BLOCK_LEVEL.LEVEL1);
		//초기화
		_initData();
		// Leading entry that keeps _blockWayList one ahead of _blockList; see _blockList.
		_blockWayList.Add(GameData.BLOCK_WAY.CENTER);
		_blockTypeList.Clear();

		_isStageClear = false;
		_nowStageModeIndex = 0;
		_isCreateStageCompleteBlock = false;
		_stageClearTime = 0f;

		// Opening pieces: STAGE and REALTIME take the first type of the stage list, chosen by
		// bestStage or the match's stage level; the bonus map uses U5; NORMAL stacks two random
		// start pieces. Only the first piece gets 4 as its addUpCount.
		if(GameData.getInstance().selectedMode == GameData.MODE_ID.STAGE)
		{
			_blockTypeList = CombineBlockManager.getInstance().getStageBlockList((GameData.MODE_STAGE_ID)GameData.getInstance().playData.bestStage);
			_combineBlock(_blockTypeList[_nowStageModeIndex], 4);
			_nowStageModeIndex ++;
		}
		else if(GameData.getInstance().selectedMode == GameData.MODE_ID.REALTIME)
		{
			_blockTypeList = CombineBlockManager.getInstance().getStageBlockList((GameData.MODE_STAGE_ID)GPGSManager.getInstance().pvpData.stageLevel);
			_combineBlock(_blockTypeList[_nowStageModeIndex], 4);
			_nowStageModeIndex ++;
		}
		else if(_bonusInfo.isActive){
			GameData.BLOCK_TYPE blockType = GameData.BLOCK_TYPE.U5;
			_blockTypeList.Add(blockType);
			_combineBlock(blockType, 4);
		}else{
			GameData.BLOCK_TYPE blockType = _getStartBlock();
			_blockTypeList.Add(blockType);
			_combineBlock(blockType, 4);

			GameData.BLOCK_TYPE nextBlockType = _getStartBlock();
			_blockTypeList.Add(nextBlockType);
			_combineBlock(nextBlockType, 0);
		}

		// These objects must exist before _createRandomBlock reads the hero's grid position, and
		// _setHeroPosition needs the filled block list.
		_createTurnPointList();
		_createHero();
		_createWeather();
		_createMissObject();

		// Fills the track ahead before the hero is placed on block 1.
		_createRandomBlock();
		//update level
		_updateMainScore();
		//set hero
		_setHeroPosition();
		
		_updateBgTile(GameData.getInstance().selectedMap, 
			_heroObj.GetComponent<HeroManager>().heroPosX, 
			_heroObj.GetComponent<HeroManager>().heroPosY);
		_updateCoinCount();
		_updateTailCount();
		_updateDashTicketLabel();
		dashPanel.SetActive(true);
		dashButton.SetActive(true);
		dashButtonLock.SetActive(false);
		powerDashButton.SetActive(false);

		gameTopNormal.SetActive(true);
		gameTopStage.SetActive(false);
		//시나리오
		if(!_bonusInfo.isActive &&
			(GameData.getInstance().selectedMode == GameData.MODE_ID.STAGE ||
			GameData.getInstance().selectedMode == GameData.MODE_ID.REALTIME))
		{
			dashButton.SetActive(false);
			dashPanel.SetActive(false);
			gameTopNormal.SetActive(false);
			gameTopStage.SetActive(true);
			float speed = 0f;
			int stageNumber = 1;
			if(GameData.getInstance().selectedMode == GameData.MODE_ID.STAGE)
			{
				speed = GameData.getInstance().getStageModeSpeed((GameData.MODE_STAGE_ID)GameData.getInstance().playData.bestStage);
				stageNumber = GameData.getInstance().playData.bestStage + 1;

				GameData.MODE_STAGE_ID stageID = (GameData.MODE_STAGE_ID)GameData.getInstance().playData.bestStage;
				if(stageID == GameData.MODE_STAGE_ID.STAGE_2)
				{
					tutorialUI.GetComponent<TutorialPopupManager>().initTutorialPopup(TutorialPopupManager.TUTORIAL_TYPE.DOUBLE, _playStartAnimation);
				}
				else if(stageID == GameData.MODE_STAGE_ID.STAGE_5)
				{
					tutorialUI.GetComponent<TutorialPopupManager>().initTutorialPopup(TutorialPopupManager.TUTORIAL_TYPE.TRIPLE, _playStartAnimation);
				}
				else
				{
					_playStartAnimation();
				}
			}
			else
			{
				//pvp일때에는 pvp manager에 있는 스피드를 가져옴
				speed = GPGSManager.getInstance().pvpData.stageSpeed;
				stageNumber = GPGSManager.getInstance().pvpData.stageLevel;
			}
			_moveTime = speed;
			mainStageLabel.text = stageNumber.ToString();
		}
		else
		{
			// In NORMAL runs, a best score of at least DASH_MIN_SCORE shows the dash button, with
			// the buy variant when no tickets are held. POWER_DASH_MIN_SCORE adds the power dash
			// button.
			if(GameData.getInstance().playData.bestScore >= DASH_MIN_SCORE && !_bonusInfo.isActive)
			{
				_dashInfo.isActiveButton = true;
				int ticketCount = GameData.getInstance().playData.dashTicket;
				//구매한 대쉬 티켓이 있으면
				if(ticketCount > 0)
				{
					dashButtonBuy.SetActive(false);
					dashButtonTicketPanel.SetActive(true);
				}
				else
				{
					dashButtonBuy.SetActive(true);
					dashButtonTicketPanel.SetActive(false);
				}

				//점수가 power dash min score보다 높으면(일정 점수 이후부터는 대쉬 추가됨)
				if(GameData.getInstance().playData.bestScore >= POWER_DASH_MIN_SCORE)
				{
					powerDashButton.SetActive(true);

					// A power dash spends two tickets, so its ticket panel needs more than one.
					if(ticketCount > 1)
					{
						powerDashButtonBuy.SetActive(false);
						powerDashButtonTicketPanel.SetActive(true);
					}
					else
					{
						powerDashButtonBuy.SetActive(true);
						powerDashButtonTicketPanel.SetActive(false);
					}
				}
			}
			else
			{
				if(_bonusInfo.isActive)
				{
					dashButtonLock.SetActive(false);
				}
				else
				{
					dashButtonLock.SetActive(true);
				}

				dashButton.SetActive(false);
				dashPanel.SetActive(false);
			}
		}

		mainBestNew.SetActive(false);
		_isActiveMainBestText = false;
		_initTouch();
	}

	private void _playStartAnimation()
	{
		stageResultAnimation.GetComponent<StageResultAnimationManager>().playStartAnimation();	
	}

	/// <summary>
	/// Picks uniformly among 18 opening pieces, pairing U4 to U6 with L4 to L6 or R4 to R6.
	/// </summary>
	private GameData.BLOCK_TYPE _getStartBlock()
	{
		List<GameData.BLOCK_TYPE> startBlockList = new List<GameData.BLOCK_TYPE>()
		{
			GameData.BLOCK_TYPE.U4L4, GameData.BLOCK_TYPE.U4L5, GameData.BLOCK_TYPE.U4L6,
			GameData.BLOCK_TYPE.U5L4, GameData.BLOCK_TYPE.U5L5, GameData.BLOCK_TYPE.U5L6,
			GameData.BLOCK_TYPE.U6L4, GameData.BLOCK_TYPE.U6L5, GameData.BLOCK_TYPE.U6L6,
			GameData.BLOCK_TYPE.U4R4, GameData.BLOCK_TYPE.U4R5, GameData.BLOCK_TYPE.U4R6,
			GameData.BLOCK_TYPE.U5R4, GameData.BLOCK_TYPE.U5R5, GameData.BLOCK_TYPE.U5R6,
			GameData.BLOCK_TYPE.U6R4, GameData.BLOCK_TYPE.U6R5, GameData.BLOCK_TYPE.U6R6
		};

		return startBlockList[UnityEngine.Random.Range(0, startBlockList.Count)];
	}

	//카메라 초기화
	public void initGameCamera()
	{
		gameCamera.transform.localPosition = new Vector3(0, 0, -10);
		gameCameraPosition();
	}

	public void gameCameraPosition()
	{
	}

	/// <summary>
	/// Takes a rail from the pool, creating and registering one if the pool yields null, and marks
	/// it in use. It then sets sprite, scale and position and gives the rail the next lower block
	/// sorting order, so blocks placed later sort below earlier ones.
	/// </summary>
	private GameObject _createObjectBlock(string fileName, float posX, float posY, bool isUnderLayer = false)
	{
		_layerInfo.block --;
		GameObject block;

		if(_isUseMemoryPool)
		{
			block = ObjectPoolManager.getInstance().getObject(ObjectPoolManager.OBJECT_TYPE.RAIL);
			if(block == null)
			{
				block = _setRailObject();
			}
		}
		else
		{
			block = GameObject.Instantiate(blockPrefab);
            block.transform.parent = transform;
		}

		block.GetComponent<MemoryPoolObject>().setUse(true);
		block.GetComponent<tk2dSprite>().SetSprite(fileName);
		block.transform.localScale = new Vector3(GameData.RATIO_X, GameData.RATIO_Y, 1);
		block.transform.localPosition = new Vector3(posX * GameData.BLOCK_WIDTH, _getBlockPositionY((int)posY), 0);
		//layer 지정
		block.GetComponent<tk2dSprite>().SortingOrder = _layerInfo.block;
		
		return block;
	}

	/// <summary>
	/// A bonus row is three new rails, not pooled, at x of minus two, zero and two block widths,
	/// sharing one sorting order. Lanes 0 to 2 map to these columns.
	/// </summary>
	private List<GameObject> _createObjectBonusBlock(float posY)
	{	
		_layerInfo.block --;
		//3개의 오브젝트를 따로 관리
		List<GameObject> objList = new List<GameObject>();
		for(int i=0; i<3; i++)
		{
			string railFileName = "rail_bonus_u" + UnityEngine.Random.Range(1, 10);
			GameObject block = GameObject.Instantiate(blockPrefab);
			block.GetComponent<tk2dSprite>().SetSprite(railFileName);
			block.transform.parent = transform;
			block.transform.localScale = new Vector3(GameData.RATIO_X, GameData.RATIO_Y, 1);
			block.transform.localPosition = new Vector3(-(GameData.BLOCK_WIDTH * 2) + (GameData.BLOCK_WIDTH * 2) * i, _getBlockPositionY((int)posY), 0);
			//layer 지정
			block.GetComponent<tk2dSprite>().SortingOrder = _layerInfo.block;
			objList.Add(block);
			block.GetComponent<MemoryPoolObject>().setUse(true);
		}

		return objList;
	}

	/// <summary>
	/// Reuses the list entry at tileIndex for cell (posX, posY) with a new random sprite, so the
	/// list keeps the row-major order it was created in.
	/// </summary>
	private void _initBgTile(GameData.MAP_ID mapID, int tileIndex, int posX, int posY, bool isOff)
	{
		GameObject block = _bgTileList[tileIndex].obj;
		block.GetComponent<tk2dSprite>().SetSprite(_getRandomTileName(mapID, isOff));
		block.transform.localPosition = new Vector3(posX * GameData.BLOCK_WIDTH, _getBlockPositionY(posY), 0);
	    block.GetComponent<tk2dSprite>().SortingOrder = _layerInfo.bgTile;
		_bgTileList[tileIndex].posX = posX;
		_bgTileList[tileIndex].posY = posY;
	}

	/// <summary>
	/// Recycles one row or column after the hero moves: tiles on the trailing edge move to the
	/// leading edge with a new random sprite, then both bounds of that axis shift by one. Example
	/// for UP with row bounds -5 and 12: the row at -5 moves to row 12 and the bounds become -4 and
	/// 13.
	/// </summary>
	private void _moveBgTile(GameData.MAP_ID mapID, GameData.HERO_WAY heroWay)
	{
		//위로 이동하면 현재 영역에서 최하위에 있는 줄을 가장 위로 옮김
		if(heroWay ==GameData.HERO_WAY.UP)
		{
			for(int i=0; i<_bgTileList.Count; i++)
			{
				if(_bgTileList[i].posY == _minTilePositionY)
				{
					int nextPosX = _bgTileList[i].posX;
					int nextPosY = _maxTilePositionY;
					_bgTileList[i].obj.transform.localPosition = new Vector3(nextPosX * GameData.BLOCK_WIDTH, _getBlockPositionY(nextPosY), 0);
					_bgTileList[i].posY = nextPosY;
					_bgTileList[i].obj.GetComponent<tk2dSprite>().SetSprite(_getRandomTileName(mapID));
				}
			}
			_minTilePositionY ++;
			_maxTilePositionY ++;
		}
		else if(heroWay == GameData.HERO_WAY.LEFT)
		{
			for(int i=0; i<_bgTileList.Count; i++)
			{
				if(_bgTileList[i].posX == _maxTilePositionX)
				{
					int nextPosX = _minTilePositionX;
					int nextPosY = _bgTileList[i].posY;
					_bgTileList[i].obj.transform.localPosition = new Vector3(nextPosX * GameData.BLOCK_WIDTH, _getBlockPositionY(nextPosY), 0);
					_bgTileList[i].posX = nextPosX;
					_bgTileList[i].obj.GetComponent<tk2dSprite>().SetSprite(_getRandomTileName(mapID));
				}
			}
			_minTilePositionX --;
			_maxTilePositionX --;
		}
		else if(heroWay == GameData.HERO_WAY.RIGHT)
		{
			for(int i=0; i<_bgTileList.Count; i++)
			{
				if(_bgTileList[i].posX == _minTilePositionX)
				{
					int nextPosX = _maxTilePositionX;
					int nextPosY = _bgTileList[i].posY;
					_bgTileList[i].obj.transform.localPosition = new Vector3(nextPosX * GameData.BLOCK_WIDTH, _getBlockPositionY(nextPosY), 0);
					_bgTileList[i].posX = nextPosX;
					_bgTileList[i].obj.GetComponent<tk2dSprite>().SetSprite(_getRandomTileName(mapID));
				}
			}
			_minTilePositionX ++;
			_maxTilePositionX ++;
		}
	}

	//오브젝트 풀을 이용해 오브젝트 리사용
	private void _updateBgTile(GameData.MAP_ID mapID, int nowPosX, int nowPosY, bool isOff = false)
	{
		// Fixed window of columns -7 to 6 and rows -5 to 11 (upper bounds exclusive): 14 by 17
		// cells, 238 tiles. The tracked bounds restart at these values on each call.
		int nowMinX = -7;
		int nowMaxX = 7;
		int nowMinY = -5;
		int nowMaxY = 12;

		//현재 위치한 지점에서 타일의 범위를 지정해줌
		_minTilePositionX = nowMinX;
		_maxTilePositionX = nowMaxX;
		_minTilePositionY = nowMinY;
		_maxTilePositionY = nowMaxY;
		//보너스 모드일때에는 10개
		int cellMax = 0;
		if(mapID == GameData.MAP_ID.bonus)
		{
			// The bonus map uses a fixed 10 variants instead of looking up mapInfoDic.
			cellMax = 10;
		}
		else
		{
			GameData.MapInfo mapInfo = GameData.getInstance().mapInfoDic[mapID.ToString()];
			cellMax = mapInfo.cellMax;
		}
		//특정 맵에서 사용되는 타일의 종류
		_maxTileCell = cellMax;

		//처음 생성일 때에는 일반 생성
		if(_bgTileList.Count == 0)
		{
			// The first call instantiates every cell; later calls rewrite the existing entries in
			// the same order.
			for(int i=nowMinY; i<nowMaxY; i++)
			{
				for(int j=nowMinX; j<nowMaxX; j++)
				{
					_createBgTile(mapID, j, i, cellMax, isOff);
				}
			}
		}
		else//리스트가 있는 경우에는 리스트의 오브젝트를 재사용해줌
		{
			int listIndex = 0;

			for(int i=nowMinY; i<nowMaxY; i++)
			{
				for(int j=nowMinX; j<nowMaxX; j++)
				{
					_initBgTile(mapID, listIndex, j, i, isOff);
					listIndex ++;
				}
			}
		}
	}

	/// <summary>
	/// Converts a row to local y: row 0 sits at -6 and each row adds BLOCK_HEIGHT. Columns use posX
	/// times BLOCK_WIDTH directly.
	/// </summary>
	private float _getBlockPositionY(int posY)
	{
		return -6f + (posY * GameData.BLOCK_HEIGHT);
	}

	//초기 타일 생성
	private void _createBgTile(GameData.MAP_ID mapID, int posX, int posY, int cellMax, bool isOff = false)
	{
		// Skips a cell that already has a tile; the check is a linear scan of the tile list.
		if(!_existBgTile(posX, posY))
		{
			GameObject block = GameObject.Instantiate(bgCellPrefab);
			block.transform.parent = transform;
			block.transform.localScale = new Vector3(GameData.RATIO_X, GameData.RATIO_Y, 1);
			block.GetComponent<tk2dSprite>().SetSprite(_getRandomTileName(mapID, isOff));
			block.transform.localPosition = new Vector3(posX * GameData.BLOCK_WIDTH, _getBlockPositionY(posY), 0);
	    	block.GetComponent<tk2dSprite>().SortingOrder = _layerInfo.bgTile;
			_bgTileList.Add(new BgTileInfo(posX, posY, block));
		}
	}

	//맵에 따라 타일의 개수가 다름, 이 개수만큼 랜덤으로 타일을 출력함
	private string _getRandomTileName(GameData.MAP_ID mapID, bool isOff = false)
	{
		//cell 최소는 1
		int cell = 1;
		// Weights from a roll of 0 to 99: 0–5 (6%) picks a variant from 3 up to _maxTileCell,
		// 90–94 picks 3, 95–99 picks 2, and the remaining 84% use variant 1. Example: grassland
		// with a roll of 50 gives tile_grassland1.
		int random = UnityEngine.Random.Range(0, 100);
		//낮은 확률로 나머지 타일 출력, 아닐 경우에는 1번 타일 출력
		if(random <= 5)
		{
			cell = UnityEngine.Random.Range(3, _maxTileCell + 1);
		}
		else if(random >= 95)
		{
			cell = 2;
		}
		else if(random >= 90)
		{
			cell = 3;
		}
		else{
			cell = 1;
		}
		
		string fileName = "tile_" + mapID.ToString() + cell.ToString();
		if(isOff)
		{
			fileName += "_off";
		}

		return fileName;
	}

	//타일이 존재하는 지 체크
	private bool _existBgTile(int posX, int posY)
	{
		for(int i=0; i<_bgTileList.Count; i++)
		{
			if(_bgTileList[i].posX == posX && _bgTileList[i].posY == posY)
			{
				return true;
			}
		}

		return false;
	}

	//해당 위치에 블록이 존재하는 지 체크
	private bool _existBlock(int posX, int posY)
	{
		for(int i=0; i<_blockList.Count; i++)
		{
			if(_blockList[i].posX == posX && _blockList[i].posY == posY)
			{
				return true;
			}
		}

		return false;
	}
	
	//블록 생성
	private void _createBlock(GameData.BLOCK_WAY blockWay, bool isUnderLayer = false){
		//보너스 모드
		if(_bonusInfo.isActive)
		{
			// Bonus mode builds one three-lane row at the cursor, adds its coin and moves up one
			// row; no direction or corner is tracked.
			List<GameObject> objList = _createObjectBonusBlock(_nowBlockPosY);
			_bonusBlockList.Add(new BonusBlockInfo(_nowBlockPosX, _nowBlockPosY, objList));
			//보너스 코인 생성
			_createCoinBonus(objList);
			//블록 생성 빈도 가중치
			_nowBlockPosY ++;
			return;
		}

		// Straight rail for the new block's own direction; CENTER is drawn as UP.
		GameData.RAIL_WAY railWay = GameData.RAIL_WAY.UP;
		//현재 블록 방향에 의한 railWay
		switch(blockWay)
		{
			case GameData.BLOCK_WAY.CENTER:
			case GameData.BLOCK_WAY.UP:
				railWay = GameData.RAIL_WAY.UP;
				break;
			case GameData.BLOCK_WAY.LEFT:
				railWay = GameData.RAIL_WAY.LEFT;
				break;
			case GameData.BLOCK_WAY.RIGHT:
				railWay = GameData.RAIL_WAY.RIGHT;
				break;
		}

		// A corner is recorded when the direction differs from the previous entry. UP followed by
		// LEFT or RIGHT gives UP_LEFT or UP_RIGHT, and leaving a LEFT or RIGHT run gives LEFT_UP
		// or RIGHT_UP. A change after the seeded CENTER matches no branch, so the first block gets
		// no corner.
		GameData.CORNER_TYPE? cornerType = null;
		//이전과 방향이 다를 때
		if(_blockWayList.Count > 0 && _blockWayList[_blockWayList.Count-1] != blockWay)
		{
			//이전 방향에 의한 방향 처리
			GameData.BLOCK_WAY lastBlockWay = _blockWayList[_blockWayList.Count-1];
			//이전 블록이 위쪽일 때
			if(lastBlockWay == GameData.BLOCK_WAY.UP)
			{
				if(blockWay == GameData.BLOCK_WAY.LEFT)
				{
					cornerType = GameData.CORNER_TYPE.UP_LEFT;
				}
				else if(blockWay == GameData.BLOCK_WAY.RIGHT)
				{
					cornerType = GameData.CORNER_TYPE.UP_RIGHT;
				}
			}
			//이전 블록이 LEFT일 경우
			else if(lastBlockWay == GameData.BLOCK_WAY.LEFT)
			{
				cornerType = GameData.CORNER_TYPE.LEFT_UP;
			}
			//이전 블록이 RIGHT일 경우
			else if(lastBlockWay == GameData.BLOCK_WAY.RIGHT)
			{
				cornerType = GameData.CORNER_TYPE.RIGHT_UP;
			}
		}

		if(cornerType != null)
		{
			if(cornerType == GameData.CORNER_TYPE.LEFT_UP)
			{
				railWay = GameData.RAIL_WAY.LEFT_UP;
			}
			else if(cornerType == GameData.CORNER_TYPE.RIGHT_UP)
			{
				railWay = GameData.RAIL_WAY.RIGHT_UP;
			}
			else if(cornerType == GameData.CORNER_TYPE.UP_LEFT)
			{
				railWay = GameData.RAIL_WAY.UP_LEFT;	
			}
			else if(cornerType == GameData.CORNER_TYPE.UP_RIGHT)
			{
				railWay = GameData.RAIL_WAY.UP_RIGHT;
			}
		}

		//블록 파일이름
		string fileName = FileNameManager.getInstance().getRailWayFileName(railWay);
		GameObject block = _createObjectBlock(fileName, _nowBlockPosX, _nowBlockPosY, isUnderLayer);

		// Pickups per block: a coin, otherwise a PVP ticket, otherwise a tail, so at most one.
		// STAGE and NORMAL both try these; NORMAL also tries a trap, and REALTIME gets none.
		if(GameData.getInstance().selectedMode == GameData.MODE_ID.STAGE)
		{
			//보상 생성(코인)
			if(_createCoin(block))
			{
				
			}
			else if(_createPvpTicket(block))
			{

			}
			//감염자 생성
			else if(_createTrainTail(block, blockWay))
			{
				//생성 성공
			}
		}
		else
		{
			// The trap check receives _blockList.Count - 2 before this block is appended, so it
			// inspects the block two places back, with the last stored block as its successor.
			if(GameData.getInstance().selectedMode != GameData.MODE_ID.REALTIME)
			{
				//보상 생성(코인)
				if(_createCoin(block))
				{
					
				}
				else if(_createPvpTicket(block))
				{

				}
				//감염자 생성
				else if(_createTrainTail(block, blockWay))
				{
					//생성 성공
				}

				//함정 생성
				if(_createTrapBlock(_blockList.Count - 2))
				{

				}
			}
		}

		// The stored blockWay is the previous entry of _blockWayList, the direction used to reach
		// this block; the new direction is appended after it.
		GameData.BLOCK_WAY beforeBlockWay = GameData.BLOCK_WAY.UP;
		if(_blockWayList.Count > 0)
		{
			beforeBlockWay = _blockWayList[_blockWayList.Count-1];
		}
		_blockList.Add(new BlockInfo(_nowBlockPosX, _nowBlockPosY, block, beforeBlockWay, cornerType, railWay));
		_blockWayList.Add(blockWay);

		// The cursor moves after the block is stored, so the next block is placed one step in this
		// block's direction.
		if(blockWay == GameData.BLOCK_WAY.UP)
		{
			_nowBlockPosY ++;
		}
		else if(blockWay == GameData.BLOCK_WAY.LEFT)
		{
			_nowBlockPosX --;
		}
		else if(blockWay == GameData.BLOCK_WAY.RIGHT)
		{
			_nowBlockPosX ++;
		}

		// Each counter here moves once per created block: tail and trap gaps, the bonus block
		// count, the PVP ticket gap and the position within the current combined piece.
		_createTail.nowCount ++;
		_createTrap.nowCount ++;
		_bonusInfo.blockCount ++;
		_createPvpTicketInfo.nowIndex ++;
		_createCombineBlockIndex ++;
	}

	/// <summary>
	/// Maps the previous and current directions to a rail kind, the same pairs as the inline
	/// mapping in _createBlock. Other combinations keep the previous direction's straight rail.
	/// </summary>
	private GameData.RAIL_WAY _getRailWay(GameData.BLOCK_WAY beforeWay, GameData.BLOCK_WAY nowWay)
	{
		GameData.RAIL_WAY railWay = GameData.RAIL_WAY.UP;

		if(beforeWay == GameData.BLOCK_WAY.UP)
		{
			railWay = GameData.RAIL_WAY.UP;

			if(nowWay == GameData.BLOCK_WAY.LEFT)
			{
				railWay = GameData.RAIL_WAY.UP_LEFT;
			}
			else if(nowWay == GameData.BLOCK_WAY.RIGHT)
			{
				railWay = GameData.RAIL_WAY.UP_RIGHT;
			}
		}
		else if(beforeWay == GameData.BLOCK_WAY.LEFT)
		{
			railWay = GameData.RAIL_WAY.LEFT;

			if(nowWay == GameData.BLOCK_WAY.UP)
			{
				railWay = GameData.RAIL_WAY.LEFT_UP;
			}
		}
		else if(beforeWay == GameData.BLOCK_WAY.RIGHT)
		{
			railWay = GameData.RAIL_WAY.RIGHT;

			if(nowWay == GameData.BLOCK_WAY.UP)
			{
				railWay = GameData.RAIL_WAY.RIGHT_UP;
			}
		}

		return railWay;
	}

	//combineBlock으로부터 NBlock의 조합에 의한 리스트를 받아옴, 새로운 블록을 생성
	private void _combineBlock(GameData.BLOCK_TYPE type, int addUpCount = 0){
		//함정에 의한 블록 변경
		if(_trapInfo.isUpLeftOn)
		{
			// A pending trap rewrites the next piece. After an up-left trap, a piece containing R
			// and U2 becomes its U3 variant; the up-right case does the same for L pieces.
			// Enum.Parse needs that variant to exist. Example: U2R5 becomes U3R5.
			string typeName = type.ToString();
			//U2 -> U3으로 바뀌어야 함
			//RIGHT일 경우엔 U2를 현재 진행 방향의 반대 방향으로 변경시켜야됨
			if(typeName.IndexOf('R') != -1 && typeName.IndexOf("U2") != -1)
			{
				typeName = typeName.Replace("U2", "U3");
				type = (GameData.BLOCK_TYPE)Enum.Parse(typeof(GameData.BLOCK_TYPE), typeName);
			}
		}
		else if(_trapInfo.isUpRightOn)
		{
			string typeName = type.ToString();
			//U2 -> U3으로 바뀌어야 함
			//LEFT일 경우엔 U2를 현재 진행 방향의 반대 방향으로 변경시켜야됨
			if(typeName.IndexOf('L') != -1 && typeName.IndexOf("U2") != -1)
			{
				typeName = typeName.Replace("U2", "U3");
				type = (GameData.BLOCK_TYPE)Enum.Parse(typeof(GameData.BLOCK_TYPE), typeName);
			}
		}

		

		// A trap request affects only one piece.
		_trapInfo.isUpLeftOn = false;
		_trapInfo.isUpRightOn = false;
		
		// Resets the position-within-piece counter read by _createTrapBlock, so a trap needs at
		// least two earlier blocks from the same piece.
		_createCombineBlockIndex = 0;
		//넘겨줘야하는 값 : nowX, nowY, type, addUpCount
		List<GameData.CombineBlockInfo> combineBlockList = CombineBlockManager.getInstance().getCombineBlockList(type, _nowBlockPosX, _nowBlockPosY, addUpCount);
			
		// The combiner returns a list of steps from the current cursor; each step becomes one
		// block through _createBlock.
		for(int i=0; i<combineBlockList.Count; i++){
			_createBlock(combineBlockList[i].blockWay, false);
		}
	}
	
	//랜덤 블록 조각으로 블록을 생성
	private void _createRandomBlock(){
		//보너스
		if(GameData.getInstance().selectedMap == GameData.MAP_ID.bonus)
		{
			// Bonus: adds U5 rows until the newest row is at least 10 rows above the hero, then
			// releases old rows.
			int nowBlockPosY = _heroObj.GetComponent<HeroManager>().heroPosY;
			int createBonusBlockPosY = _bonusBlockList[_bonusBlockList.Count - 1].posY;
			int offsetY = createBonusBlockPosY - nowBlockPosY;

			while(offsetY < 10){
				_combineBlock(GameData.BLOCK_TYPE.U5, 0);
				createBonusBlockPosY = _bonusBlockList[_bonusBlockList.Count - 1].posY;
				offsetY = createBonusBlockPosY - nowBlockPosY;
			}

			_destroyBonusBlocks();
		}
		else if(GameData.getInstance().selectedMode == GameData.MODE_ID.STAGE || GameData.getInstance().selectedMode == GameData.MODE_ID.REALTIME)
		{
			//pvp는 stage의 a안, b안 없음
			//현재 플레이어 캐릭터의 위치
			int nowBlockPosY = _heroObj.GetComponent<HeroManager>().heroPosY;
			//맨 마지막에 생성된 블록 위치
			int lastBlockPosY = _blockList[_blockList.Count - 1].posY;
			// Stage and PVP: consumes the stage list until the track reaches 10 rows ahead of the
			// hero.
			int offsetY = lastBlockPosY - nowBlockPosY;

			while(offsetY < 10)
			{
				GameData.BLOCK_TYPE blockType = GameData.BLOCK_TYPE.U5;
				bool isCompleteBlock = false;
				// Once the list is used up, U5 filler follows, and the last block of the first
				// filler piece becomes the stage goal.
				if(_nowStageModeIndex < _blockTypeList.Count)
				{
					blockType = _blockTypeList[_nowStageModeIndex];
					_nowStageModeIndex ++;
				}
				else
				{
					isCompleteBlock = true;
				}

				_combineBlock(blockType, 0);
				
				lastBlockPosY = _blockList[_blockList.Count - 1].posY;
				offsetY = lastBlockPosY - nowBlockPosY;

				// The clear line is placed at the goal block's position shifted by (-2.1, -0.27).
				if(!_isCreateStageCompleteBlock && isCompleteBlock)
				{
					BlockInfo lastBlock = _blockList[_blockList.Count - 1];
					lastBlock.isStageComplete = true;
					_isCreateStageCompleteBlock = true;
					clearLine.SetActive(true);
					//Clear Line 출력
					clearLine.transform.localPosition = lastBlock.obj.transform.localPosition - new Vector3(2.1f, 0.27f, 0);
				}
			}

			//stage 시작시 이전 블록을 제거하지 않음
			if(!_isStageClear)
			{
				// While the stage clear plays, old blocks are left in place.
				_destroyBlocks();	
			}
		}
		else
		{
			//현재 플레이어 캐릭터의 위치
			int nowBlockPosY = _heroObj.GetComponent<HeroManager>().heroPosY;
			//맨 마지막에 생성된 블록 위치
			int lastBlockPosY = _blockList[_blockList.Count - 1].posY;
			// NORMAL: the same 10-row lookahead, with each next type chosen by the combiner from
			// the last direction and the last type.
			int offsetY = lastBlockPosY - nowBlockPosY;

			while(offsetY < 10){
				//가장 마지막 타입
				GameData.BLOCK_TYPE? blockType = null;
				//이전 블록 타입 체크
				if(_blockTypeList.Count >= 1){
					blockType = _blockTypeList[_blockTypeList.Count - 1];
				}

				GameData.BLOCK_TYPE nextBlockType = CombineBlockManager.getInstance().getPossibleBlockList(_blockWayList[_blockWayList.Count - 1], blockType);

				//이 때 타입이 u1즉. 한칸 위 인 경우도 조합에 의한 u2로 바꿔줘야 함
				if(blockType != null)
				{
					//이전 타입 : b, 이후 타입 : n(다음 조합)
					GameData.BLOCK_TYPE beforeType = blockType.Value;
					string beforeTypeName = beforeType.ToString();
					string nextTypeName = nextBlockType.ToString();
					//left with right
					if(beforeTypeName.IndexOf('L') != -1)
					{
						if(nextBlockType.ToString().IndexOf('R') != -1)
						{
							// When a piece containing L is followed by one containing R, a
							// one-step rise becomes two: U1R4 becomes U2R4. The digit read is the
							// character after the leading U.
							int upDistance = Convert.ToInt32(nextTypeName.Substring(1, 1));
							if(upDistance == 1)
							{
								nextTypeName = nextTypeName.Replace("U1", "U2");
							}
						}
					}
					//right with left
					else if(nextBlockType.ToString().IndexOf('L') != -1)
					{
						// This branch covers a previous piece without L followed by one with L,
						// with the same U1 to U2 widening.
						int upDistance = Convert.ToInt32(nextTypeName.Substring(1, 1));
						if(upDistance == 1)
						{
							nextTypeName = nextTypeName.Replace("U1", "U2");
						}
					}
					// Parsing the rewritten name back needs the U2 variant to exist in BLOCK_TYPE.
					nextBlockType = (GameData.BLOCK_TYPE)Enum.Parse(typeof(GameData.BLOCK_TYPE),  nextTypeName);
				}
				//블록 타입에 의한 블록 생성
				_combineBlock(nextBlockType, 0);
				// The adjusted type is recorded so that it steers the next choice.
				_blockTypeList.Add(nextBlockType);
				
				lastBlockPosY = _blockList[_blockList.Count - 1].posY;
				offsetY = lastBlockPosY - nowBlockPosY;
			}

			_destroyBlocks();
		}

		_destroyBgTiles();
	}

	//점수 갱신
	private void _updateMainScore()
	{
		// Updates the score label. Once the score passes the saved best, the best label follows it
		// and the NEW marker is shown once per run.
		int nowScore = _scoreData.score;
		mainScoreLabel.text = nowScore.ToString();

		if(nowScore > GameData.getInstance().playData.bestScore)
		{
			mainBestLabel.text = nowScore.ToString();	
			//최고점수 기록 갱신
			if(!_isActiveMainBestText)
			{
				mainBestNew.SetActive(true);
			}
			_isActiveMainBestText = true;
		}
	}

	//코인 갯수 갱신
	private void _updateCoinCount()
	{
		coinLabel.text = GameData.getInstance().playData.coinCount.ToString();
	}

	private void _updateTailCount()
	{
		int nowCount = _scoreData.tailCount;
		// The display is capped at MAX_BONUS_TAIL; for example, 30 tails with a maximum of 50
		// shows 30/50 and fills the gauge to 0.6.
		if(nowCount > GameData.getInstance().MAX_BONUS_TAIL)
		{
			nowCount = GameData.getInstance().MAX_BONUS_TAIL;
		}
		int maxCount = GameData.getInstance().MAX_BONUS_TAIL;
		infectionLabel.text = nowCount.ToString() + "/" + maxCount.ToString();
		tailGaugeBar.fillAmount = (float)nowCount / maxCount;
	}

	//주인공 기차 생성
	private void _createHero(){
		// The hero is created once, handed to the camera to follow, and reactivated on later runs.
		if(_heroObj == null)
		{
			//주인공 생성
			GameObject hero = GameObject.Instantiate(heroPrefab);
			hero.transform.parent = transform;
			hero.transform.localScale = new Vector3(GameData.RATIO_X, GameData.RATIO_Y, 1);
			//기차 레이어 지정
			hero.GetComponent<tk2dSprite>().SortingOrder = Convert.ToInt32(GameData.GAME_LAYER.HERO);
			//카메라 이동 오브젝트 설정
			gameCamera.GetComponent<CameraMove>().setHeroObject(hero);
			_heroObj = hero;
		}
		else
		{
			_heroObj.SetActive(true);
		}
		
		if(_bonusInfo.isActive)
		{
			gameCamera.GetComponent<CameraMove>().setBonusStage();
		}
		else
		{
			gameCamera.GetComponent<CameraMove>().setMainStage();
		}
		
		//기차 선택
		GameData.TRAIN_ID trainID = GameData.getInstance().selectedTrain;
		// In a realtime match where the opponent goes first, the run on screen is the opponent's,
		// so their train is used.
		if(GameData.getInstance().selectedMode == GameData.MODE_ID.REALTIME &&
			GPGSManager.getInstance().enemyInfo.isFirst)
		{
			trainID = GPGSManager.getInstance().enemyInfo.trainID;
		}
		
		string heroAnimationName = "train_" + trainID.ToString() + "_up";
		_heroObj.GetComponent<tk2dSpriteAnimator>().Play(heroAnimationName);

		// HeroManager gets a quarter of the start interval, then animation speed is synced to
		// _moveTime.
		_heroObj.GetComponent<HeroManager>().initHero(
			GameData.getInstance().trainInfoDic[trainID.ToString()],
			START_MOVE_SPEED/4);

		//애니메이션 스피드 체크
		_updateTrainAnimationSpeed();
	}

	//첫 코너가 있을 경우
	private void _createTurnPointList()
	{
		//포인트 효과가 애니매이션으로 순환됨
		if(_turnPointEffectList.Count == 0)
		{
			// Three turn-point effects are created once and reused; completeHitAnimation resets
			// each of them at run start.
			for(int i=0; i<3; i++)
			{
				GameObject turnPoint = GameObject.Instantiate(turnPointPrefab);
				turnPoint.transform.parent = transform;
				turnPoint.GetComponent<tk2dSprite>().SortingOrder = Convert.ToInt32(GameData.GAME_LAYER.BLOCK_OBJECT);
				turnPoint.transform.localScale = new Vector3(GameData.RATIO_X, GameData.RATIO_Y, 1);
				turnPoint.SetActive(false);
				_turnPointEffectList.Add(turnPoint);
			}
		}

		//리스트가 있다면 애니매이션 상태를 초기화쟈
		for(int i = 0; i < _turnPointEffectList.Count; i++)
		{
			_turnPointEffectList[i].GetComponent<TurnPointManager>().completeHitAnimation();
		}

		_isInitTurnAnimation = false;
	}

	private void _createMissObject()
	{
		if(_missObject == null)
		{
			GameObject miss = GameObject.Instantiate(missPrefab);
			miss.transform.parent = transform;
			miss.transform.localScale = new Vector3(GameData.RATIO_X, GameData.RATIO_Y, 1);
			miss.transform.localPosition = new Vector3(0f, 0f, 0);
			miss.GetComponent<tk2dSprite>().SortingOrder = Convert.ToInt32(GameData.GAME_LAYER.COMBO_EFFECT);
			miss.SetActive(false);
			_missObject = miss;
		}
	}

	/// <summary>
	/// Shown at the hero's position when a swipe arrives during a drop.
	/// </summary>
	private void _playMissAnimation()
	{
		if(_heroObj != null)
		{
			_missObject.transform.localPosition = _heroObj.transform.localPosition;
			_missObject.GetComponent<PlayOneShotAnimation>().playOneShot("miss");
		}
	}

	private void _createWeather()
	{
		// Weather appears only after more than 10 plays, then on a roll below 20 outside bonus
		// runs. The type is picked uniformly from WEATHER_TYPE and mapped to the rain or snow
		// animation; otherwise the weather object is hidden.
		if(GameData.getInstance().playData.playCount <= 10)
		{
			return;
		}

		if(_weatherObject == null)
		{
			GameObject weather = GameObject.Instantiate(weatherPrefab);
			//gameCamera의 자식으로 추가하니 카메라 줌을 조절해도 크기에 영향을 받아 gameTopUI에 추가로 변경
			weather.transform.parent = gameTopUI.transform;
			weather.transform.localScale = new Vector3(1000, 1000, 1);
			weather.transform.localPosition = new Vector3(1, 1, 1);
			_weatherObject = weather;
			_weatherObject.SetActive(false);
		}

		int rand = UnityEngine.Random.Range(0, 100);

		if(rand < 20 && !_bonusInfo.isActive)
		{
			_weatherObject.SetActive(true);

			//비, 눈만 있어서 하나만 골라낸다
			List<GameData.WEATHER_TYPE> weatherList = new List<GameData.WEATHER_TYPE>();
			foreach(GameData.WEATHER_TYPE type in Enum.GetValues(typeof(GameData.WEATHER_TYPE)))
			{
				weatherList.Add(type);
			}

			GameData.WEATHER_TYPE weatherType = weatherList[UnityEngine.Random.Range(0, weatherList.Count)];

			if(weatherType == GameData.WEATHER_TYPE.RAIN)
			{
				_weatherObject.GetComponent<tk2dSpriteAnimator>().Play("rain");
			}
			else if(weatherType == GameData.WEATHER_TYPE.SNOW)
			{
				_weatherObject.GetComponent<tk2dSpriteAnimator>().Play("snow");
			}
			
		}
		else
		{
			_weatherObject.SetActive(false);
		}
	}

	//시작 포지션
	private void _setHeroPosition()
	{
		// The run starts on block 1 in lane 1, the middle of the three bonus lanes, and the hero
		// sits at that block's position plus _characterPositionY.
		_heroIndex = 1;

		//보너스 코인 이동
		_bonusInfo.heroPosX = 1;
		_bonusInfo.nowCoinPosX = 1;

		if(_bonusInfo.isActive)
		{
			_heroObj.transform.localPosition = _bonusBlockList[_heroIndex].objList[1].transform.localPosition + new Vector3(0, _characterPositionY, 0);
		}
		else
		{
			_heroObj.transform.localPosition = _blockList[_heroIndex].obj.transform.localPosition + new Vector3(0, _characterPositionY, 0);
		}
	}

	/// <summary>
	/// Bonus coins start only after hero index 5. They come in runs: when a run ends the lane
	/// changes (an edge lane goes to the middle, the middle goes to a random edge) and a new run of
	/// 2 to 7 coins is rolled.
	/// </summary>
	private void _createCoinBonus(List<GameObject> blockObjList)
	{
		//시작 직후에는 코인을 생성하지 않음
		if(_heroIndex <= 5)
		{
			return;
		}

		//전에 위치한 칸에서 위치변화
		if(_bonusInfo.createCount == 0)
		{	
			//가까운 곳에
			if(_bonusInfo.nowCoinPosX == 2)
			{
				_bonusInfo.nowCoinPosX = 1;
			}
			else if(_bonusInfo.nowCoinPosX == 0)
			{
				_bonusInfo.nowCoinPosX = 1;
			}
			else
			{
				if(UnityEngine.Random.Range(0, 2) == 1)
				{
					_bonusInfo.nowCoinPosX = 0;
				}
				else
				{
					_bonusInfo.nowCoinPosX = 2;
				}
			}

			_bonusInfo.createCount = UnityEngine.Random.Range(2, 8);
		}

		// A roll of 0 to 15 (16%) makes a large 5-coin, otherwise a 1-coin. Bonus coins are
		// instantiated, not pooled, and store lane and row for _checkGetCoinBonus.
		int gold = UnityEngine.Random.Range(0, 100);
		GameObject coin = GameObject.Instantiate(coinPrefab);
		coin.GetComponent<MemoryPoolObject>().setUse(true);
		coin.transform.parent = transform;
		coin.transform.localScale = new Vector3(GameData.RATIO_X, GameData.RATIO_Y, 1);
		coin.transform.localPosition = blockObjList[_bonusInfo.nowCoinPosX].transform.localPosition + new Vector3(0f, 0.5f, 0);
		//layer 지정
		coin.GetComponent<tk2dSprite>().SortingOrder = _layerInfo.blockObject;
		//gold랜덤
		if(gold <= 15)
		{
			coin.transform.localScale = new Vector3(3.5f, 3.5f, 1);
			coin.GetComponent<CoinObjectManager>().playTurnAnimation(true);
			_bonusCoinList.Add(new BonusCoinInfo(_bonusInfo.nowCoinPosX, _nowBlockPosY, coin, 5));
		}
		else
		{
			coin.GetComponent<CoinObjectManager>().playTurnAnimation(false);
			_bonusCoinList.Add(new BonusCoinInfo(_bonusInfo.nowCoinPosX, _nowBlockPosY, coin, 1));
		}
		_layerInfo.blockObject --;
		_bonusInfo.createCount --;
	}

	//pvp ticket
	private bool _createPvpTicket(GameObject blockObj)
	{
		//생성 시작 시점
		if(_heroIndex < 20)
		{
			return false;
		}
		
		// No ticket spawns before hero index 20 or while 99 tickets are held.
		if(GameData.getInstance().playData.pvpTicket >= 99)
		{
			return false;
		}
		
		// Spawns when the block gap since the last ticket reaches maxIndex, then resets the gap
		// and rolls 100 to 299 blocks for the next one.
		if(_createPvpTicketInfo.nowIndex >= _createPvpTicketInfo.maxIndex)
		{
			GameObject pvpTicket = null;
			if(_isUseMemoryPool)
			{
				pvpTicket = ObjectPoolManager.getInstance().getObject(ObjectPoolManager.OBJECT_TYPE.PVP_TICKET);
				if(pvpTicket == null)
				{
					pvpTicket = _setPvpTicketObject();
				}
			}
			else
			{
				pvpTicket = GameObject.Instantiate(pvpTicketPrefab);
				pvpTicket.transform.parent = transform;
			}
			
			pvpTicket.GetComponent<MemoryPoolObject>().setUse(true);
			pvpTicket.transform.localScale = new Vector3(GameData.RATIO_X, GameData.RATIO_Y, 1);
			pvpTicket.transform.localPosition = blockObj.transform.localPosition + new Vector3(0f, 0.5f, 0);
			//layer 지정
			pvpTicket.GetComponent<tk2dSprite>().SortingOrder = _layerInfo.blockObject;
			pvpTicket.GetComponent<PvpTicketObjectManager>().playTurnAnimation(false);
			//블록 객체를 넣어줌
			_pvpTicketList.Add(new PvpTicketInfo(_blockList.Count, pvpTicket));
			_layerInfo.blockObject --;
			_createPvpTicketInfo.nowIndex = 0;
			_createPvpTicketInfo.maxIndex = UnityEngine.Random.Range(100, 300);
			return true;
		}
		
		return false;
	}

	//코인 생성
	private bool _createCoin(GameObject blockObj)
	{
		//생성 시작 시점
		if(_heroIndex < 20){
			return false;
		}

		// One roll decides both spawn and size. Scores up to 300 spawn on 0–12 (13%), higher
		// scores on 0–10 (11%); within that, 0–1 gives a large 5-coin, about 2 blocks in 100.
		// Nothing spawns before hero index 20.
		int rand = UnityEngine.Random.Range(0, 100);
		bool isCreate = false;

		//점수에 따른 확률
		if(_scoreData.score <= 300){
			if(rand <= 12){
				isCreate = true;
			}
		}else
		{
			if(rand <= 10){
				isCreate = true;
			}
		}

		//코인 생성
		if(isCreate)
		{
			// Same pool-or-create path as rails; the coin sits half a unit above its block.
			GameObject coin = null;
			if(_isUseMemoryPool)
			{
				coin = ObjectPoolManager.getInstance().getObject(ObjectPoolManager.OBJECT_TYPE.COIN);
				if(coin == null)
				{
					coin = _setCoinObject();
				}
			}
			else
			{
				coin = GameObject.Instantiate(coinPrefab);
				coin.transform.parent = transform;
			}
			
			coin.GetComponent<MemoryPoolObject>().setUse(true);
			coin.transform.localScale = new Vector3(GameData.RATIO_X, GameData.RATIO_Y, 1);
			coin.transform.localPosition = blockObj.transform.localPosition + new Vector3(0f, 0.5f, 0);
			//layer 지정
			coin.GetComponent<tk2dSprite>().SortingOrder = _layerInfo.blockObject;

			//gold랜덤
			if(rand <= 1)
			{
				// Large coins use a fixed 3.5 scale instead of the screen-ratio scale.
				coin.transform.localScale = new Vector3(3.5f, 3.5f, 1);
				coin.GetComponent<CoinObjectManager>().playTurnAnimation(true);
				//블록 인덱스
				_coinList.Add(new CoinInfo(_blockList.Count, coin, 5));
			}
			else
			{
				coin.GetComponent<CoinObjectManager>().playTurnAnimation(false);
				//블록 인덱스
				_coinList.Add(new CoinInfo(_blockList.Count, coin, 1));
			}
			_layerInfo.blockObject --;
			return true;
		}

		return false;
	}

	//함정 블록 생성
	private bool _createTrapBlock(int blockIndex)
	{
		// Needs at least 10 earlier blocks and two blocks already made in the current piece; the
		// neighbours on both sides must be straight.
		if(blockIndex < 10)
		{
			return false;
		}

		if(_createCombineBlockIndex < 2)
		{
			return false;
		}

		// blockIndex + 1 is the last block stored so far, since the current block is appended
		// after this check.
		BlockInfo beforeBlock = _blockList[blockIndex-1];
		BlockInfo block = _blockList[blockIndex];
		BlockInfo nextBlock = _blockList[blockIndex+1 ];

		//필수 조건
		if(nextBlock.cornerType != null
			|| beforeBlock.cornerType != null)
		{
			return false;
		}

		// Spawns once the trap gap reaches createCount; the trap is an end-of-rail sprite placed
		// one cell beside the chosen block.
		if(_createTrap.nowCount >= _createTrap.createCount)
		{
			//생성
			GameObject blockTrap = null;

			if(_isUseMemoryPool)
			{
				blockTrap = ObjectPoolManager.getInstance().getObject(ObjectPoolManager.OBJECT_TYPE.RAIL);
				if(blockTrap == null)
				{
					blockTrap = _setRailObject();
				}
			}
			else
			{
				blockTrap = GameObject.Instantiate(blockPrefab);
                blockTrap.transform.parent = transform;
			}
		
			blockTrap.GetComponent<MemoryPoolObject>().setUse(true);
			blockTrap.transform.localScale = new Vector3(GameData.RATIO_X, GameData.RATIO_Y, 1);
			
			//블록의 방향과 코너 타입에 의한 함정타입
			int blockPosX = block.posX;
			int blockPosY = block.posY;
			GameData.BLOCK_WAY trapBlockBlockWay = GameData.BLOCK_WAY.UP;
			GameData.CORNER_TYPE? cornerType = block.cornerType;
			GameData.TRAP_WAY trapWay = GameData.TRAP_WAY.LEFT_RIGHT; 

			// Chooses where the dead end branches. At LEFT_UP and RIGHT_UP corners it continues
			// the side run; at UP_LEFT or UP_RIGHT a roll of 0–50 (51%) continues up, otherwise it
			// goes to the opposite side. On straight blocks a side run branches up and an up run
			// branches to a random side.
			if(cornerType != null)
			{
				switch(cornerType.Value)
				{
					case GameData.CORNER_TYPE.LEFT_UP:
						trapBlockBlockWay = GameData.BLOCK_WAY.LEFT;
						trapWay = GameData.TRAP_WAY.LEFT_UP;
						break;

					case GameData.CORNER_TYPE.RIGHT_UP:
						trapBlockBlockWay = GameData.BLOCK_WAY.RIGHT;
						trapWay = GameData.TRAP_WAY.RIGHT_UP;
						break;

					case GameData.CORNER_TYPE.UP_LEFT:
						if(UnityEngine.Random.Range(0, 100) <= 50)
						{
							trapBlockBlockWay = GameData.BLOCK_WAY.UP;
							trapWay = GameData.TRAP_WAY.UP_LEFT;
						}
						else
						{
							trapBlockBlockWay = GameData.BLOCK_WAY.RIGHT;
							trapWay = GameData.TRAP_WAY.LEFT_RIGHT;
						}
						break;
						
					case GameData.CORNER_TYPE.UP_RIGHT:
						if(UnityEngine.Random.Range(0, 100) <= 50)
						{
							trapBlockBlockWay = GameData.BLOCK_WAY.UP;
							trapWay = GameData.TRAP_WAY.UP_RIGHT;
						}
						else
						{
							trapBlockBlockWay = GameData.BLOCK_WAY.LEFT;
							trapWay = GameData.TRAP_WAY.LEFT_RIGHT;
						}
						break;
				}
			}
			else
			{	//[2] curve : left > up / right > up
				if(block.blockWay == GameData.BLOCK_WAY.LEFT)
				{
					trapBlockBlockWay = GameData.BLOCK_WAY.UP;
					trapWay = GameData.TRAP_WAY.LEFT_UP;
				}
				else if(block.blockWay == GameData.BLOCK_WAY.RIGHT)
				{
					trapBlockBlockWay = GameData.BLOCK_WAY.UP;
					trapWay = GameData.TRAP_WAY.RIGHT_UP;
				}
				else
				{
					if(UnityEngine.Random.Range(0, 100) <= 50)
					{
						trapBlockBlockWay = GameData.BLOCK_WAY.RIGHT;
						trapWay = GameData.TRAP_WAY.UP_RIGHT;
					}
					else
					{
						trapBlockBlockWay = GameData.BLOCK_WAY.LEFT;
						trapWay = GameData.TRAP_WAY.UP_LEFT;
					}
				}
			}

			//함정이 올 방향에 의한 조합
			if(trapWay == GameData.TRAP_WAY.LEFT_UP || trapWay == GameData.TRAP_WAY.UP_LEFT)
			{
				// Flags the next piece for _combineBlock so that the route beside the trap is
				// adjusted.
				_trapInfo.isUpLeftOn = true;
			}
			else if(trapWay == GameData.TRAP_WAY.RIGHT_UP || trapWay == GameData.TRAP_WAY.UP_RIGHT)
			{
				_trapInfo.isUpRightOn = true;
			}

			//함정 블록에 의한 일반 블록 이미지 변경
			_blockList[blockIndex].obj.GetComponent<tk2dSprite>().SetSprite(FileNameManager.getInstance().getTrapBlockSpriteName(trapWay));
			//생성
			int trapPosX = blockPosX;
			// The dead end goes one cell from the block in trapBlockBlockWay, uses the selected
			// map's end sprite for that side, and sorts one order below the block.
			int trapPosY = blockPosY;
			String trapObjectFileName = "rail_" + GameData.getInstance().selectedMap.ToString();
			switch(trapBlockBlockWay)
			{
				case GameData.BLOCK_WAY.UP:
					trapPosY += 1;
					trapObjectFileName += "_end_u";
					break;
				case GameData.BLOCK_WAY.RIGHT:
					trapPosX += 1;
					trapObjectFileName += "_end_r";
					break;
				case GameData.BLOCK_WAY.LEFT:
					trapPosX -= 1;
					trapObjectFileName += "_end_l";
					break;
			}

			blockTrap.transform.localPosition = new Vector3(trapPosX * GameData.BLOCK_WIDTH, 
				_getBlockPositionY(trapPosY), 0);
			blockTrap.GetComponent<tk2dSprite>().SetSprite(trapObjectFileName);
			blockTrap.GetComponent<tk2dSprite>().SortingOrder = _blockList[blockIndex].obj.GetComponent<tk2dSprite>().SortingOrder - 1;
			
			_trapBlockList.Add(new BlockInfo(trapPosX, trapPosY, blockTrap, trapBlockBlockWay, null, GameData.RAIL_WAY.LEFT));

			_createTrap.nowCount = 0;
			//계산
			if(blockIndex >= 300){
				// From block index 300 traps come more often: every 5 to 29 blocks instead of 10
				// to 39.
				_createTrap.createCount = UnityEngine.Random.Range(5, 30);
			}else{
				_createTrap.createCount = UnityEngine.Random.Range(10, 40);
			}	
		}

		return false;
	}

	
	//타일 오브젝트 풀에 의한
	private void _destroyBgTiles()
	{
	}

	//보너스 블록
	private void _destroyBonusBlocks(){
		// Bonus rows are destroyed once more than 35 remain past the destroy index, and
		// _destroyBlockIndex advances for each released row.
		int listCount = _bonusBlockList.Count;
		int offsetY = listCount - _destroyBlockIndex;
		int heroPosY = _heroObj.GetComponent<HeroManager>().heroPosY;

		if(offsetY >= 35){
			int destroyCount = offsetY - 35;

			for(int i=0; i<destroyCount; i++){
				for(int j=0; j<_bonusBlockList[i].objList.Count; j++)
				{
					Destroy(_bonusBlockList[_destroyBlockIndex].objList[j]);
					_bonusBlockList[_destroyBlockIndex].objList[j] = null;
				}
				
				_destroyBlockIndex ++;
			}
		}
	}

	/// <summary>
	/// Scans from _destroyBlockIndex and releases rails more than 10 rows below the hero, nulling
	/// obj but keeping the entry so indices into _blockList stay valid. Trap rails go after 8 rows
	/// and, unlike blocks, are removed from their list.
	/// </summary>
	private void _destroyBlocks(){
		int listCount = _blockList.Count;
		int offsetY = listCount - _destroyBlockIndex;
		int heroPosY = _heroObj.GetComponent<HeroManager>().heroPosY;
		//일반 블록
		for(int i = _destroyBlockIndex; i < _blockList.Count; i++)
		{
			if(_blockList[i].obj != null)
			{
				if(_blockList[i].posY < heroPosY - 10)
				{
					if(_isUseMemoryPool)
					{
						// Pooled rails are only marked unused, so the pool can hand them out
						// again.
						_blockList[i].obj.GetComponent<MemoryPoolObject>().setUse(false);
						_blockList[i].obj = null;	
					}
					else
					{
						Destroy(_blockList[i].obj);
						_blockList[i].obj = null;
					}

					_destroyBlockIndex ++;
				}
			}
		}
		//함정 블록
		for(int i=_trapBlockList.Count-1; i>= 0; i--)
		{
			if(_trapBlockList[i].obj != null)
			{
				if(_trapBlockList[i].posY < heroPosY - 8)
				{
					if(_isUseMemoryPool)
					{
						_trapBlockList[i].obj.GetComponent<MemoryPoolObject>().setUse(false);
						_trapBlockList.RemoveAt(i);
					}
					else
					{
						Destroy(_trapBlockList[i].obj);
						_trapBlockList.RemoveAt(i);
					}
				}
			}
		}
	}

	public void onTouchBg()
	{
	}

	public void onReleaseBg()
	{
	}

	//코인 보너스 획득
	private void _checkGetCoinBonus(){
		for(int i=0; i<_bonusCoinList.Count; i++)
		{
			// A bonus coin is collected when its row equals the hero index and its lane equals the
			// hero's lane; isGet prevents a second count. Bonus coins add to both the coin total
			// and the score.
			if(!_bonusCoinList[i].isGet && _bonusCoinList[i].posY == _heroIndex && _bonusCoinList[i].posX == _bonusInfo.heroPosX)
			{
				_bonusCoinList[i].isGet = true;
				int count = _bonusCoinList[i].count;

				if(count == 5)
				{
					_bonusCoinList[i].obj.GetComponent<CoinObjectManager>().playFastGetAnimation(true);
				}
				else
				{
					_bonusCoinList[i].obj.GetComponent<CoinObjectManager>().playFastGetAnimation(false);
				}

				GameData.getInstance().playData.coinCount += count;
				_scoreData.score += count;
				_scoreData.coinCount += count;
				_updateMainScore();
				_updateCoinCount();
			}
		}
	}

	//코인 획득
	private void _checkGetCoin(){
		for(int i=0; i<_coinList.Count; i++)
		{
			// Coins match by block index. Unlike bonus coins they add to the coin total but not to
			// the score.
			if(_coinList[i].index == _heroIndex)
			{
				int count = _coinList[i].count;

				if(count == 5)
				{
					_coinList[i].obj.GetComponent<CoinObjectManager>().playGetAnimation(true);
				}
				else
				{
					_coinList[i].obj.GetComponent<CoinObjectManager>().playGetAnimation(false);
				}

				GameData.getInstance().playData.coinCount += count;
				_scoreData.coinCount += count;
				_updateCoinCount();
			}
		}
	}

	//pvp ticket 획득
	private void _checkGetPvpTicket()
	{
		for(int i=0; i<_pvpTicketList.Count; i++)
		{
			if(_pvpTicketList[i].index == _heroIndex)
			{
				_pvpTicketList[i].obj.GetComponent<PvpTicketObjectManager>().playGetAnimation();
				GameData.getInstance().playData.pvpTicket ++;
			}
		}
	}

	//감염자 생성
	private bool _createTrainTail(GameObject blockObj, GameData.BLOCK_WAY blockWay)
	{
		// No tails during the interactive tutorial, nor when the bonus block counter equals
		// exactly 150.
		if(_isShowTutorial)
		{
			return false;
		}
		
		if(_createTail.nowCount >= _createTail.createCount && _bonusInfo.blockCount != 150)
		{
			GameObject zombie = GameObject.Instantiate(zombiePrefab);
			zombie.transform.parent = transform;
			zombie.transform.localScale = new Vector3(GameData.RATIO_X, GameData.RATIO_Y, 1);
			//계산
			if(_scoreData.score <= 300)
			{
				// Next tail gap: 20 to 39 blocks while the score is 300 or less, 50 to 99 after
				// that.
				_createTail.createCount = UnityEngine.Random.Range(20, 40);
			}
			else
			{
				_createTail.createCount = UnityEngine.Random.Range(50, 100);
			}

			zombie.transform.localPosition = blockObj.transform.localPosition;
			
			// Random type 1 to 3; the number is the tail's position among the tails in the list.
			int zombieType = UnityEngine.Random.Range(1, 4);
			int zombieNumber = _zombieList.Count + 1;

			zombie.GetComponent<ZombieManager>().initObject(GameData.getInstance().selectedTail, 
				zombieType, zombieNumber, _blockList.Count, _moveTime/4);
			//layer 지정
			zombie.GetComponent<tk2dSprite>().SortingOrder = _layerInfo.blockObject;
			//블록 객체를 넣어줌
			_zombieList.Add(new ZombieInfo(_blockList.Count, zombie));
			//stand by animation
			if(blockWay == GameData.BLOCK_WAY.UP)
			{
				zombie.GetComponent<ZombieManager>().playUpStandByAnimation();
			}
			else if(blockWay == GameData.BLOCK_WAY.LEFT)
			{
				zombie.GetComponent<ZombieManager>().playLeftStandByAnimation();
			}
			else if(blockWay == GameData.BLOCK_WAY.RIGHT)
			{
				zombie.GetComponent<ZombieManager>().playRightStandByAnimation();
			}

			_createTail.nowCount = 0;
			_layerInfo.blockObject--;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Bonus dust appears at the hero's lane on the current row.
	/// </summary>
	private void _createBonusTrainDust()
	{
		GameData.TrainInfo trainInfo = GameData.getInstance().trainInfoDic[GameData.getInstance().selectedTrain.ToString()];
		string trainDustFileName = "train_bonus_smoke";
		GameObject dust = _getTrainDust();
		GameObject target = _bonusBlockList[_heroIndex].objList[_bonusInfo.heroPosX];
		dust.transform.localPosition = target.transform.localPosition;
		dust.GetComponent<TrainDustManager>().playAnimation(trainDustFileName);
	}

	/// <summary>
	/// Reuses the first dust object whose TrainDustManager is not in use, or creates and keeps a
	/// new one; _getTrainEffect does the same for corner effects.
	/// </summary>
	private GameObject _getTrainDust()
	{
		for(int i=0; i<_trainDustList.Count; i++)	
		{
			if(!_trainDustList[i].GetComponent<TrainDustManager>().isUse)
			{
				return _trainDustList[i];
			}
		}

		GameObject trainDust = GameObject.Instantiate(trainDustPrefab);
		trainDust.transform.parent = transform;
		trainDust.transform.localScale = new Vector3(GameData.RATIO_X, GameData.RATIO_Y, 1);
		trainDust.GetComponent<tk2dSprite>().SortingOrder = 10;
		_trainDustList.Add(trainDust);
		return trainDust;
	}

	private GameObject _getTrainEffect()
	{
		for(int i=0; i<_trainEffectList.Count; i++)	
		{
			if(!_trainEffectList[i].GetComponent<TrainEffectManager>().isUse)
			{
				return _trainEffectList[i];
			}
		}

		GameObject trainEffect = GameObject.Instantiate(trainEffectPrefab);
		trainEffect.transform.parent = transform;
		trainEffect.transform.localScale = new Vector3(GameData.RATIO_X, GameData.RATIO_Y, 1);
		_trainEffectList.Add(trainEffect);
		return trainEffect;
	}

	//트레일 이펙트 애니메이션
	private void _createTrainDust(){
		GameData.TRAIN_ID trainID = _heroObj.GetComponent<HeroManager>().trainID;
		GameData.TrainInfo trainInfo = GameData.getInstance().trainInfoDic[trainID.ToString()];
		string trainDustFileName = "train_" + trainInfo.name + "_smoke";
		GameObject dust = _getTrainDust();
		// The dust sits one unit above the hero's block and uses the train's own smoke animation.
		dust.transform.localPosition = new Vector3(_blockList[_heroIndex].posX * GameData.BLOCK_WIDTH, _getBlockPositionY(_blockList[_heroIndex].posY) + 1f, 0f);
		dust.GetComponent<TrainDustManager>().playAnimation(trainDustFileName);
	}

	//트레일 이펙트 애니메이션
	private void _createTrainEffect(GameData.HERO_WAY way){
		GameData.TRAIN_ID trainID = _heroObj.GetComponent<HeroManager>().trainID;

		// Called after the step, so _heroIndex - 1 is the block where the turn was made; effects
		// appear only on corner blocks.
		GameData.CORNER_TYPE? cornerType = _blockList[_heroIndex-1].cornerType;

		if(cornerType != null)
		{
			GameObject trainEffect = _getTrainEffect();
			trainEffect.transform.localPosition = new Vector3(_blockList[_heroIndex-1].posX * GameData.BLOCK_WIDTH, 
				_getBlockPositionY(_blockList[_heroIndex-1].posY), 0f);
			trainEffect.GetComponent<TrainEffectManager>().initTrainEffect(cornerType.Value, trainID, 0.08f);
			trainEffect.GetComponent<TrainEffectManager>().playEffectAnimation();
		}
	}

	//기차 획득
	private bool _checkGetTrain(){
		// A tail on the hero's block plays its pick-up animation, and one on the block just left
		// joins the chain and raises both tail counters. Each stage is skipped once the matching
		// ZombieManager flag is set.
		bool isGet = false;
		
		for(int i=0; i<_zombieList.Count; i++)
		{
			if(!_zombieList[i].obj.GetComponent<ZombieManager>().isGetHide)
			{
				if(_zombieList[i].index == _heroIndex)
				{
					_zombieList[i].obj.GetComponent<ZombieManager>().playGetAnimation();
				}
			}
			
			if(!_zombieList[i].obj.GetComponent<ZombieManager>().isGetTail)
			{
				if(_zombieList[i].index == _heroIndex-1)
				{
					_heroObj.GetComponent<HeroManager>().playGetTailSound();
					_zombieList[i].obj.GetComponent<ZombieManager>().playGetEffectAnimation();
					//가져온 기차 개수 체크
					_scoreData.tailCount ++;
					_scoreData.nowTailCount ++;
					isGet = true;
				}
			}
		}

		//view에 보이는 꼬리 개수가 MAX_CREATE_TRAIL_TAIL보다 커지면 오브젝트 제거
		if(isGet)
		{
			// Trims the oldest tail once the list holds MAX_CREATE_TRAIL_TAIL, then re-sorts
			// attached tails from newest to oldest: the newest gets the TAIL layer and each older
			// one sorts one higher.
			if(_zombieList.Count >= MAX_CREATE_TRAIL_TAIL)
			{
				Destroy(_zombieList[0].obj);
				_zombieList.RemoveAt(0);
			}

			//뒤에서부터 레이어 정렬
			int sortingIndex = 0;
			for(int i = _zombieList.Count-1; i >= 0; i--)
			{
				if(_zombieList[i].obj.GetComponent<ZombieManager>().isGetTail)
				{
					_zombieList[i].obj.GetComponent<tk2dSprite>().SortingOrder = Convert.ToInt32(GameData.GAME_LAYER.TAIL) + sortingIndex;
					sortingIndex ++;
				}
			}
		}

		_updateTailCount();
		
		return false;
	}

	//같은 콤보 개수 체크, 현재 이동수가 2일때 획득한 콤보의 위치
	private int _getComboCount(){
		// Counts recorded turn gaps of at most two blocks.
		int count = 0;
		for(int i=0; i< _comboList.Count; i++){
			if(_comboList[i] <= 2){
				count ++;
			}
		}
		return count;
	}

	//보너스 모드에서의 좌우 이동
	private void _moveHeroBonusQuickly(GameData.HERO_WAY heroWay){
		// Lane changes are clamped to 0–2 and take effect at once on the current row, followed by
		// a coin check.
		if(heroWay == GameData.HERO_WAY.LEFT){
			if(_bonusInfo.heroPosX > 0){
				_bonusInfo.heroPosX --;
				_heroObj.transform.localPosition = _bonusBlockList[_heroIndex].objList[_bonusInfo.heroPosX].transform.localPosition + new Vector3(0, _characterPositionY, 0);
			}
		}
		else if(heroWay == GameData.HERO_WAY.RIGHT){
			if(_bonusInfo.heroPosX < 2){
				_bonusInfo.heroPosX ++;
				_heroObj.transform.localPosition = _bonusBlockList[_heroIndex].objList[_bonusInfo.heroPosX].transform.localPosition + new Vector3(0, _characterPositionY, 0);
			}
		}
		
		_checkGetCoinBonus();
	}

	//보너스모드에서 블록 이동
	private void _moveHeroBonus(){
		// Bonus step: the camera starts following at index 3, tiles scroll only until the bonus
		// finishes, and resetting _nowTime restarts the step timer.
		_heroIndex ++;
		_moveCount ++;

		if(!_isStartCamera && _heroIndex == 3){
			setGameCameraMove(true);
			_isStartCamera = true;
		}
		
		_checkGetCoinBonus();
		_createBonusTrainDust();
		_createRandomBlock();
		if(_isStartCamera && !_bonusInfo.isBonusFinish){
			_moveBgTile(GameData.getInstance().selectedMap, GameData.HERO_WAY.UP);
		}

		_heroObj.GetComponent<HeroManager>().moveHero(GameData.HERO_WAY.UP, false, false);
		_nowTime = 0;
	}

	public void playComboSound(GameData.COMBO_TYPE comboType) 
	{
		_playSound("sound_combo_" + comboType.ToString());
	}

	//콤보 체크
	private void _checkComboCount(){
		// Combo tiers by count: 6 or more INFINITE, 4 or 5 AMAZING, 2 or 3 NICE or WOW on a coin
		// flip; each tier adds to its own score counter. The list is cleared whatever the result.
		// Example: turns after gaps of 1, 2, 1 and 2 blocks count 4, so AMAZING.
		int count = _getComboCount();
		
		if(count >= 6){
			comboAnimation.transform.localPosition = new Vector3(0, 200, 0);
			comboAnimation.GetComponent<ComboEffectManager>().playAnimation(ComboEffectManager.COMBO_TYPE.INFINITE);
			playComboSound(GameData.COMBO_TYPE.infinite);
			_scoreData.infiniteCount ++;
		}else if(count >= 4){
			comboAnimation.transform.localPosition = new Vector3(0, 150, 0);
			comboAnimation.GetComponent<ComboEffectManager>().playAnimation(ComboEffectManager.COMBO_TYPE.AMAZING);
			playComboSound(GameData.COMBO_TYPE.amazing);
			_scoreData.amazingCount ++;
		}else if(count >= 2){
			if(UnityEngine.Random.Range(0, 2) == 1)
			{
				comboAnimation.transform.localPosition = new Vector3(-150, 100, 0);
				comboAnimation.GetComponent<ComboEffectManager>().playAnimation(ComboEffectManager.COMBO_TYPE.NICE);
				playComboSound(GameData.COMBO_TYPE.nice);
				_scoreData.niceCount ++;
			}
			else
			{
				comboAnimation.transform.localPosition = new Vector3(150, 100, 0);
				comboAnimation.GetComponent<ComboEffectManager>().playAnimation(ComboEffectManager.COMBO_TYPE.WOW);
				playComboSound(GameData.COMBO_TYPE.wow);
				_scoreData.wowCount ++;
			}
		}
		_comboList.Clear();
	}

	//게임 시작 표시
	private void _showGameStart(){
		// Shows the start graphic in the top UI when the interactive tutorial ends.
		GameObject obj = GameObject.Instantiate(gameStartPrefab);
		obj.transform.parent = gameTopUI.transform;
		obj.transform.localPosition = new Vector3(0, 120, 0);
		obj.transform.localScale = new Vector3(400, 400, 1);
		obj.GetComponent<tk2dSprite>().SortingOrder = 10;
		obj.GetComponent<DestroyObject>().playAnimation("start_game");
	}

	

	/// <summary>
	/// Returning true stops _moveHero before it advances. At stages 1, 3 and 5, when the hero's
	/// block is a corner, motion halts (isStartGame false), the slide prompt appears and the stage
	/// moves to its waiting value.
	/// </summary>
	private bool _checkIsShowTutorial()
	{
		if(_isShowTutorial)
		{
			//1 : 첫 슬라이드 : 상
			if(_tutorialSequence == 1)
			{
				//가장 빠르게 나오는 다음(캐릭터가 가는 곧, 변화되는 곳)이 제시된 조건에 부합해야됨
				GameData.CORNER_TYPE? cornerType = _blockList[_heroIndex].cornerType;
				if(cornerType != null)
				{
					GameData.getInstance().isStartGame = false;
					_showSlide(_blockList[_heroIndex].obj);
					_tutorialSequence = 2;
					return true;
				}
			}
			//2 : 상 > 좌
			if(_tutorialSequence == 3)
			{
				GameData.CORNER_TYPE? cornerType = _blockList[_heroIndex].cornerType;
				if(cornerType != null)
				{
					GameData.getInstance().isStartGame = false;
					_showSlide(_blockList[_heroIndex].obj);
					_tutorialSequence = 4;
					return true;
				}
			}
			//3 : 상 > 우
			if(_tutorialSequence == 5)
			{
				GameData.CORNER_TYPE? cornerType = _blockList[_heroIndex].cornerType;
				if(cornerType != null)
				{
					GameData.getInstance().isStartGame = false;
					_showSlide(_blockList[_heroIndex].obj);
					_tutorialSequence = 6;
					return true;
				}
			}
		}

		return false;
	}

	//turnEffect 조회
	private GameObject _getTurnPointObject(TurnPointManager.TURN_POINT_TYPE type, int blockIndex)
	{
		//ready라면 화면 블록 순서 재정렬
		if(type == TurnPointManager.TURN_POINT_TYPE.READY)
		{
			// READY binds a free effect to the upcoming corner block and gives it the next
			// block-object order; ON and HIT reuse the effect already bound to that block index.
			// Returns null when none matches.
			for(int i = 0; i < _turnPointEffectList.Count; i++)
			{
				if(!_turnPointEffectList[i].GetComponent<TurnPointManager>().isUse)
				{
					_turnPointEffectList[i].GetComponent<TurnPointManager>().blockIndex = blockIndex;
					_turnPointEffectList[i].transform.localPosition = _blockList[blockIndex].obj.transform.localPosition;
					_turnPointEffectList[i].GetComponent<tk2dSprite>().SortingOrder = _layerInfo.blockObject;
					_layerInfo.blockObject --;
					return _turnPointEffectList[i];
				}
			}
		}
		else//이미 오브젝트가 있는 상태라면 갱신만
		{
			for(int i = 0; i < _turnPointEffectList.Count; i++)
			{
				if(_turnPointEffectList[i].GetComponent<TurnPointManager>().blockIndex == blockIndex)
				{
					return _turnPointEffectList[i];
				}
			}
		}
	
		return null;
	}

	//다음, 현재, 도착 블록의 turn point 애니메이션
	private void _playTurnPointAnimation()
	{
		// Plays READY on the next block, ON on the current one and HIT on the one just passed,
		// each only if that block is a corner.
		int nextIndex = _heroIndex + 1;
		int nowIndex = _heroIndex;
		int hitIndex = _heroIndex - 1;

		//다음
		if(_blockList[nextIndex].cornerType != null){
			GameObject obj = _getTurnPointObject(TurnPointManager.TURN_POINT_TYPE.READY, nextIndex);
			obj.GetComponent<TurnPointManager>().playAnimation(TurnPointManager.TURN_POINT_TYPE.READY);
		}

		//현재
		if(_blockList[nowIndex].cornerType != null){
			GameObject obj = _getTurnPointObject(TurnPointManager.TURN_POINT_TYPE.ON, nowIndex);
			obj.GetComponent<TurnPointManager>().playAnimation(TurnPointManager.TURN_POINT_TYPE.ON);
		}

		//도착
		if(_blockList[hitIndex].cornerType != null){
			GameObject obj = _getTurnPointObject(TurnPointManager.TURN_POINT_TYPE.HIT, hitIndex);
			obj.GetComponent<TurnPointManager>().playAnimation(TurnPointManager.TURN_POINT_TYPE.HIT);
		}
	}

	//일반 모드로 전환시에 turn point 초기화
	private void _initTurnPointAnimation()
	{
		// Resets all three effects once, after the score passes 50; _isInitTurnAnimation keeps it
		// from repeating.
		for(int i = 0; i < _turnPointEffectList.Count; i++)
		{
			_turnPointEffectList[i].GetComponent<TurnPointManager>().completeHitAnimation();
		}

		_isInitTurnAnimation = true;
	}

	//일반 블록 이동
	private void _moveHero(bool isQuickly, bool isDash = false){
		// Core step, in order: tutorial gate, index and count advance, goal check, dash timeout,
		// combo check, speed and score, hero move, dust, tile scroll, direction check, pickups and
		// tails, then new track and score label.
		if(_checkIsShowTutorial())
		{
			return;
		}

		_heroIndex ++;
		_moveCount ++;

		// Goal handling applies to STAGE and REALTIME; a STAGE goal starts the clear animation and
		// stops the camera.
		if(GameData.getInstance().selectedMode == GameData.MODE_ID.STAGE || 
			GameData.getInstance().selectedMode == GameData.MODE_ID.REALTIME)
		{
			//stage clear	
			if(GameData.getInstance().selectedMode != GameData.MODE_ID.REALTIME)
			{
				if(!_isStageClear && _blockList[_heroIndex].isStageComplete)
				{
					_isStageClear = true;
					_scoreData.isStageClear = true;
					setGameCameraMove(false);
					stageResultAnimation.GetComponent<StageResultAnimationManager>().playClearAnimation();
				}
			}
			else
			{
				if(!_isStageClear && _blockList[_heroIndex].isStageComplete)
				{
					// Realtime goal. While the opponent's run is shown, the step is rolled back
					// and waits until their result arrives, and a clear plays the opponent's
					// clear. In the player's own run, reaching the goal records and sends the
					// player's clear.
					if(GPGSManager.getInstance().enemyInfo.isFirst)
					{
						//CONTINUE
						if(GPGSManager.getInstance().enemyInfo.isClear == null)
						{
							_heroIndex --;
							_moveCount --;
							return;
						}
						//player CLEAR!!
						else if(GPGSManager.getInstance().enemyInfo.isClear.Value)
						{
							_isStageClear = true;
							setGameCameraMove(false);
							stageResultAnimation.GetComponent<StageResultAnimationManager>().playClearAnimation();
							gameTopPvpPanel.GetComponent<PvpGameUIManager>().setEnemyResult(PvpGameUIManager.PVP_RESULT.CLEAR);
						}
					}
					else
					{
						GPGSManager.getInstance().playerInfo.isClear = true;
						_isStageClear = true;
						setGameCameraMove(false);
						AnalyticsManager.getInstance().sendGoogleAnalytics(
							AnalyticsManager.ANALYTICS_CATEGORY.pvp, 
							AnalyticsManager.ANALYTICS_ACTION.pvp_result, 
							AnalyticsManager.ANALYTICS_LABEL.pvp_clear);
						GPGSManager.getInstance().sendPlayGameResult(true);
						stageResultAnimation.GetComponent<StageResultAnimationManager>().playClearAnimation();
						gameTopPvpPanel.GetComponent<PvpGameUIManager>().setPlayerResult(PvpGameUIManager.PVP_RESULT.CLEAR);
					}
				}
			}
			
		}
		//9개까지는 대쉬 표시
		if(_heroIndex >= 10){
			// Dash options disappear once the hero reaches index 10.
			dashPanel.SetActive(false);
			//대쉬 버튼
			if(_dashInfo.isActiveButton)
			{
				dashButton.SetActive(false);
				_dashInfo.isActiveButton = false;
			}

			dashButtonLock.SetActive(false);
		}
		//회전하기 직전 블록을 체크 : 회전 블록
		if(_blockList[_heroIndex].cornerType != null)
		{
			//총 블록 시간 중 30%를 체크함으로서 입력범위를 넓혀 줌
			_moveTurnTime = _moveTime * 0.3f;
		}
		//콤보 체크
		if(_moveCount > 2)
		{
			// A gap of more than two blocks ends the current combo chain and scores it.
			_checkComboCount();
		}

		if(_isStartCamera)
		{
			if(GameData.getInstance().selectedMode == GameData.MODE_ID.NORMAL)
			{
				// Speed rises only in NORMAL mode.
				_upSpeed();
			}
			else if(GameData.getInstance().selectedMode == GameData.MODE_ID.REALTIME)
			{
				// An opponent drop deferred by runEnemyDropAction turns this step into a failing
				// one.
				if(GPGSManager.getInstance().enemyInfo.isDrop)
				{
					_heroWay = getDropWay();
					_playPvpFailedAnimation();
					GPGSManager.getInstance().enemyInfo.isDrop = false;
				}
			}

			// Each step adds one point, and the combiner's block level rises at scores 100, 300
			// and 700.
			_scoreData.score ++;

			//블록 레벨 체크
			if(_scoreData.score == 100)
			{
				CombineBlockManager.getInstance().setPossibleBlockList(GameData.BLOCK_LEVEL.LEVEL2);
			}
			else if(_scoreData.score == 300)
			{
				CombineBlockManager.getInstance().setPossibleBlockList(GameData.BLOCK_LEVEL.LEVEL3);
			}
			else if(_scoreData.score == 700)
			{
				CombineBlockManager.getInstance().setPossibleBlockList(GameData.BLOCK_LEVEL.LEVEL4);
			}

		}
		else//카메라 이동 안할 때 체크(시작 위치, 생성 위치)
		{
			//역 블록이 5번째가 됐을때(역이 가운데), 시작 위치에서 카메라 이동이 없음
			if(!_isStartCamera && _heroIndex == 5)
			{
				// The camera starts at index 5; this first scoring step also starts the station
				// animation.
				setGameCameraMove(true);
				stationPanel.GetComponent<StationManager>().startStationAnimation();
				_scoreData.score ++;
				_isStartCamera = true;
			}
		}

		//플레이어 캐릭터 이동
		_heroObj.GetComponent<HeroManager>().moveHero(_heroWay, isQuickly, isDash);
		
		// Grid position after moveHero, used by the trap test in compareWay.
		int heroPosX = _heroObj.GetComponent<HeroManager>().heroPosX;
		int heroPosY = _heroObj.GetComponent<HeroManager>().heroPosY;

		//트레일 애니메이션
		_createTrainDust();

		// Tiles scroll in the direction moved, except after a stage clear.
		if(_isStartCamera && !_isStageClear)
		{
			_moveBgTile(GameData.getInstance().selectedMap, _heroWay);
		}

		//현재 플레이어 블록과 드레그 비교
		/* 현재 이동 방향에 의해 구멍 체크
			블럭 방향(우, 좌, 상)
			클릭 방향(우, 좌, 상)
		*/
		if(!compareWay(_blockWayList[_heroIndex], _heroWay, heroPosX, heroPosY))
		{
			// compareWay fails when the direction into the new block differs from the hero's, or
			// when the hero already stands on a trap approach; the drop direction mirrors the
			// hero's.
			if(_heroWay == GameData.HERO_WAY.LEFT)
			{
				_dropWay = DROP_WAY.LEFT;
			}
			else if(_heroWay == GameData.HERO_WAY.RIGHT)
			{
				_dropWay = DROP_WAY.RIGHT;
			}
			else
			{
				_dropWay = DROP_WAY.UP;
			}
			_runDropAction();
			//점수가 1회전 할때마다 증가하므로 다시 복구시킴
			_heroIndex --;
			// Rolls back the index and the point of the failed step.
			_scoreData.score --;
		}
		else
		{
			//처음 튜토리얼에 대한 화살표 애니메이션
			if(!_dashInfo.isOn && GameData.getInstance().selectedMode == GameData.MODE_ID.NORMAL)
			{
				// Turn-point hints run only in NORMAL mode without dash, and only up to a score of
				// 50.
				if(_scoreData.score <= 50)
				{
					_playTurnPointAnimation();
				}
				else if(!_isInitTurnAnimation)
				{
					_initTurnPointAnimation();
				}
			}

			bool isGetTrain = false;
			// Pickups are skipped while the hero stands on a trap approach.
			if(!_trapInfo.isOn)
			{
				isGetTrain = _checkGetTrain();
				_checkGetCoin();
				_checkGetPvpTicket();
			}

			//기차가 떨어지지 않을 때만 꼬리 움직이기
			if(!isGetTrain)
			{
				_moveZombies();	
			}
		}

		// Resetting _nowTime makes Update measure the next interval from this step.
		_nowTime = 0;
		//랜덤 블록 생성
		_createRandomBlock();

		//update level
		_updateMainScore();
	}

	//zombie move
	private void _moveZombies(){
		//zombie move
		int aheadIndex = _heroIndex;
		//heroIndex에 따른 zombie move
		for(int i = _zombieList.Count-1; i >= 0; i--)
		{
			// Walks tails from newest to oldest; each attached tail steps forward only if more
			// than one block separates it from what is ahead, keeping one-block spacing. Example:
			// hero at 10 and a tail at 8, so the tail moves to 9; the next tail at 7 compares to 9
			// and moves to 8. The delay grows with list position.
			if(_zombieList[i].obj.GetComponent<ZombieManager>().isGetTail)
			{
				if(aheadIndex > _zombieList[i].index+1){
					GameData.BLOCK_WAY nextBlockWay = _blockWayList[_zombieList[i].index+1];
					_zombieList[i].obj.GetComponent<ZombieManager>().moveZombie(nextBlockWay, 0.05f * (i+1));
					_zombieList[i].index ++;
				}
				
				aheadIndex--;
			}
		}
	}

	//drop action
	private void _runDropAction(){
		// In bonus mode motion stops at once.
		if(_bonusInfo.isActive)
		{
			GameData.getInstance().isStartGame = false;
		}
		_isRunDropAction = true; 
		//기차가 떨어졌을 때
		if(GameData.getInstance().selectedMode == GameData.MODE_ID.REALTIME)
		{
			// In the player's own realtime run, the failure is recorded, sent to the opponent and
			// logged to analytics.
			if(GPGSManager.getInstance().playerInfo.isFirst)
			{
				GPGSManager.getInstance().playerInfo.isClear = false;
				GPGSManager.getInstance().playerInfo.isConclusionResult = true;
				GPGSManager.getInstance().sendPlayGameResult(false);
				AnalyticsManager.getInstance().sendGoogleAnalytics(
					AnalyticsManager.ANALYTICS_CATEGORY.pvp, 
					AnalyticsManager.ANALYTICS_ACTION.pvp_result, 
					AnalyticsManager.ANALYTICS_LABEL.pvp_failed);
				
				stageResultAnimation.GetComponent<StageResultAnimationManager>().playFailedAnimation();
				gameTopPvpPanel.GetComponent<PvpGameUIManager>().setPlayerResult(PvpGameUIManager.PVP_RESULT.FAILED);
			}
		}
		//컨뉴가 가능할 경우에는 이어달리기 팝업에서 처리한다.
		_comboList.Clear();
		// The combo chain, dash UI and camera follow end; the drop animation then calls
		// _completeDropAction.
		dashPanel.SetActive(false);
		dashButton.SetActive(false);
		setGameCameraMove(false);
		//기차 떨어지는 애니메이션
		_heroObj.GetComponent<HeroManager>().playDropAnimation(_heroWay, _completeDropAction);
	}

	//결과 보여줄 때(이어달리기 or 결과 메달창)
	//이어달리기 사용 조건, 결과창 or 튜토리얼 먼저?, 이어가기 팝업 보여주기, 공유 팝업 보여주기
	private bool _isShowContinuePopup()
	{
		//이미 이전에 이어달기를 사용한 횟수가 1이상일 경우
		if(_scoreData.score < 100 || _isUseContinue || _bonusInfo.isActive 
			|| GameData.getInstance().selectedMode == GameData.MODE_ID.STAGE)
		{
			return false;
		}
		//비디오가 없으면서 코인도 없을 경우
		if(!GameData.getInstance().getIsReadyVideo() 
			&& GameData.getInstance().playData.coinCount < GameData.getInstance().CONTINUE_PRICE)
		{
			return false;
		}

		// Reached only outside bonus and STAGE, with a score of at least 100 and no continue used
		// yet, when a rewarded video is ready or the coins cover CONTINUE_PRICE.
		return true;
	}

	//공유 보여줘야 하는 지 체크
	private bool _isShowSharePopup()
	{
		//최소 200블락 이상이여야만 함
		if(_scoreData.score <= 200 || GameData.getInstance().selectedMode == GameData.MODE_ID.STAGE)
		{
			return false;
		}

		// Needs a score above 200 outside STAGE. A new player best wins first; otherwise a new
		// best for the selected train is saved here as a side effect and flags the character-best
		// share.
		_isCharacterBest = false;

		//첫 번째는 Player의 베스트
		if(_scoreData.score > GameData.getInstance().playData.bestScore)
		{
			return true;
		}

		//두번째는 캐릭터의 베스트
		GameData.TRAIN_ID trainID = GameData.getInstance().selectedTrain;

		if(_scoreData.score > GameData.getInstance().getTrainData(trainID).bestScore)
		{
			GameData.getInstance().updateTrainData
				(trainID, null, null, null, null, _scoreData.score);
			_isCharacterBest = true;
			return true;
		}

		return false;
	}

	private bool _isShowReviewPopup()
	{
		// STAGE: after clearing with bestStage at 8 or 19, which _initGame shows as stages 9 and
		// 20. Otherwise each of the first three reviews has a play-count and score threshold: 15
		// plays and 300, 50 and 300, 100 and 500.
		if(GameData.getInstance().selectedMode == GameData.MODE_ID.STAGE)
		{
			//stage 9 clear
			if(_isStageClear && GameData.getInstance().playData.bestStage == 8)
			{
				return true;
			}

			//stage 20 clear
			if(_isStageClear && GameData.getInstance().playData.bestStage == 19)
			{
				return true;
			}
		}
		else
		{
			//리뷰팝업 횟수, 플레이 횟수, 점수
			if(GameData.getInstance().playData.reviewPopupCount == 0)
			{
				if(GameData.getInstance().playData.playCount >= 15 
					&& _scoreData.score >= 300)
				{
					return true;
				}
			}
			else if(GameData.getInstance().playData.reviewPopupCount == 1)
			{
				if(GameData.getInstance().playData.playCount >= 50
					&& _scoreData.score >= 300)
				{
					return true;
				}
			}
			else if(GameData.getInstance().playData.reviewPopupCount == 2)
			{
				if(GameData.getInstance().playData.playCount >= 100
					&& _scoreData.score >= 500)
				{
					return true;
				}
			}	
		}

		return false;
	}

	/// <summary>
	/// The review popup continues to the result menu through _showResult.
	/// </summary>
	private void _showReviewPopup()
	{
		reviewPanel.SetActive(true);
		reviewPanel.GetComponent<ReviewPopupManager>().showReviewPopup(_showResult);
	}

	//drop action complete
	private void _completeDropAction(){
		// Realtime: decides whether the match is settled. It is settled when both results exist
		// for the player who went first and exactly one side cleared; otherwise the roles swap and
		// the next round is readied.
		GameData.getInstance().isStartGame = false;
		if(GameData.getInstance().selectedMode == GameData.MODE_ID.REALTIME)
		{
			bool isCompleteAction = false;
			GPGSManager.PlayerInfo playerInfo = GPGSManager.getInstance().playerInfo;
			GPGSManager.PlayerInfo enemyInfo = GPGSManager.getInstance().enemyInfo;
			int stageLevel = GPGSManager.getInstance().pvpData.stageLevel;
			bool isWin = false;
			//player가 first일 때에만 체크
			if(playerInfo.isFirst)
			{ 
				//둘다 결과 데이터 까지 들어온 경우
				if(enemyInfo.isClear != null)
				{
					if(playerInfo.isClear.Value && !enemyInfo.isClear.Value)
					{
						isWin = true;
						isCompleteAction = true;
						Debug.Log("GPGS RESULT PLAYER WIN");
					}
					if(!playerInfo.isClear.Value && enemyInfo.isClear.Value)
					{
						isWin = false;
						isCompleteAction = true;	
						Debug.Log("GPGS RESULT PLAYER LOSE");
					}
				}
			}
			//enemy가 first일 때에만 체크
			if(enemyInfo.isFirst)
			{
				if(playerInfo.isClear != null){
					if(!playerInfo.isClear.Value && enemyInfo.isClear.Value)
					{
						isWin = false;
						isCompleteAction = true;
						Debug.Log("GPGS RESULT PLAYER LOSE");
					}
					if(playerInfo.isClear.Value && !enemyInfo.isClear.Value)
					{
						isWin = true;
						isCompleteAction = true;
						Debug.Log("GPGS RESULT PLAYER WIN");
					}
				}
			}

			// The outcome is stored whether or not the match is settled.
			GPGSManager.getInstance().pvpData.isWin = isWin;
			Debug.Log("GPGS COMPLETE DROP ACTION IS WIN = " + isWin);
			//둘다 -1로 설정 - 후에 설정
			GPGSManager.getInstance().playerInfo.stageLevel = -1;
			GPGSManager.getInstance().enemyInfo.stageLevel = -1;
			if(isCompleteAction)
			{
				//end to result
				GPGSManager.getInstance().setPvpState(GPGSManager.PVP_STATE.RESULT_POPUP);
			}
			else
			{
				//roll
				bool isFirst = GPGSManager.getInstance().playerInfo.isFirst;
				// No winner: the first-player role swaps and the conclusion flags reset. If both
				// results exist, a double clear counts a play and raises speedLevel, a double fail
				// lowers it but not below 0, and both results are cleared.
				GPGSManager.getInstance().playerInfo.isFirst = !isFirst;
				GPGSManager.getInstance().enemyInfo.isFirst = isFirst;
				GPGSManager.getInstance().playerInfo.isConclusionResult = false;
				GPGSManager.getInstance().enemyInfo.isConclusionResult = false;
				//둘다 결과가 있을 경우에만 DRAW 처리
				if(playerInfo.isClear != null){
					if(enemyInfo.isClear != null)
					{
						if(playerInfo.isClear.Value && 
							enemyInfo.isClear.Value)
						{
							GPGSManager.getInstance().pvpData.playCount ++;
							GPGSManager.getInstance().pvpData.speedLevel ++;
						}

						if(!playerInfo.isClear.Value &&
							!enemyInfo.isClear.Value)
						{
							if(GPGSManager.getInstance().pvpData.speedLevel > 0)
							{
								GPGSManager.getInstance().pvpData.speedLevel --;
							}
						}

						//isFirst 설정 후 isClear 초기화
						GPGSManager.getInstance().playerInfo.isClear = null;
						GPGSManager.getInstance().enemyInfo.isClear = null;
						Debug.Log("GPGS RESULT DRAW");
					}
				}

				GPGSManager.getInstance().setPvpState(GPGSManager.PVP_STATE.READY_GAME);
			}
		}
		else
		{
			//보너스 일때는 바로 결과창을 보여주기만 한다(보너스 결과창)
			if(_bonusInfo.isActive)
			{
				// Bonus runs skip continue and review and go straight to the result menu.
				_showResult();
			}
			else
			{
				//이어달리기 사용 체크
				if(_isShowContinuePopup()){
					//이어달리기 팝업 오픈
					continuePopupUI.SetActive(true);
					// The continue popup receives the revive and result callbacks, one of which
					// resumes the flow.
					continuePopupUI.GetComponent<ContinueManager>().initContinuePopup(_scoreData.score, _reviveTrain, _checkResult);
				}else{
					//결과 체크
					_checkResult();
				}
			}
		}
	}

	//show result
	private void _checkResult()
	{
		// Priority after a run: review popup, then share popup, then the result menu.
		if(_isShowReviewPopup())
		{
			_showReviewPopup();	
		}
		else
		{
			//공유 보여줘야하는 지 체크
			if(_isShowSharePopup()){
				_showSharePopup();
			}
			else
			{
				_showResult();
			}
		}
	}

	/// <summary>
	/// Hides the top UI and shows the share layout before the coroutine takes the screenshot.
	/// </summary>
	private void _showSharePopup()
	{
		gameTopUI.SetActive(false);
		gameShareUI.SetActive(true);
		gameShareUI.GetComponent<ShareUIManager>().initShareUI(_isCharacterBest, _scoreData.score);
		StartCoroutine(_sharePicture());
	}

	/// <summary>
	/// Waits at least 0.1 seconds of frame time so the share layout is drawn, then captures it.
	/// </summary>
	private IEnumerator _sharePicture()
	{
		float nowTime = 0f;
		while(true)
		{
			if(nowTime >= 0.1f)
			{
				shareImage();
				break;
			}

			nowTime += Time.deltaTime;
			yield return new WaitForFixedUpdate();
		}
	}

	//reviveTrain
	private void _reviveTrain(){
		//이어달기 체크
		_isUseContinue = true;
		//이어달리기 여부
		_isReviveTrain = true;
		// Marks the continue as used, so _isShowContinuePopup refuses a second one.
		_isRunDropAction = false;
		_updateCoinCount();

		if(_reviveEffect == null)
		{
			GameObject reviveEffect = GameObject.Instantiate(reviveEffectPrefab);
			reviveEffect.transform.parent = transform;
			reviveEffect.transform.localScale = new Vector3(GameData.RATIO_X, GameData.RATIO_Y, 1);
			_reviveEffect = reviveEffect;
		}

		// After a trap drop the hero steps back one more block, and attached tails shift back one
		// index too.
		bool hasTrapRevive = false;
		//이전 함정에 의해 되돌아 가는 경우
		if(_trapInfo.isOn)
		{
			_heroIndex --;
			hasTrapRevive = true;
			_trapInfo.isOn = false;
		}

		// HeroManager is given row posY - 1, while the sprite sits on the block itself.
		BlockInfo blockInfo = _blockList[_heroIndex];
		//되돌아갈 위치로 캐릭터 이동, 파일 이름 변경
		_heroObj.GetComponent<HeroManager>().setHeroPosition(blockInfo.posX, blockInfo.posY-1);
		_heroObj.transform.localPosition = blockInfo.obj.transform.localPosition;
		_reviveEffect.transform.localPosition = blockInfo.obj.transform.localPosition;

		// Attached tails are laid one per block behind the hero, newest closest.
		int zombiesPosIndex = _heroIndex-1;
		//되돌아 가는 트레일 기차 이동
		for(int i=_zombieList.Count-1; i >= 0; i--)
		{
			if(_zombieList[i].obj.GetComponent<ZombieManager>().isGetTail)
			{
				if(hasTrapRevive)
				{
					_zombieList[i].index --;
				}

				BlockInfo zombieBlockInfo = _blockList[zombiesPosIndex];
				_zombieList[i].obj.transform.localPosition = new Vector3(zombieBlockInfo.posX * GameData.BLOCK_WIDTH, _getBlockPositionY(zombieBlockInfo.posY), 0);
				zombiesPosIndex -= 1;
			}
		}

		_reviveEffect.GetComponent<ReviveEffectManager>().playAnimation();

		//up_start로 복귀
		if(blockInfo.blockWay == GameData.BLOCK_WAY.UP)
		{
			//draw up
			_heroObj.GetComponent<HeroManager>().playUpAnimation();
		}
		else if(blockInfo.blockWay == GameData.BLOCK_WAY.LEFT){
			//draw left
			_heroObj.GetComponent<HeroManager>().playLeftAnimation();
		}
		else{
			//draw right
			_heroObj.GetComponent<HeroManager>().playRightAnimation();
		}

		// The train then waits at the slide prompt, since isStartGame is still false after the
		// drop.
		_heroObj.GetComponent<HeroManager>().playTrainHornSound();
		//slide UI
		_showSlide(blockInfo.obj);
	}

	/// <summary>
	/// The slide prompt is created once and sends its animation events to AniEventTrigger. It sits
	/// 2.5 units below the given block and shows the direction into the block after the hero,
	/// storing it in _reviveBlockWay.
	/// </summary>
	private void _showSlide(GameObject block)
	{
		if(_reviveSlide == null)
		{
			GameObject reviveSlide = GameObject.Instantiate(reviveSlidePrefab);
			reviveSlide.transform.parent = transform;
			reviveSlide.transform.localScale = new Vector3(GameData.RATIO_X, GameData.RATIO_Y, 1);
			reviveSlide.transform.localPosition = new Vector3(0, 0, 0);
			reviveSlide.GetComponent<tk2dSprite>().SortingOrder = Convert.ToInt32(GameData.GAME_LAYER.MAIN_UI);
			reviveSlide.GetComponent<tk2dSpriteAnimator>().AnimationEventTriggered = AniEventTrigger;
			_reviveSlide = reviveSlide;
		}
		
		_reviveSlide.SetActive(true);
		//slide move y range -> right, up (-2.5f)
		_reviveSlide.transform.localPosition = block.transform.localPosition + new Vector3(0, -2.5f, 0);
		// Reads _heroIndex + 1, so a block must already exist beyond the hero.
		BlockInfo blockInfo = _blockList[_heroIndex + 1];
		//up_start로 복귀
		if(blockInfo.blockWay == GameData.BLOCK_WAY.UP)
		{
			_reviveSlide.GetComponent<tk2dSpriteAnimator>().Play("slide_up");
			_reviveBlockWay = GameData.BLOCK_WAY.UP;
		}
		else if(blockInfo.blockWay == GameData.BLOCK_WAY.LEFT){
			_reviveSlide.GetComponent<tk2dSpriteAnimator>().Play("slide_left");
			_reviveBlockWay = GameData.BLOCK_WAY.LEFT;
		}
		else{
			_reviveSlide.GetComponent<tk2dSpriteAnimator>().Play("slide_right");
			_reviveBlockWay = GameData.BLOCK_WAY.RIGHT;
		}
	}

	/// <summary>
	/// Obeys the sound switch: a non-empty name is looked up through GameData, and an empty name
	/// plays the given clip.
	/// </summary>
	private void _playSound(string soundFileName, AudioClip audioClip = null)
	{
		if(GameData.getInstance().configInfo.isOnSound)
		{
			if(soundFileName != string.Empty)
			{
				_audio.PlayOneShot(GameData.getInstance().getAudioClip(soundFileName));
			}
			else
			{
				_audio.PlayOneShot(audioClip);
			}
		}
	}

	//animation event callback receiver
	private void AniEventTrigger(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip, int index)
	{
		if(GameData.getInstance().isPause)
		{
			return;
		}

		// Frames tagged with eventInt 1 play the slide sound, unless the game is paused.
		if(clip.frames[index].eventInt == 1)
		{
			playSlideSound();
		}
	}

	//결과 창 보여주기
	private void _showResult(){
		getMainUI(GameData.MAIN_UI.MAIN).GetComponent<MainUIManager>().activeMenu(GameData.MENU_TYPE.RESULT);
	}

	//카메라 초기화
	private IEnumerator initCamera(float time){
		// Delays initGameCamera by at least time seconds of frame time.
		float nowTime = 0f;

		while(true)	{
			if(nowTime >= time)
			{
				initGameCamera();
				break;
			}
			
			nowTime += Time.deltaTime;
			yield return new WaitForFixedUpdate();
		}
	}

	//블록의 방향으로 기차의 방향을 얻어낸다
	private GameData.HERO_WAY _getHeroWay(GameData.BLOCK_WAY blockWay)
	{
		// CENTER falls through to UP, like the final fallback.
		if(blockWay == GameData.BLOCK_WAY.LEFT)
		{
			return GameData.HERO_WAY.LEFT;
		}
		else if(blockWay == GameData.BLOCK_WAY.RIGHT){
			return GameData.HERO_WAY.RIGHT;
		}
		else if(blockWay == GameData.BLOCK_WAY.UP)
		{
			return GameData.HERO_WAY.UP;
		}

		return GameData.HERO_WAY.UP;
	}

	//블록 정보와 드레그 방향을 체크
	private bool compareWay(GameData.BLOCK_WAY blockWay, GameData.HERO_WAY heroWay, int heroPosX, int heroPosY)
	{
		//함정에 빠져있을때
		if(_trapInfo.isOn)
		{
			return false;
		}

		// A match between the block's entry direction and the hero's direction passes.
		if(blockWay == GameData.BLOCK_WAY.LEFT && heroWay == GameData.HERO_WAY.LEFT){
			return true;
		}else if(blockWay == GameData.BLOCK_WAY.RIGHT && heroWay == GameData.HERO_WAY.RIGHT){
			return true;
		}else if(blockWay == GameData.BLOCK_WAY.UP && heroWay == GameData.HERO_WAY.UP){
			return true;
		}
		else
		{
			// On a mismatch, a trap rail one row above the hero's cell lets this step pass once
			// but arms isOn, so the next check fails and the train drops.
			for(int i=0; i<_trapBlockList.Count; i++)
			{
				//함정에 빠치게 되면 준비 단계로 사용하고 다음 블록을 체크했을 때 함정이 있으면 false를 return
				if(_trapBlockList[i].posX == heroPosX && _trapBlockList[i].posY-1 == heroPosY)
				{
					_trapInfo.isOn = true;
					return true;
				}
			}
		}

		return false;
	}

	//계산
	private void _upSpeed(){
		//블록 수치에 의한 스피드 조절
		for(int i=0; i<GameData.getInstance().speedInfoList.Count; i++)
		{
			// Entries whose startblock equals the score at call time replace the decrement and the
			// spacing.
			GameData.SpeedInfo speedInfo = GameData.getInstance().speedInfoList[i];

			if(speedInfo.startBlock == _scoreData.score)
			{
				DECREASE_SPEED = speedInfo.decreaseSpeed;
				DECREASE_BLOCK_COUNT = speedInfo.decreaseBlock;
			}
		}

		// Every DECREASE_BLOCK_COUNT points the interval drops by DECREASE_SPEED. With the
		// built-in table the spacing from score 1 is 10 at 0.006, so at 10 the interval goes from
		// 0.35 to 0.344; from 1700 the decrement is 0 and speed stops rising. Hero, turn point and
		// tail animations follow.
		if(_scoreData.score != 0){
			if(_scoreData.score % DECREASE_BLOCK_COUNT  == 0){
				_moveTime -= DECREASE_SPEED;
				_updateTrainAnimationSpeed();
				speedLabel.text = _moveTime.ToString();

				for(int i = 0; i < _zombieList.Count; i++)
				{
					_zombieList[i].obj.GetComponent<ZombieManager>().updateAnimationSpeed(_moveTime/4);
				}
			}
		}
	}

	/// <summary>
	/// Hero and turn-point animations follow _moveTime.
	/// </summary>
	private void _updateTrainAnimationSpeed()
	{
		_heroObj.GetComponent<HeroManager>().updateAnimationSpeed(_moveTime);
		for(int i = 0; i < _turnPointEffectList.Count; i++)
		{
			_turnPointEffectList[i].GetComponent<TurnPointManager>().updateAnimationSpeed(_moveTime);
		}
	}

	/// <summary>
	/// No pause before motion starts, during a drop, dash or stage clear, or in realtime matches.
	/// </summary>
	public void onPauseButton(){
		if(!GameData.getInstance().isStartGame 
			|| !_isStartCamera 
			|| _isRunDropAction
			|| _dashInfo.isOn 
			|| _isStageClear
			|| GameData.getInstance().selectedMode == GameData.MODE_ID.REALTIME)
		{
			return;
		}

		pausePopup.SetActive(true);
		pausePopup.GetComponent<PausePopupManager>().initPausePopup();
	}

	/// <summary>
	/// The countdown flag blocks the back key until the completion callback unpauses.
	/// </summary>
	public void playCountAnimation()
	{
		_isPlayCountAnimation = true;
		countPanel.GetComponent<CountManager>().playCountAnimation(_completePlayCountAnimation);
	}

	private void _completePlayCountAnimation()
	{
		GameData.getInstance().isPause = false;
		_isPlayCountAnimation = false;
	}

	//update dash ticket
	private void _updateDashTicketLabel()
	{
		dashTicketLabel.text = GameData.getInstance().playData.dashTicket.ToString();
	}

	/// <summary>
	/// Spends tickets and saves at once, hides the dash UI and starts the dash: one ticket gives
	/// NORMAL until score DASH_MAX_COUNT, two give POWER until POWER_DASH_MAX_COUNT.
	/// </summary>
	private void _useDashTicket(int count)
	{
		//dash
		GameData.getInstance().playData.dashTicket -= count;
		_updateDashTicketLabel();
		SaveData.getInstance().setData(SaveData.SAVE_DATA.DASH_TICKET, GameData.getInstance().playData.dashTicket.ToString());
		SaveData.getInstance().updateSaveData();
		_updateCoinCount();

		dashPanel.SetActive(false);
		powerDashButton.SetActive(false);
		dashButton.SetActive(false);
		_dashInfo.isActiveButton = false;

		if(count == 1)
		{
			_dashInfo.maxCount = DASH_MAX_COUNT;
			_dashInfo.dashType = GameData.DASH_TYPE.NORMAL;
		}
		else
		{
			_dashInfo.maxCount = POWER_DASH_MAX_COUNT;
			_dashInfo.dashType = GameData.DASH_TYPE.POWER;
		}
		
		_dashInfo.isOn = true;
		_heroObj.GetComponent<HeroManager>().setDashEffect(true, _dashInfo.dashType);
	}

	/// <summary>
	/// Without a ticket the game pauses and the shop opens; its close callback spends a ticket if
	/// one was bought and unpauses either way.
	/// </summary>
	public void onDashButton()
	{
		if(GameData.getInstance().playData.dashTicket > 0)
		{
			_useDashTicket(1);
		}
		else
		{
			GameData.getInstance().isPause = true;
			showShop(_completeCloseShop);
		}
	}

	/// <summary>
	/// A power dash needs two tickets; otherwise it takes the same shop path.
	/// </summary>
	public void onPowerDashButton()
	{
		if(GameData.getInstance().playData.dashTicket > 1)
		{
			_useDashTicket(2);
		}
		else
		{
			GameData.getInstance().isPause = true;
			showShop(_completePowerDashCloseShop);
		}
	}


	public void onDashButtonLock()
	{
	}

	private void _completePowerDashCloseShop()
	{
		if(GameData.getInstance().playData.dashTicket > 1)
		{
			_useDashTicket(2);
		}

		GameData.getInstance().isPause = false;
	}

	private void _completeCloseShop()
	{
		if(GameData.getInstance().playData.dashTicket > 0)
		{
			_useDashTicket(1);
		}
		GameData.getInstance().isPause = false;
	}

	/// <summary>
	/// Ignored while the connect panel or countdown shows. Popups are checked from the most recent:
	/// the first handled one closes and ends the search, attendance popups are skipped, and a PVP
	/// tier entry without its popup falls through to older ones. With no popup the menu decides:
	/// main shows the promotion popup, game pauses, result returns to main.
	/// </summary>
	private void _pressBackKey()
	{
		Debug.Log("PRESS BACK KEY");

		if(_isShowConnectPanel || _isPlayCountAnimation)
		{
			return;
		}
		
		bool isBack = false;

		for(int i = GameData.getInstance().popupTypeList.Count - 1; i >= 0; i--)
		{
			GameData.POPUP_TYPE popupType = GameData.getInstance().popupTypeList[i];

			//attend popup은 무시
			if(popupType == GameData.POPUP_TYPE.ATTEND_POPUP)
			{
				continue;
			}
			//collection
			else if(popupType == GameData.POPUP_TYPE.COLLECTION)
			{
				getMainUI(GameData.MAIN_UI.MAIN).GetComponent<MainUIManager>().collectionUI.GetComponent<CollectionManager>().onClose();
				isBack = true;
				break;
			}
			else if(popupType == GameData.POPUP_TYPE.UNLOCK_POPUP)
			{
				if(unlockPanel.GetComponent<UnlockPopupManager>().isCompleteOpen)
				{
					unlockPanel.GetComponent<UnlockPopupManager>().onSelectClose();
				}

				isBack = true;
				break;
			}
			else if(popupType == GameData.POPUP_TYPE.REWARD_POPUP)
			{
				if(rewardPanel.GetComponent<RewardPopupManager>().isCompleteOpen)
				{
					rewardPanel.GetComponent<RewardPopupManager>().onSelectClose();
				}

				isBack = true;
				break;
			}
			else if(popupType == GameData.POPUP_TYPE.PVP_TIER)
			{
				if(mainPanel.GetComponent<MainUIManager>().pvpUI.GetComponent<PvpPopupManager>().pvpTierPopup != null)
				{
					mainPanel.GetComponent<MainUIManager>().pvpUI.GetComponent<PvpPopupManager>().pvpTierPopup.GetComponent<PvpTierPopupManager>().onClose();
					isBack = true;
					break;
				}

			}
			else if(popupType == GameData.POPUP_TYPE.PVP_POPUP)
			{
				if(!mainPanel.GetComponent<MainUIManager>().pvpUI.GetComponent<PvpPopupManager>().isActiveMatching)
				{
					mainPanel.GetComponent<MainUIManager>().pvpUI.GetComponent<PvpPopupManager>().onSelectCloseButton();	
				}

				isBack = true;
				break;
			}
			//continue
			else if(popupType == GameData.POPUP_TYPE.CONTINUE)
			{
				continuePopupUI.GetComponent<ContinueManager>().onSelectClose();
				isBack = true;
				break;
			}
			//yes no
			else if(popupType == GameData.POPUP_TYPE.POPUP)
			{
				popupPanel.GetComponent<PopupManager>().onSelectNoButton();
				isBack = true;
				break;
			}
			//promotion
			else if(popupType == GameData.POPUP_TYPE.PROMOTION_POPUP)
			{
				promotionPopupPanel.GetComponent<PromotionPopupManager>().onSelectNoButton();
				isBack = true;
				break;
			}
			//share
			else if(popupType == GameData.POPUP_TYPE.SHARE)
			{
				sharePopupUI.GetComponent<SharePopupManager>().onClose();
				isBack = true;
				break;
			}
			//pause
			else if(popupType == GameData.POPUP_TYPE.PAUSE)
			{
				pausePopup.GetComponent<PausePopupManager>().onSelectContinue();
				isBack = true;
				break;
			}
			//tutorial
			else if(popupType == GameData.POPUP_TYPE.TUTORIAL)
			{
				tutorialUI.GetComponent<TutorialPopupManager>().onClose();
				isBack = true;
				break;
			}
			else if(popupType == GameData.POPUP_TYPE.SHOP)
			{
				shopPopupUI.GetComponent<ShopManager>().onSelectClose();
				isBack = true;
				break;
			}
			else if(popupType == GameData.POPUP_TYPE.COIN_SHOP)
			{
				coinShopUI.GetComponent<CoinShopManager>().onSelectClose();
				isBack = true;
				break;
			}
			else if(popupType == GameData.POPUP_TYPE.GEM_SHOP)
			{
				gemShopUI.GetComponent<GemShopManager>().onSelectClose();
				isBack = true;
				break;
			}
			//mission
			else if(popupType == GameData.POPUP_TYPE.MISSION)
			{
				missionPopup.GetComponent<MissionManager>().onSelectClose();
				isBack = true;
				break;
			}
			//choose
			else if(popupType == GameData.POPUP_TYPE.CHARACTER_SELECT)
			{
				if(mainPanel.GetComponent<MainUIManager>().characterSelectUI.GetComponent<CharacterSelectManager>().isActiveTailBuyButton 
					|| mainPanel.GetComponent<MainUIManager>().characterSelectUI.GetComponent<CharacterSelectManager>().isActiveBuyButton)
				{
					mainPanel.GetComponent<MainUIManager>().characterSelectUI.GetComponent<CharacterSelectManager>().onBuyBgButton();
				}
				else
				{
					mainPanel.GetComponent<MainUIManager>().characterSelectUI.GetComponent<CharacterSelectManager>().closeCharacterSelect();
					mainTrainPanel.GetComponent<MainTrainManager>().updateTrainDust(GameData.getInstance().selectedTrain, true);
				}
				isBack = true;
				break;
			}
			else if(popupType == GameData.POPUP_TYPE.MAP_SELECT)
			{
				mainPanel.GetComponent<MainUIManager>().mapSelectUI.GetComponent<MapSelectManager>().closeMapSelect();
				isBack = true;
				break;
			}
			//select mode
			else if(popupType == GameData.POPUP_TYPE.MODE_SELECT)
			{
				mainPanel.GetComponent<MainUIManager>().modeSelectUI.GetComponent<ModeSelectManager>().closeModeSelect();
				isBack = true;
				break;
			}
			//setting
			else if(popupType == GameData.POPUP_TYPE.SETTING)
			{
				settingPopup.GetComponent<SettingManager>().onSelectClose();
				isBack = true;
				break;
			}
		}

		if(!isBack)
		{
			GameData.MENU_TYPE type = GameData.getInstance().menuType;

			if(type == GameData.MENU_TYPE.MAIN)
			{
				showPromotionPopup();
			}
			else if(type == GameData.MENU_TYPE.GAME)
			{
				//게임 중일 경우에는 pause
				onPauseButton();
			}
			else if(type == GameData.MENU_TYPE.RESULT)
			{
				// On the result screen, while the result mission is shown, the back key leaves
				// only for bonus runs.
				if(resultPanel.GetComponent<ResultPopupManager>().isShowResultMission)
				{
					if(_bonusInfo.isActive)
					{
						getMainUI(GameData.MAIN_UI.MAIN).GetComponent<MainUIManager>().activeMenu(GameData.MENU_TYPE.MAIN);
					}
				}
				else
				{
					getMainUI(GameData.MAIN_UI.MAIN).GetComponent<MainUIManager>().activeMenu(GameData.MENU_TYPE.MAIN);
				}
			}
		}
	}

	//app quit
	private void _quitGame(){
		Application.Quit();
	}

	/// <summary>
	/// Records the blocks since the last turn as a combo gap when it is at most two, except during
	/// a dash, then restarts the count.
	/// </summary>
	private void _addMoveCount(){
		if(!_dashInfo.isOn)
		{
			if(_moveCount <= 2)
			{
				_comboList.Add(_moveCount);
			}
		}
		_moveCount = 0;
	}

	//기차 이동
	private void _moveHero(GameData.HERO_WAY heroWay, int touchIndex, bool isDash = false){
		// Swipe entry: during a drop it only shows a miss. Otherwise it records the combo gap,
		// sets the direction, steps at once, clears that touch slot and spawns a corner effect for
		// the block just left.
		if(_isRunDropAction)
		{
			_playMissAnimation();
		}
		else
		{
			_addMoveCount();
			//주인공 이동 시켜줌
			_heroWay = heroWay;
			_moveHero(true, isDash);
			_isTouchBg[touchIndex] = false;
			_createTrainEffect(heroWay);	
		}
	}

	//대쉬 실행
	private void _runDash(){
		//대쉬 성공
		if(_scoreData.score < _dashInfo.maxCount)
		{
			// While the score is below maxCount, the dash steps along the track's own next
			// direction each time 0.03 seconds of frame time build up, leaving a dash sprite on
			// each block. Reaching maxCount stops motion, clears the sprites and shows the slide
			// prompt to resume.
			if(_dashInfo.nowSpeed >= _dashInfo.maxSpeed)
			{
				//기차 이동
				_moveHero(_getHeroWay(_blockWayList[(_heroIndex + 1)]), 0, true);
				// The timer restarts after each dash step; the sprite uses the block's rail kind
				// and the dash type.
				_dashInfo.nowSpeed = 0;
				BlockInfo blockInfo = _blockList[_heroIndex];
				//이펙트 생성
				GameObject dashEffect = GameObject.Instantiate(dashBlockPrafab);
				dashEffect.transform.parent = transform;
				dashEffect.transform.localScale = _blockList[_heroIndex].obj.transform.localScale;
				dashEffect.transform.localPosition = _blockList[_heroIndex].obj.transform.localPosition;
				dashEffect.GetComponent<tk2dSprite>().SetSprite(
					FileNameManager.getInstance().getDashBlockName(blockInfo.railWay, _dashInfo.dashType));
				_dashObjectList.Add(dashEffect);
				_dashInfo.nowCount ++;
			}
			
			//대쉬 오브젝트 추가 방식으로 변경
			if(_dashObjectList.Count > 50)
			{
				// Above 50 sprites, the oldest 25 are destroyed.
				for(int i = 0; i < 25; i++)
				{
					Destroy(_dashObjectList[0]);
					_dashObjectList.RemoveAt(0);	
				}
			}

			_dashInfo.nowSpeed += Time.deltaTime;
		}
		else//대쉬 종료
		{
			// With isStartGame false, Update hands input to _updateSlideTouchEvent, which resumes
			// on a matching drag.
			GameData.getInstance().isStartGame = false;
			setGameCameraMove(false);

			//이펙트 오브젝트 제거(대쉬가 끝났을 때만 제거)
			for(int i = 0; i < _dashObjectList.Count; i++)
			{
				Destroy(_dashObjectList[i]);
			}
			_dashObjectList.Clear();
			//slide UI
			_showSlide(_blockList[_heroIndex].obj);
			_heroObj.GetComponent<HeroManager>().hideTrainSpeedEffect();
			_heroObj.GetComponent<HeroManager>().setDashEffect(false, _dashInfo.dashType);
		}
	}

	//보너스 게이지 표시(15초 동안)
	private void _updateBonusTime(){
		// The bonus lasts MAX_BONUS_TIME seconds and the gauge empties linearly; 6 of 15 seconds
		// leaves 0.6.
		if(_bonusInfo.bonusTime >= MAX_BONUS_TIME)
		{
			setGameCameraMove(false);
			_bonusInfo.isBonusFinish = true;	
		}

		bonusGaugeBar.fillAmount = 1 - _bonusInfo.bonusTime/MAX_BONUS_TIME;
	}

	/// <summary>
	/// Prepends the drag direction and truncated distance as a new line; the miss flag produces the
	/// same text.
	/// </summary>
	public void updateTouchLabel(GameData.DRAG_WAY dragWay, double dragRange, bool isMiss = false)
	{
		string nowStr = touchLabel.text;
		if(isMiss)
		{
			int dragDistance = (int)dragRange;
			nowStr = dragWay.ToString() + "   " + dragDistance.ToString() + "\n" + nowStr;
			touchLabel.text = nowStr;
		}
		else
		{
			int dragDistance = (int)dragRange;
			nowStr = dragWay.ToString() + "   " + dragDistance.ToString() + "\n" + nowStr;
			touchLabel.text = nowStr;	
		}
	}

	/// <summary>
	/// Two seconds after a stage clear the run ends through the usual drop completion, with
	/// _isRunDropAction set to stop further steps.
	/// </summary>
	private void _updateStageClear()
	{
		if(_stageClearTime >= 2f)
		{
			_isRunDropAction = true;
			_completeDropAction();	
		}
		
		_stageClearTime += Time.deltaTime;
	}

	//보너스 모드
	private void _updateBonusTouchEvent(){
		// Bonus input uses the mouse pointer: a LEFT or RIGHT drag changes lane once per press.
		// After the timer ends, the train drops one second later. Steps fire every
		// BONUS_MOVE_SPEED seconds.
		if(_isStartCamera)
		{
			//보너스 완료!
			if(_bonusInfo.isBonusFinish)
			{
				if(_bonusInfo.bonusFinishTime >= 1)
				{
					_runDropAction();
				}

				_bonusInfo.bonusFinishTime +=  Time.deltaTime;
			}
			else
			{
				if(Input.GetMouseButtonDown(0))
				{
					_startTouch[0] = Input.mousePosition;
					_isTouchBg[0] = true;
				}

				if(_isTouchBg[0])
				{
					// The drag is measured from the press point each frame until it qualifies or
					// the button is released.
					GameData.DRAG_WAY dragWay = GameData.getInstance().getDragWay(_startTouch[0], Input.mousePosition, 100);

					if(dragWay == GameData.DRAG_WAY.LEFT)
					{
						if(_heroWay != GameData.HERO_WAY.LEFT)
						{
							_moveHeroBonusQuickly(GameData.HERO_WAY.LEFT);
							_isTouchBg[0] = false;
						}
					}
					else if(dragWay == GameData.DRAG_WAY.RIGHT)
					{
						if(_heroWay != GameData.HERO_WAY.RIGHT)
						{
							_moveHeroBonusQuickly(GameData.HERO_WAY.RIGHT);
							_isTouchBg[0] = false;
						}
					}
				}

				if(Input.GetMouseButtonUp(0))
				{
					_isTouchBg[0] = false;
				}

				//게이지 표시
				_updateBonusTime();
				
				_bonusInfo.bonusTime += Time.deltaTime;
			}	
		}

		// The step timer keeps running after the bonus ends, so the train moves until the drop.
		if(_nowTime >= BONUS_MOVE_SPEED){
			_moveHeroBonus();
		}

		_nowTime += Time.deltaTime;
	}

	//draw를 통한 이동
	private void _updateSlideTouchEvent()
	{
		//튜토리얼 or 되돌리기, 대쉬(slide)
		if(_isShowTutorial || _isReviveTrain || _dashInfo.isOn)
		{
			if(Input.GetMouseButtonDown(0))
			{
				_startTouch[0] = Input.mousePosition;
				_isTouchBg[0] = true;
			}

			if(_isTouchBg[0])
			{
				
				// Only a drag matching _reviveBlockWay resumes: it steps the hero, ends the dash
				// or revive wait, advances the tutorial (stage 6 ends it), hides the prompt and
				// restarts motion.
				GameData.DRAG_WAY dragWay = GameData.getInstance().getDragWay(_startTouch[0], Input.mousePosition, 100);
				bool isOK = false;

				if(dragWay == GameData.DRAG_WAY.UP && _reviveBlockWay == GameData.BLOCK_WAY.UP)
				{
					_moveHero(GameData.HERO_WAY.UP, 0);
					isOK = true;
				}else if(dragWay == GameData.DRAG_WAY.LEFT && _reviveBlockWay == GameData.BLOCK_WAY.LEFT)
				{
					_moveHero(GameData.HERO_WAY.LEFT, 0);
					isOK = true;
				}
				else if(dragWay == GameData.DRAG_WAY.RIGHT && _reviveBlockWay == GameData.BLOCK_WAY.RIGHT)
				{
					_moveHero(GameData.HERO_WAY.RIGHT, 0);
					isOK = true;
				}

				if(isOK)
				{
					if(_dashInfo.isOn)
					{
						_dashInfo.isOn = false;
					}
					else
					{
						_isReviveTrain = false;	
					}
					
					if(_isShowTutorial)
					{
						if(_tutorialSequence == 2)
						{
							_tutorialSequence = 3;
						}	
						else if(_tutorialSequence == 4)
						{
							_tutorialSequence = 5;
						}
						else if(_tutorialSequence == 6)
						{
							_showGameStart();
							_isShowTutorial = false;
						}
					}

					// Motion resumes with the turn extension cleared and the speed effect sized to
					// _moveTime.
					_reviveSlide.SetActive(false);
					setGameCameraMove(true);
					GameData.getInstance().isStartGame = true;
					_moveTurnTime = 0;
					_heroObj.GetComponent<HeroManager>().showTrainSpeedEffect(_moveTime);
					//이전 드레그에 의한 우발적인 이동 제거
					_initTouch();
				}
			}
			
			if(Input.GetMouseButtonUp(0))
			{
				_isTouchBg[0] = false;
			}	
		}
	}

	/// <summary>
	/// Skipped during the interactive tutorial and while the opponent's run is shown.
	/// </summary>
	private void _updateTouchEvent()
	{
		//튜토리얼 or 멀티 모드
		if(_isShowTutorial || (GameData.getInstance().selectedMode == GameData.MODE_ID.REALTIME
			&& GPGSManager.getInstance().enemyInfo.isFirst))
		{
			return;
		}

		int touchCount = Input.touchCount;
		for(int i = 0; i < touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			// fingerId indexes the slot directly; see _touchInfoList.
			int fingerId = touch.fingerId; // Used as array index
			
			//touch began
			if(touch.phase == TouchPhase.Began)
			{
				_touchInfoList[fingerId].startPosition = touch.position;
				_touchInfoList[fingerId].isUse = true;
			}

			if(touch.phase == TouchPhase.Moved)
			{
				if(_touchInfoList[fingerId].isUse)
				{
					bool isActiveSlide = false;
					Vector3 tempStartPos = (Vector3)_touchInfoList[fingerId].startPosition;
					Vector3 tempEndPos = (Vector3)touch.position;
					// A swipe needs 35 pixels. Its angle, rounded and wrapped to 0–360, selects up
					// for 46–135, left for 136–225 and right for 0–45 or above 315; downward drags
					// do nothing. Example: (100,100) to (80,140) is 44.7 pixels at 117 degrees, so
					// up.
					int limitSlideDistance = 35;
					
					//drag인식
					double distance = System.Math.Sqrt(System.Math.Pow(tempEndPos.x - tempStartPos.x, 2)
					                                   	+ System.Math.Pow(tempEndPos.y - tempStartPos.y, 2));
					
					if(distance >= limitSlideDistance)
					{
						double rad = System.Math.Atan2(tempEndPos.y - tempStartPos.y,
					                               		tempEndPos.x - tempStartPos.x);
						
						double angle = System.Math.Round(rad * 180.0f / System.Math.PI);
						
						if(angle < 0)
						{
							angle += 360;
						}
	
						//상
						if(angle <= 135 && angle > 45)
						{
							if(_heroWay != GameData.HERO_WAY.UP)
							{
								_moveTurnTime = 0;
								isActiveSlide = true;
								_moveHero(GameData.HERO_WAY.UP, 0);
							}
						}
						else if(angle > 135 && angle <= 225)//좌
						{
							// Sideways swipes are ignored while already heading left or right, and
							// up swipes while heading up, so only real turns register.
							if(_heroWay != GameData.HERO_WAY.LEFT && _heroWay != GameData.HERO_WAY.RIGHT)
							{
								_moveTurnTime = 0;
								isActiveSlide = true;
								_moveHero(GameData.HERO_WAY.LEFT, 0);
							}
						}
						else if(angle <= 45 || angle > 315)//우
						{
							if(_heroWay != GameData.HERO_WAY.RIGHT && _heroWay != GameData.HERO_WAY.LEFT)
							{
								_moveTurnTime = 0;
								isActiveSlide = true;
								_moveHero(GameData.HERO_WAY.RIGHT, 0);
							}
						}
					}
	
					//올바른 이동이면
					if(isActiveSlide)
					{
						// A finger triggers at most one turn until it lifts and touches again.
						_touchInfoList[fingerId].isUse = false;
					}	
				}
			}
		}
	}

	//터치정보 초기화
	private void _initTouch()
	{
		// Clears all five finger slots.
		_touchInfoList[0].isUse = false;
		_touchInfoList[1].isUse = false;
		_touchInfoList[2].isUse = false;
		_touchInfoList[3].isUse = false;
		_touchInfoList[4].isUse = false;
	}

	/// <summary>
	/// Frame router: the back key comes first, then nothing else while paused. Before motion only
	/// slide prompts are read; after that comes bonus, dash, or the normal path where the step
	/// timer fires.
	/// </summary>
	private void Update()
	{
		//back key event
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			_pressBackKey();
		}

		// isPause freezes everything except the back key, including step timers.
		if(GameData.getInstance().isPause)
		{
			return;
		}

		// Before motion, or after it stops, only slide prompts are read.
		if(!GameData.getInstance().isStartGame)
		{
			_updateSlideTouchEvent();
			return;
		}

		//보너스 
		if(_bonusInfo.isActive)
		{
			_updateBonusTouchEvent();
		}//대쉬
		else if(_dashInfo.isOn)
		{
			_runDash();
		}
		else
		{
			//스테이지 클리어
			if(_isStageClear)
			{
				_updateStageClear();
			}
			else if(_isStartCamera)
			{
				_updateTouchEvent();
			}

			//기차 이동
			if(GameData.getInstance().selectedMode == GameData.MODE_ID.REALTIME
				&& GPGSManager.getInstance().enemyInfo.isFirst)
			{
				// While the opponent's run is shown, steps fire at _moveTime minus any extension.
				// On corner blocks the turn goes through the swipe path with the next direction;
				// otherwise the direction is set and a straight step is made.
				if(_nowTime >= _moveTime - _moveTurnTime && !_isRunDropAction)
				{
					_moveTurnTime = 0;
					GameData.CORNER_TYPE? cornerType = _blockList[_heroIndex].cornerType;
					if(cornerType != null)
					{
						_moveHero(_getHeroWay(_blockWayList[(_heroIndex + 1)]), 0);
					}
					else
					{
						_heroWay = _getHeroWay(_blockWayList[(_heroIndex + 1)]);
						_moveHero(false);
					}
				}
			}
			else
			{
				// Normal steps fire after _moveTime plus any corner extension. A corner block sets
				// the extension to 30% of _moveTime, so at 0.3 seconds a turn block waits 0.39
				// seconds.
				if(_nowTime >= _moveTime + _moveTurnTime && !_isRunDropAction)
				{
					_moveTurnTime = 0;
					_moveHero(false);
				}
			}
			_nowTime += Time.deltaTime;
		}
	}

	/// <summary>
	/// Opens the share popup with the capture; closing it continues to the result menu.
	/// </summary>
	public void openSharePopup(Texture2D texture)
	{
		sharePopupUI.SetActive(true);
		sharePopupUI.GetComponent<SharePopupManager>().initSharePopup(texture, _scoreData.score, _showResult);
	}
	
	/// <summary>
	/// Prevents overlapping captures.
	/// </summary>
	private bool isProcessing = false;
	
	public void shareImage () {
		if(!isProcessing)
		{
			GameData.TRAIN_ID trainID = GameData.getInstance().selectedTrain;
			StartCoroutine(ShareScreenshot());	
		}
	}
	
	/// <summary>
	/// Captures a centred square: the height becomes the screen width, and the read starts half the
	/// leftover height from the bottom. Example: 1080 by 1920 reads 1080 by 1080 from y 420. It
	/// then resets zoom, restores the top UI and hides the share layout.
	/// </summary>
	public IEnumerator ShareScreenshot () {
		isProcessing = true;

		yield return new WaitForEndOfFrame();
		float width = Screen.width;
		float height = Screen.height;
		height *= width / height;
		int startPosY = (int)(Screen.height - height);
		Texture2D screenTexture = new Texture2D((int)width, (int)height, TextureFormat.RGB24, false);
		screenTexture.ReadPixels(new Rect(0, (int)(startPosY * 0.5f), width, height), 0, 0);
		screenTexture.Apply();
		gameCamera.GetComponent<tk2dCamera>().ZoomFactor = 1f;
		openSharePopup(screenTexture);
		gameTopUI.SetActive(true);
		gameShareUI.SetActive(false);
		isProcessing = false;
	}

	private void _removeBonusBlockObjectList()
	{
		for(int i=0; i<_bonusBlockList.Count; i++)
		{
			for(int j=0; j<_bonusBlockList[i].objList.Count; j++)
			{
				Destroy(_bonusBlockList[i].objList[j]);
			}
		}
		_bonusBlockList.Clear();
	}

	/// <summary>
	/// Pooled rails are reset in the pool as a group; otherwise each remaining rail is destroyed.
	/// </summary>
	private void _removeBlockObjectList()
	{
		if(_isUseMemoryPool)
		{
			ObjectPoolManager.getInstance().resetObjectList(ObjectPoolManager.OBJECT_TYPE.RAIL);
			_blockList.Clear();
		}
		else
		{
			for(int i=0; i<_blockList.Count; i++)
			{
				if(_blockList[i].obj != null)
				{
					Destroy(_blockList[i].obj);
				}
			}
			_blockList.Clear();
		}
	}

	/// <summary>
	/// Dust and effect objects are kept for reuse; only their animations stop.
	/// </summary>
	private void _removeTrainDustObjectList()
	{
		//지속 효과 정지
		for(int i = 0; i < _trainDustList.Count; i++)
		{
			_trainDustList[i].GetComponent<TrainDustManager>().stopAnimation();
		}
	}

	private void _removeTrainEffectObjectList()
	{
		//지속 효과 정지
		for(int i = 0; i < _trainEffectList.Count; i++)
		{
			_trainEffectList[i].GetComponent<TrainEffectManager>().stopEffectAnimation();
		}
	}

	/// <summary>
	/// In pooled mode trap rails come from the rail pool, so only the list is cleared.
	/// </summary>
	private void _removeTrapBlockObjectList()
	{
		if(_isUseMemoryPool)
		{
			_trapBlockList.Clear();
		}
		else
		{
			for(int i=0; i<_trapBlockList.Count; i++)
			{
				if(_trapBlockList[i].obj != null)
				{
					Destroy(_trapBlockList[i].obj);
				}
			}
			_trapBlockList.Clear();
		}
	}

	private void _removeTrainTailObjectList()
	{
		for(int i=0; i<_zombieList.Count; i++)
		{
			// Each tail is unregistered from the hero before its object is destroyed.
			_heroObj.GetComponent<HeroManager>().removeObserver(_zombieList[i].obj.GetComponent<ZombieManager>());
			Destroy(_zombieList[i].obj);
		}
		_zombieList.Clear();
	}

	private void _removeBonusCoinObjectList()
	{
		for(int i=0; i<_bonusCoinList.Count; i++)
		{
			if(_bonusCoinList[i].obj != null)
			{
				Destroy(_bonusCoinList[i].obj);
			}
		}
		_bonusCoinList.Clear();
	}

	/// <summary>
	/// Pooled coins are reset as a group; _removePvpTicketObjectList follows the same pattern.
	/// </summary>
	private void _removeCoinObjectList()
	{
		if(_isUseMemoryPool)
		{
			ObjectPoolManager.getInstance().resetObjectList(ObjectPoolManager.OBJECT_TYPE.COIN);
			_coinList.Clear();
		}
		else
		{
			for(int i=0; i<_coinList.Count; i++)
			{
				if(_coinList[i].obj != null)
				{
					Destroy(_coinList[i].obj);
				}
			}
			_coinList.Clear();
		}
	}

	private void _removePvpTicketObjectList()
	{
		if(_isUseMemoryPool)
		{
			ObjectPoolManager.getInstance().resetObjectList(ObjectPoolManager.OBJECT_TYPE.PVP_TICKET);
			_pvpTicketList.Clear();
		}
		else
		{
			for(int i = 0; i < _pvpTicketList.Count; i++)
			{
				if(_pvpTicketList[i].obj != null)
				{
					Destroy(_pvpTicketList[i].obj);
				}
			}
			_pvpTicketList.Clear();
		}
	}

	/// <summary>
	/// Clears a finished run for the menus: hides station and start line, clears track and pickups,
	/// stops effects, hides the hero and resets the camera. Unlike _removeAllObjectList it leaves
	/// bonus objects and _blockWayList alone.
	/// </summary>
	public void removeGameObject()
	{
		stationPanel.SetActive(false);
		startLine.SetActive(false);
		_removeBlockObjectList();
		_removeTrapBlockObjectList();
		_removeCoinObjectList();
		_removePvpTicketObjectList();
		_removeTrainTailObjectList();
		_removeTrainDustObjectList();
		_removeTrainEffectObjectList();
		_removeTrainObject();
		initGameCamera();
	}

	public void destoryObject(GameObject obj)
	{
		Destroy(obj);
	}

	//주인공 제거
	private void _removeTrainObject()
	{
		//remove hero
		if(_heroObj != null)
		{
			_heroObj.SetActive(false);
		}
	}

	//블록과 감차 제거
	private void _removeAllObjectList()
	{
		// Full clear at the start of _initGame, including the direction list and bonus rows.
		_blockWayList.Clear();
		_removeBlockObjectList();
		_removeBonusBlockObjectList();
		_removeTrapBlockObjectList();
		_removeCoinObjectList();
		_removePvpTicketObjectList();
		_removeBonusCoinObjectList();
		_removeTrainTailObjectList();
		_removeTrainDustObjectList();
		_removeTrainEffectObjectList();
	}

	//오브젝트 생성 카운트
	public class CreateObjectInfo
	{
		/// <summary>
		/// nowCount and createCount drive spawning; startIndex starts at 5.
		/// </summary>
		private int _nowCount;
		private int _createCount;
		private int _startIndex;

		public CreateObjectInfo()
		{
			_createCount = 0;
			_startIndex = 5;
			_nowCount = 0;
		}

		public int nowCount
		{
			get{
				return _nowCount;
			}
			set{ 
				_nowCount = value;
			}
		}

		public int createCount
		{
			get{
				return _createCount;
			}
			set{
				_createCount = value;
			}
		}

		public int startIndex
		{
			get{
				return _startIndex;
			}
			set{
				_startIndex = value;
			}
		}
	}

	//함정 체크
	public struct TrapInfo
	{
		/// <summary>
		/// isOn marks a trap approach, isUpLeftOn and isUpRightOn are requests read by
		/// _combineBlock, and initTrapInfo clears all five flags.
		/// </summary>
		public bool isOn;
		public bool isUpLeftOn;
		public bool isUpRightOn;
		public bool isLeftUpOn;
		public bool isRightUpOn;

		public void initTrapInfo()
		{
			isOn = false;
			isUpLeftOn = false;
			isUpRightOn = false;
			isLeftUpOn = false;
			isRightUpOn = false;
		}
	}

	//대쉬
	public class DashInfo{
		/// <summary>
		/// isOn selects the dash branch in Update, maxCount is the score at which the dash ends,
		/// and nowSpeed gathers frame time toward maxSpeed, the 0.03 second step.
		/// </summary>
		public bool isOn;
		public int maxCount;
		public int nowCount;
		public float nowSpeed;
		public float maxSpeed;
		public GameData.DASH_TYPE dashType;
		public bool isActiveButton;

		public DashInfo()
		{
			initDashInfo();
		}

		public void initDashInfo()
		{
			isOn = false;
			maxCount = 150;
			nowCount = 0;
			nowSpeed = 0f;
			maxSpeed = 0.03f;
			dashType = GameData.DASH_TYPE.NORMAL;
		}
	}

	//PVP ticket
	public class CreatePvpTicketInfo
	{
		/// <summary>
		/// Blocks since the last ticket, and the gap needed before the next one.
		/// </summary>
		public int nowIndex;
		public int maxIndex;

		public CreatePvpTicketInfo()
		{
			nowIndex = 0;
			maxIndex = 0;
		}
	}

	//보너스 블록
	public class BonusBlockInfo
	{
		public int posX;
		public int posY;
		/// <summary>
		/// The three lane rails of one bonus row, indexed by lane 0 to 2.
		/// </summary>
		public List<GameObject> objList;

		public BonusBlockInfo(int _posX, int _posY, List<GameObject> _objList){
			posX = _posX;
			posY = _posY;
			objList = _objList;
		}
	}

	//블록 정보
	public class BlockInfo
	{ 
		public int posX;
		public int posY;
		public GameObject obj;
		/// <summary>
		/// Direction used to reach this block from the previous one; CENTER for block 0.
		/// </summary>
		public GameData.BLOCK_WAY blockWay;
		/// <summary>
		/// Non-null when the track turns at this block; it drives turn time, turn hints, tutorial
		/// stops and trap placement.
		/// </summary>
		public GameData.CORNER_TYPE? cornerType;
		public GameData.RAIL_WAY railWay;
		/// <summary>
		/// Marks the stage goal; the step that lands on it clears the stage.
		/// </summary>
		public bool isStageComplete;
		//stage data

		public BlockInfo(int _posX, int _posY, GameObject _obj, GameData.BLOCK_WAY _blockWay, GameData.CORNER_TYPE? _cornerType, GameData.RAIL_WAY _railWay)
		{ 
			posX = _posX;
			posY = _posY;
			obj = _obj;
			blockWay = _blockWay;
			cornerType = _cornerType;
			railWay = _railWay;
			isStageComplete = false;
		} 
	}

	//배경 타일 정보
	public class BgTileInfo
	{ 
		/// <summary>
		/// Grid cell of a background tile, updated whenever the tile is recycled.
		/// </summary>
		public int posX;
		public int posY;
		public GameObject obj;

		public BgTileInfo(int _posX, int _posY, GameObject _obj)
		{ 
			posX = _posX;
			posY = _posY;
			obj = _obj;
		} 
	}

	//좀비 정보
	public class ZombieInfo
	{ 
		/// <summary>
		/// index follows the tail along the track as _moveZombies advances it.
		/// </summary>
		public GameObject obj;
		public int index; //blockList의 인덱스
		public bool isInfection; //치료
		public bool isArrive; //좀비 감염

		public ZombieInfo(int _index, GameObject _obj){
			index = _index;
			obj = _obj;
			isInfection = false;
			isArrive = false;
		}
	}

	//보너스 코인
	public class BonusCoinInfo
	{ 
		public GameObject obj;
		public int posX;
		public int posY;
		public int count;
		/// <summary>
		/// Lane, row compared with the hero index, and coin value; isGet blocks a second
		/// collection.
		/// </summary>
		public bool isGet;

		public BonusCoinInfo(int _posX, int _posY, GameObject _obj, int _count){
			posX = _posX;
			posY = _posY;
			obj = _obj;
			count = _count;
		}
	}

	/// <summary>
	/// Coin tied to the block index it sits on, worth 1 or 5.
	/// </summary>
	public class CoinInfo
	{
		public GameObject obj;
		public int index; //blockList의 인덱스
		public int count;

		public CoinInfo(int _index, GameObject _obj, int _count)
		{
			index = _index;
			obj = _obj;
			count = _count;
		}
	}

	/// <summary>
	/// Ticket tied to the block index it sits on.
	/// </summary>
	public class PvpTicketInfo
	{
		public GameObject obj;
		public int index; //blockList의 인덱스

		public PvpTicketInfo(int _index, GameObject _obj)
		{
			index = _index;
			obj = _obj;
		}
	}

	//배경 타일 정보
	public class BgCellInfo
	{
		public GameObject obj;
		public int posX; //x대비 좌표
		public int posY; //y대비 좌표

		public BgCellInfo(GameObject _obj, int _posX, int _posY)
		{
			obj = _obj;
			posX = _posX;
			posY = _posY;
		}
	}
	
	//위치 정보(풀의 첫 자리를 기준을 잡음)
	public class PosInfo
	{	
		public int posX;
		public int posY;
		public PosInfo(int _posX, int _posY)
		{
			posX = _posX;
			posY = _posY;
		}
	}

	/// <summary>
	/// Background object anchored at a grid start cell, with the list of cells it covers.
	/// </summary>
	public class BgObject
	{
		private GameObject _obj = null;//object
		private int _startPosX;//배경 오브젝트의 그리드 기준 시작 점
		private int _startPosY;//배경 오브젝트의 그리드 기준 시작 점
		private List<PosInfo> _positionList = new List<PosInfo>(); //위치 리스트 PosInfo

		public BgObject(int startPosX, int startPosY)
		{
			_startPosX = startPosX;
			_startPosY = startPosY;
		}

		public GameObject obj { get{ return _obj; } }//object
		public int startPosX { get{ return _startPosX; } }//배경 오브젝트의 그리드 기준 시작 점
		public int startPosY { get{ return _startPosY; } }//배경 오브젝트의 그리드 기준 시작 점
		public List<PosInfo> positionList{ get{ return _positionList; } set { _positionList = value; } }
	}

	/// <summary>
	/// Footprint in cells (rangeX by rangeY) and sprite name; the position starts at 0, 0.
	/// </summary>
	public struct BgObjectInfo
	{
		public int posX;
		public int posY;
		public int rangeX;
		public int rangeY;
		public string fileName;

		public BgObjectInfo(int _rangeX, int _rangeY, string _fileName)
		{
			posX = 0;
			posY = 0;
			rangeX = _rangeX;
			rangeY = _rangeY;
			fileName = _fileName;
		}
	}
}
