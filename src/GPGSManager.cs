using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using LitJson;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;

/// <summary>
/// Lazy singleton for the play-games service: the sign-in state and the real-time two-player
/// match. Each handshake step of PVP_STATE has a message; sending it marks SEND_OK and the other
/// side's arrival marks RECEIVE_OK in connectStepList, and GPGSProcess moves on when both are set.
/// </summary>
public class GPGSManager : RealTimeMultiplayerListener
{
	// GPGSProcess steps through these by value + 1 and indexes connectStepList with them.
	public enum PVP_STATE
	{
		CONNECTING,
		INSERT_ROOM,
		CHECK_FIRST,
		FIX_FIRST,
		READY_GAME,
		PLAY_GAME,
		RESULT_POPUP,
		COMPLETE_RESULT_POPUP,
		REQUEST_REMATCH,
		COMPLETE_REQUEST_REMATCH,
	}

	public enum REQUEST_STATE
	{
		SEND_OK,
		RECEIVE_OK,
	}

	public enum PVP_LEVEL
	{
		EASY,
		NORMAL,
		HARD,
	}

	public class PlayerInfo
	{
		public string name = string.Empty;
		public string userID = string.Empty;
		public GameData.TRAIN_ID trainID;
		// Lifetime PvP wins, which set the tier.
		public int winCount;
		public int randomCount;
		public bool isFirst;
		// null until this side's run of the round pair is known.
		public bool? isClear;
		public bool isDrop;
		public bool isConclusionResult;
		public int stageLevel = -1;

		public void initRound()
		{
			isFirst = false;
			isClear = null;
			isDrop = false;
			isConclusionResult = false;
			stageLevel = -1;
		}
	}

	public class PvpData
	{
		public PVP_STATE pvpState = PVP_STATE.CONNECTING;
		public PVP_LEVEL pvpLevel = PVP_LEVEL.EASY;
		public int stageLevel;
		public float stageSpeed;
		public int speedLevel;
		public int playCount;
		// Wins and losses of this room's series, shown as "wins:losses".
		public int playerWinCount;
		public int playerLoseCount;
		public bool isWin;
		public bool isFriendPvp;
		public bool isUsePvpTicket;
		public float connectTime;
	}

	private const string CHECK_ENEMY = "CHECK_ENEMY";
	// The first stage of each level; speedLevel moves the pair up or down from it.
	private readonly int[] PVP_STAGE_BASE = { 0, 5, 10 };
	// Lifetime wins that tiers 1 to 15 need.
	private readonly int[] PVP_TIER_EXP = { 0, 3, 6, 10, 15, 20, 30, 40, 50, 65, 80, 100, 120, 150, 200 };

	public float REQUEST_DELAY = 0.3f;
	public int PVP_REWARD = 100;

	public bool isLoginGPGS;
	public bool isTryLogin;
	public PlayerInfo playerInfo = new PlayerInfo();
	public PlayerInfo enemyInfo = new PlayerInfo();
	public PvpData pvpData = new PvpData();
	public List<Dictionary<REQUEST_STATE, bool>> connectStepList = new List<Dictionary<REQUEST_STATE, bool>>();
	// Time since the enemy's last message; GPGSProcess drops the enemy at 7.5 seconds in play.
	public float checkDisconnectTime;
	public bool isInitConnectTime;

	private bool _isInRoom;

	private static GPGSManager _gpgsManager;

	public static GPGSManager getInstance()
	{
		if(_gpgsManager == null)
		{
			_gpgsManager = new GPGSManager();
		}
		return _gpgsManager;
	}

	private GPGSManager()
	{
		foreach(PVP_STATE pvpState in Enum.GetValues(typeof(PVP_STATE)))
		{
			connectStepList.Add(new Dictionary<REQUEST_STATE, bool>() { { REQUEST_STATE.SEND_OK, false }, { REQUEST_STATE.RECEIVE_OK, false } });
		}
	}

	#region match
	/// <summary>
	/// Asks the service for a room of the given number (world levels 3, 4, 5 or a friend room name's
	/// number) and starts GPGSProcess, which times the wait.
	/// </summary>
	public void startQuickGame(PVP_LEVEL pvpLevel, uint roomNumber)
	{
		Debug.Log("GPGS START QUICK GAME LEVEL = " + pvpLevel + " ROOM = " + roomNumber);

		pvpData = new PvpData();
		pvpData.pvpLevel = pvpLevel;
		playerInfo.initRound();
		enemyInfo = new PlayerInfo();
		_clearConnectStep();
		checkDisconnectTime = 0;
		isInitConnectTime = false;

		if(GameData.getInstance().selectedMode != GameData.MODE_ID.REALTIME)
		{
			GameData.getInstance().previousSelectMode = GameData.getInstance().selectedMode;
			GameData.getInstance().selectedMode = GameData.MODE_ID.REALTIME;
		}

		_isInRoom = true;
		PlayGamesPlatform.Instance.RealTime.CreateQuickGame(1, 1, roomNumber, this);
		GameData.getInstance().getMainGame().setActiveGPGS(true);
	}

