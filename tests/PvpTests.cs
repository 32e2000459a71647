// Two-player matches: a world match handshake against a peer played over the room
// stand-in, the first-player choice, the round outcome rules, tiers and textToUInt.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using GameHost;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using LitJson;
using Xunit;

public class PvpTests
{
	static GPGSManager G { get { return GPGSManager.getInstance(); } }

	// The other copy of the game: records what arrives.
	class Peer : RealTimeMultiplayerListener
	{
		public readonly ConcurrentQueue<JsonData> inbox = new ConcurrentQueue<JsonData>();
		public bool connected, left;
		public void OnRoomConnected(bool success) { connected = success; }
		public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data) { inbox.Enqueue(JsonMapper.ToObject(Encoding.UTF8.GetString(data))); }
		public void OnPeersDisconnected(string[] participantIds) { left = true; }
		public void OnLeftRoom() { }
	}

	// Runs frames (game time only through Step) until the condition holds; the sockets need wall-clock time.
	static void until(Func<bool> condition, Action each = null)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!condition())
		{
			Assert.True(clock.Elapsed.TotalSeconds < 8, "timed out");
			if (each != null) each();
			TestHost.Step(0.05f);
			Thread.Sleep(2);
		}
	}

	static int freePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	static void send(RealTimeMultiplayerClient room, string json) { room.SendMessageToAll(true, Encoding.UTF8.GetBytes(json)); }

	[Fact]
	public void WorldMatchWithAPeerAgreesTheFirstPlayerPlaysItsDropAndShowsItOutWhenItLeaves()
	{
		TestHost.NewSaveDir();
		Environment.SetEnvironmentVariable("GAME_ROOM_PORT", freePort().ToString());
		TestHost.Start();
		TestHost.Step(2f);	// sign-in
		TestHost.Click("MainUIManager.onSelectPvpButton");
		TestHost.Click("PvpPopupManager.onSelectWorldMatchEasyButton");
		Assert.Equal("Looking for an opponent...", TestHost.Label("pvpMatchPanel/descriptionLabel"));

		Peer peer = new Peer();
		RealTimeMultiplayerClient room = new RealTimeMultiplayerClient();
		try
		{
			room.CreateQuickGame(1, 1, 3, peer);
			// the peer answers each step; its random count is above any the game can draw, so it plays first
			Action answer = () =>
			{
				JsonData m;
				while (peer.inbox.TryDequeue(out m))
				{
					string state = m["state"].ToString();
					if (state == "INSERT_ROOM") send(room, "{\"state\":\"INSERT_ROOM\",\"name\":\"Peer\",\"userID\":\"p1\",\"trainID\":\"tram\",\"winCount\":7}");
					if (state == "CHECK_FIRST") send(room, "{\"state\":\"CHECK_FIRST\",\"randomCount\":10000,\"winCount\":7}");
					if (state == "FIX_FIRST") send(room, "{\"state\":\"FIX_FIRST\",\"isFirst\":true}");
					if (state == "READY_GAME") send(room, "{\"state\":\"READY_GAME\",\"stageLevel\":0,\"isFirst\":true}");
				}
			};
			until(() => G.enemyInfo.name == "Peer", answer);
			Assert.Equal("Peer", TestHost.Label("pvpMatchPanel/enemyNameLabel"));
			Assert.Equal("7", TestHost.Label("pvpMatchPanel/enemyWinLabel"));

			until(() => G.pvpData.pvpState == GPGSManager.PVP_STATE.PLAY_GAME, answer);
			Assert.True(G.enemyInfo.isFirst);
			Assert.False(G.playerInfo.isFirst);
			Assert.Equal(4, GameData.getInstance().playData.pvpTicket);
			Assert.Equal("Peer", TestHost.Label("gameTopPvpPanel/readyPanel/readyLabel"));
			Assert.Equal("Peer", TestHost.Label("gameTopPvpPanel/enemyNameLabel"));

			// the peer's run fails: this copy drops too, and the next round is the game's own
			send(room, "{\"state\":\"PLAY_GAME\",\"isClear\":false}");
			until(() => G.pvpData.pvpState == GPGSManager.PVP_STATE.READY_GAME);
			Assert.True(G.playerInfo.isFirst);
			Assert.False(G.enemyInfo.isClear.Value);

			// the peer leaves: the series ends as a win over an opponent who is out
			room.LeaveRoom();
			until(() => GameScene.mainUI.pvpResultUI.activeSelf);
			string screen = TestHost.Show();
			Assert.Contains("pvpResultUI/enemyResult : ui_pvp_text_out", screen);
			Assert.Contains("pvpResultUI/playerResult : ui_pvp_text_win", screen);
			Assert.Contains("pvpResultUI/resultLabel = 1:0", screen);
			Assert.Contains("pvpResultUI/playerRewardLabel = 100", screen);
			Assert.Contains("pvpResultUI/pvpTicketLabel = 4", screen);
			Assert.False(GameData.getInstance().isActiveGPGSProcess);
		}
		finally
		{
			room.LeaveRoom();
			PlayGamesPlatform.Instance.RealTime.LeaveRoom();
		}
	}

	// One side's CHECK_FIRST step through GPGSProcess; gives whether this side plays first.
	static bool playsFirst(int random, int enemyRandom, int wins, int enemyWins, string name, string enemyName, string id = "a", string enemyId = "b")
	{
		G.playerInfo.randomCount = random; G.enemyInfo.randomCount = enemyRandom;
		GameData.getInstance().playData.pvpWinCount = wins; G.enemyInfo.winCount = enemyWins;
		G.playerInfo.name = name; G.enemyInfo.name = enemyName;
		G.playerInfo.userID = id; G.enemyInfo.userID = enemyId;
		G.pvpData.pvpState = GPGSManager.PVP_STATE.CHECK_FIRST;
		G.connectStepList[(int)GPGSManager.PVP_STATE.CHECK_FIRST][GPGSManager.REQUEST_STATE.SEND_OK] = true;
		G.connectStepList[(int)GPGSManager.PVP_STATE.CHECK_FIRST][GPGSManager.REQUEST_STATE.RECEIVE_OK] = true;
		GameScene.mainGame.setActiveGPGS(true);
		for (int i = 0; i < 30 && G.pvpData.pvpState == GPGSManager.PVP_STATE.CHECK_FIRST; i++) TestHost.Step(0.05f);
		Assert.NotEqual(GPGSManager.PVP_STATE.CHECK_FIRST, G.pvpData.pvpState);
		Assert.Equal(!G.playerInfo.isFirst, G.enemyInfo.isFirst);
		return G.playerInfo.isFirst;
	}

	[Fact]
	public void FirstPlayerIsTheHigherRandomCountThenWinsThenNameThenIdOnBothSidesAndATieLeavesTheRoom()
	{
		TestHost.NewSaveDir();
		TestHost.Start();
		Assert.True(playsFirst(7, 3, 0, 9, "Bob", "Alice"));
		Assert.False(playsFirst(3, 7, 9, 0, "Alice", "Bob"));
		Assert.True(playsFirst(5, 5, 4, 2, "Bob", "Alice"));
		Assert.False(playsFirst(5, 5, 2, 4, "Alice", "Bob"));
		// equal counts: the name as a number, then the user id
		bool aliceFirst = G.textToUInt("Alice") > G.textToUInt("Bob");
		Assert.Equal(aliceFirst, playsFirst(5, 5, 3, 3, "Alice", "Bob"));
		Assert.Equal(!aliceFirst, playsFirst(5, 5, 3, 3, "Bob", "Alice"));
		bool idFirst = G.textToUInt("p2") > G.textToUInt("p1");
		Assert.Equal(idFirst, playsFirst(5, 5, 3, 3, "Sam", "Sam", "p2", "p1"));
		Assert.Equal(!idFirst, playsFirst(5, 5, 3, 3, "Sam", "Sam", "p1", "p2"));

		// all equal: nobody can be first, the room is left with a message
		Assert.False(playsFirst(5, 5, 3, 3, "Sam", "Sam", "p1", "p1"));
		Assert.False(GameData.getInstance().isActiveGPGSProcess);
		Assert.Contains(LanguageManager.getInstance().getTranslateMessage(GameData.TRANSLATE_MESSAGE_TYPE.EXIT_USER), TestHost.Show());
	}

	// One side's end of a run (MainGame._completeDropAction in a match); gives the next state.
	static GPGSManager.PVP_STATE endRun(bool playerFirst, bool? playerClear, bool? enemyClear, int speedLevel = 0)
	{
		GameData.getInstance().selectedMode = GameData.MODE_ID.REALTIME;
		G.pvpData = new GPGSManager.PvpData { pvpState = GPGSManager.PVP_STATE.PLAY_GAME, speedLevel = speedLevel };
		G.playerInfo.isFirst = playerFirst; G.enemyInfo.isFirst = !playerFirst;
		G.playerInfo.isClear = playerClear; G.enemyInfo.isClear = enemyClear;
		typeof(MainGame).GetMethod("_completeDropAction", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(GameScene.mainGame, null);
		return G.pvpData.pvpState;
	}

	[Fact]
	public void RoundPairEndsTheSeriesOnlyOnDifferentResultsAndEqualResultsMoveTheSpeedAndSwapTurns()
	{
		TestHost.NewSaveDir();
		TestHost.Start();
		// the first run of a pair: undecided, the turn passes and this side's result is kept
		Assert.Equal(GPGSManager.PVP_STATE.READY_GAME, endRun(true, true, null));
		Assert.False(G.playerInfo.isFirst);
		Assert.True(G.enemyInfo.isFirst);
		Assert.True(G.playerInfo.isClear.Value);
		Assert.Equal(0, G.pvpData.playCount);

		// different results end the series, from either side's view
		Assert.Equal(GPGSManager.PVP_STATE.RESULT_POPUP, endRun(true, true, false));
		Assert.True(G.pvpData.isWin);
		Assert.Equal(GPGSManager.PVP_STATE.RESULT_POPUP, endRun(false, false, true));
		Assert.False(G.pvpData.isWin);
		Assert.Equal(GPGSManager.PVP_STATE.RESULT_POPUP, endRun(false, true, false));
		Assert.True(G.pvpData.isWin);

		// both clear: the next stage is one speed level up; the results clear and the turn passes
		Assert.Equal(GPGSManager.PVP_STATE.READY_GAME, endRun(false, true, true));
		Assert.Equal(1, G.pvpData.playCount);
		Assert.Equal(1, G.pvpData.speedLevel);
		Assert.Null(G.playerInfo.isClear);
		Assert.Null(G.enemyInfo.isClear);
		Assert.True(G.playerInfo.isFirst);

		// both fail: one level down, never below 0
		Assert.Equal(GPGSManager.PVP_STATE.READY_GAME, endRun(true, false, false, 2));
		Assert.Equal(1, G.pvpData.speedLevel);
		Assert.Equal(0, G.pvpData.playCount);
		endRun(true, false, false, 0);
		Assert.Equal(0, G.pvpData.speedLevel);
	}

	[Fact]
	public void TiersFollowLifetimeWinsInTheLobbyAndTierPopupAndRoomNamesGiveStableNumbers()
	{
		for (int wins = 0; wins <= 250; wins++)
		{
			int tier = G.getPvpTierLevel(wins);
			Assert.InRange(tier, 1, 15);
			Assert.True(G.getPvpTierMaxExp(tier) <= wins);
			if (tier < 15) Assert.True(wins < G.getPvpTierMaxExp(tier + 1));
		}
		Assert.Equal(1, G.getPvpTierLevel(0));
		Assert.Equal(15, G.getPvpTierLevel(G.getPvpTierMaxExp(15)));

		string dir = TestHost.NewSaveDir();
		int nextNeed = G.getPvpTierMaxExp(5);
		File.WriteAllLines(Path.Combine(dir, "savedata.txt"), new[] { "PVP_WIN_COUNT=" + G.getPvpTierMaxExp(4) });
		TestHost.Start();
		TestHost.Step(2f);
		TestHost.Click("MainUIManager.onSelectPvpButton");
		Assert.Contains("pvpWorldPanel/iconTier : ui_pvp_level4", TestHost.Show());
		TestHost.Click("PvpPopupManager.onSelectPvpTierPopupButton");
		Assert.Equal(G.getPvpTierMaxExp(4) + "/" + nextNeed, TestHost.Label("nowTierLabel"));
		Assert.Contains("nextTierIcon : ui_pvp_level5", TestHost.Show());

		// a friend room name gives the same room number on both copies; order and length matter
		Assert.Equal(G.textToUInt("train room"), G.textToUInt("train room"));
		Assert.NotEqual(G.textToUInt("ab"), G.textToUInt("ba"));
		Assert.NotEqual(G.textToUInt("room"), G.textToUInt("room1"));
		Assert.NotEqual(G.textToUInt(""), G.textToUInt("a"));
	}
}