	public void setPvpState(PVP_STATE pvpState)
	{
		// The step being left is abandoned, so a later pass through it starts its handshake again.
		_setConnectStep(pvpData.pvpState, false, false);
		pvpData.pvpState = pvpState;
	}

	public void sendInsertRoom()
	{
		playerInfo.trainID = GameData.getInstance().selectedTrain;
		playerInfo.winCount = GameData.getInstance().playData.pvpWinCount;

		JsonData message = _createMessage(PVP_STATE.INSERT_ROOM.ToString());
		message["name"] = playerInfo.name;
		message["userID"] = playerInfo.userID;
		message["trainID"] = playerInfo.trainID.ToString();
		message["winCount"] = playerInfo.winCount;
		_sendMessage(message, PVP_STATE.INSERT_ROOM);
	}

	public void sendCheckFirst()
	{
		playerInfo.randomCount = UnityEngine.Random.Range(0, 10000);
		playerInfo.winCount = GameData.getInstance().playData.pvpWinCount;

		JsonData message = _createMessage(PVP_STATE.CHECK_FIRST.ToString());
		message["randomCount"] = playerInfo.randomCount;
		message["winCount"] = playerInfo.winCount;
		_sendMessage(message, PVP_STATE.CHECK_FIRST);
	}

	public void sendFixFirst()
	{
		JsonData message = _createMessage(PVP_STATE.FIX_FIRST.ToString());
		message["isFirst"] = playerInfo.isFirst;
		_sendMessage(message, PVP_STATE.FIX_FIRST);
	}

	/// <summary>
	/// The stage of the round comes from the level and speedLevel; the first player's is the one
	/// both sides run.
	/// </summary>
	public void sendReadyGame()
	{
		int maxStage = Enum.GetValues(typeof(GameData.MODE_STAGE_ID)).Length - 1;
		playerInfo.stageLevel = Mathf.Clamp(PVP_STAGE_BASE[(int)pvpData.pvpLevel] + pvpData.speedLevel, 0, maxStage);
		if(playerInfo.isFirst)	_setStageLevel(playerInfo.stageLevel);

		JsonData message = _createMessage(PVP_STATE.READY_GAME.ToString());
		message["stageLevel"] = playerInfo.stageLevel;
		message["isFirst"] = playerInfo.isFirst;
		_sendMessage(message, PVP_STATE.READY_GAME);
	}

	/// <summary>
	/// The first player's run result. A failed run is the drop that the other side shows.
	/// </summary>
	public void sendPlayGameResult(bool isClear)
	{
		JsonData message = _createMessage(PVP_STATE.PLAY_GAME.ToString());
		message["isClear"] = isClear;
		_sendMessage(message, PVP_STATE.PLAY_GAME);
	}

	public void sendCheckEnemy()
	{
		_sendMessage(_createMessage(CHECK_ENEMY), null);
	}

	public void sendResultPopup()
	{
		JsonData message = _createMessage(PVP_STATE.RESULT_POPUP.ToString());
		message["isWin"] = pvpData.isWin;
		_sendMessage(message, PVP_STATE.RESULT_POPUP);
	}

	/// <summary>
	/// On the result popup this is the player's rematch request; in REQUEST_REMATCH it confirms
	/// that both asked.
	/// </summary>
	public void sendRequestRematch()
	{
		_sendMessage(_createMessage(pvpData.pvpState.ToString()), pvpData.pvpState);
	}

	/// <summary>
	/// Once both asked on the result popup, the rematch handshake starts; when both completed it,
	/// the next series starts from the first-player choice.
	/// </summary>
	public void sendRematch()
	{
		if(pvpData.pvpState == PVP_STATE.COMPLETE_RESULT_POPUP)
		{
			pvpData.pvpState = PVP_STATE.REQUEST_REMATCH;
			return;
		}

		if(pvpData.pvpState != PVP_STATE.COMPLETE_REQUEST_REMATCH)	return;

		Dictionary<REQUEST_STATE, bool> step = connectStepList[(int)PVP_STATE.COMPLETE_REQUEST_REMATCH];
		if(!step[REQUEST_STATE.SEND_OK])
		{
			_sendMessage(_createMessage(PVP_STATE.COMPLETE_REQUEST_REMATCH.ToString()), PVP_STATE.COMPLETE_REQUEST_REMATCH);
		}

		if(step[REQUEST_STATE.SEND_OK] && step[REQUEST_STATE.RECEIVE_OK])
		{
			_setConnectStep(PVP_STATE.COMPLETE_REQUEST_REMATCH, false, false);

			pvpData.playCount = 0;
			pvpData.speedLevel = 0;
			pvpData.isWin = false;
			playerInfo.initRound();
			enemyInfo.initRound();
			checkDisconnectTime = 0;
			isInitConnectTime = false;

			Debug.Log("GPGS REMATCH START");
			pvpData.pvpState = PVP_STATE.CHECK_FIRST;
		}
	}
	#endregion

	#region leave
	/// <summary>
	/// Leaves the service's room and stops GPGSProcess. A lobby that is still open closes, since
	/// there is nobody left to match with.
	/// </summary>
	public void leaveRoom()
	{
		Debug.Log("GPGS LEAVE ROOM");
		_isInRoom = false;
		PlayGamesPlatform.Instance.RealTime.LeaveRoom();
		GameData.getInstance().getMainGame().setActiveGPGS(false);
		_clearConnectStep();
		pvpData.pvpState = PVP_STATE.CONNECTING;

		GameObject pvpUI = _getMainUI().pvpUI;
		if(pvpUI.activeSelf)	pvpUI.GetComponent<PvpPopupManager>().onClose();
	}

	/// <summary>
	/// The connection ended without a player leaving (no match in time).
	/// </summary>
	public void GPGSDisconnect()
	{
		_disconnect(false, false);
	}

	public void disconnectPlayer()
	{
		_disconnect(true, false);
	}

	public void disconnectEnemy()
	{
		_disconnect(false, true);
	}

	private void _disconnect(bool isDisconnectPlayer, bool isDisconnectEnemy)
	{
		PVP_STATE pvpState = pvpData.pvpState;
		bool isInRoom = _isInRoom;
		bool isLobby = _getMainUI().pvpUI.activeSelf;
		Debug.Log("GPGS DISCONNECT STATE = " + pvpState + " PLAYER = " + isDisconnectPlayer + " ENEMY = " + isDisconnectEnemy);

		leaveRoom();

		if(isLobby)
		{
			if(isDisconnectEnemy)
			{
				GameData.getInstance().getMainGame().showPopup(PopupManager.POPUP_TYPE.OK, LanguageManager.getInstance().getTranslateMessage(GameData.TRANSLATE_MESSAGE_TYPE.EXIT_USER), null, null);
			}
			return;
		}

		GameObject pvpResultUI = _getMainUI().pvpResultUI;
		if(!pvpResultUI.activeSelf)
		{
			// A series in play ends as out: the one who left loses.
			if(!isInRoom || pvpState < PVP_STATE.READY_GAME || pvpState > PVP_STATE.RESULT_POPUP)	return;

			pvpResultUI.SetActive(true);
			pvpResultUI.GetComponent<PvpResultPopupManager>().initPvpResultPopup(pvpData.playCount + 1, !isDisconnectPlayer, isDisconnectPlayer, isDisconnectEnemy);
		}

		if(isDisconnectEnemy)
		{
			pvpResultUI.GetComponent<PvpResultPopupManager>().leaveEnemy();
		}
		else
		{
			pvpResultUI.GetComponent<PvpResultPopupManager>().leavePlayer();
		}
	}
	#endregion

	#region room listener
	public void OnRoomConnected(bool success)
	{
		Debug.Log("GPGS ROOM CONNECTED = " + success);
		if(!success)
		{
			GPGSDisconnect();
			return;
		}

		pvpData.connectTime = 0;
		checkDisconnectTime = 0;
		pvpData.pvpState = PVP_STATE.INSERT_ROOM;
		GameData.getInstance().getMainGame().setActiveGPGS(true);
	}

	public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data)
	{
		JsonData message = JsonMapper.ToObject(Encoding.UTF8.GetString(data));
		string messageState = message["state"].ToString();
		checkDisconnectTime = 0;

		if(messageState == CHECK_ENEMY)	return;

		PVP_STATE pvpState = (PVP_STATE)Enum.Parse(typeof(PVP_STATE), messageState);
		Debug.Log("GPGS RECEIVE " + pvpState + " = " + message.ToJson());

		switch(pvpState)
		{
			case PVP_STATE.INSERT_ROOM:
				enemyInfo.name = message["name"].ToString();
				enemyInfo.userID = message["userID"].ToString();
				enemyInfo.trainID = (GameData.TRAIN_ID)Enum.Parse(typeof(GameData.TRAIN_ID), message["trainID"].ToString());
				enemyInfo.winCount = (int)message["winCount"];
				GameObject pvpMatchPanel = _getMainUI().pvpUI.GetComponent<PvpPopupManager>().pvpMatchPanel;
				if(pvpMatchPanel.activeInHierarchy)	pvpMatchPanel.GetComponent<PvpPopupMatchManager>().updateEnemyInfo();
				break;
			case PVP_STATE.CHECK_FIRST:
				enemyInfo.randomCount = (int)message["randomCount"];
				enemyInfo.winCount = (int)message["winCount"];
				break;
			case PVP_STATE.READY_GAME:
				enemyInfo.stageLevel = (int)message["stageLevel"];
				if((bool)message["isFirst"])	_setStageLevel(enemyInfo.stageLevel);
				break;
			case PVP_STATE.PLAY_GAME:
				// Rounds end through setPvpState, so the result does not mark the step.
				enemyInfo.isClear = (bool)message["isClear"];
				enemyInfo.isConclusionResult = true;
				if(!enemyInfo.isClear.Value)	GameData.getInstance().getMainGame().runEnemyDropAction();
				return;
			case PVP_STATE.COMPLETE_RESULT_POPUP:
				GameObject pvpResultUI = _getMainUI().pvpResultUI;
				if(pvpResultUI.activeSelf)	pvpResultUI.GetComponent<PvpResultPopupManager>().rematchEnemy();
				break;
		}

		connectStepList[(int)pvpState][REQUEST_STATE.RECEIVE_OK] = true;
	}

	public void OnPeersDisconnected(string[] participantIds)
	{
		Debug.Log("GPGS ENEMY LEFT THE ROOM");
		if(_isInRoom)	disconnectEnemy();
	}

	public void OnLeftRoom()
	{
		Debug.Log("GPGS LEFT ROOM");
	}
	#endregion

	#region tier
	public int getPvpTierLevel(int winCount)
	{
		int tierLevel = 1;
		for(int i = 1; i < PVP_TIER_EXP.Length; i++)
		{
			if(winCount >= PVP_TIER_EXP[i])	tierLevel = i + 1;
		}
		return tierLevel;
	}

	public int getPvpTierMaxExp(int tierLevel)
	{
		return PVP_TIER_EXP[Mathf.Clamp(tierLevel, 1, PVP_TIER_EXP.Length) - 1];
	}
	#endregion

	/// <summary>
	/// A number for a text (room names, player names, IDs): the same text always gives the same
	/// number, and different texts can give the same one.
	/// </summary>
	public uint textToUInt(string text)
	{
		uint number = 0;
		if(text == null)	return number;

		foreach(char letter in text)
		{
			number = unchecked(number * 31 + letter);
		}
		return number;
	}

	#region private methods.
	private MainUIManager _getMainUI()
	{
		return GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN).GetComponent<MainUIManager>();
	}

	private void _setStageLevel(int stageLevel)
	{
		pvpData.stageLevel = stageLevel;
		pvpData.stageSpeed = GameData.getInstance().getStageModeSpeed((GameData.MODE_STAGE_ID)stageLevel);
	}

	private JsonData _createMessage(string messageState)
	{
		JsonData message = new JsonData();
		message["state"] = messageState;
		return message;
	}

	private void _sendMessage(JsonData message, PVP_STATE? stepState)
	{
		if(stepState != null)	connectStepList[(int)stepState.Value][REQUEST_STATE.SEND_OK] = true;
		if(!_isInRoom)	return;

		PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, Encoding.UTF8.GetBytes(message.ToJson()));
	}

	private void _setConnectStep(PVP_STATE pvpState, bool isSendOK, bool isReceiveOK)
	{
		connectStepList[(int)pvpState][REQUEST_STATE.SEND_OK] = isSendOK;
		connectStepList[(int)pvpState][REQUEST_STATE.RECEIVE_OK] = isReceiveOK;
	}

	private void _clearConnectStep()
	{
		foreach(PVP_STATE pvpState in Enum.GetValues(typeof(PVP_STATE)))	_setConnectStep(pvpState, false, false);
	}
	#endregion
}
