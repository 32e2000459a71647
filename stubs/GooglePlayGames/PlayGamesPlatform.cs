// Stand-in for the play-games service's platform (GooglePlayGames.PlayGamesPlatform): sign-in,
// achievements, leaderboards and the real-time rooms. Sign-in succeeds with the player name and
// id from GAME_PLAYER_NAME / GAME_PLAYER_ID (defaults "Player" / "player-1"); achievement and score
// reports are recorded and logged and answer true; the service's screens log that they opened.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		private static PlayGamesPlatform _instance;

		private string _userName = string.Empty;
		private string _id = string.Empty;
		private readonly Dictionary<string, double> _achievementProgress = new Dictionary<string, double>();
		private readonly Dictionary<string, long> _leaderboardScores = new Dictionary<string, long>();

		public static PlayGamesPlatform Instance
		{
			get
			{
				if(_instance == null)	_instance = new PlayGamesPlatform();
				return _instance;
			}
		}

		/// <summary>
		/// Only logs the setting; the real call sets up the client with this configuration.
		/// </summary>
		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			Debug.Log("PLAY GAMES INITIALIZE saved games = " + configuration.EnableSavedGames);
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			Debug.Log("PLAY GAMES ACTIVATED");
			return Instance;
		}

		public RealTimeMultiplayerClient RealTime { get; } = new RealTimeMultiplayerClient();

		// What was reported, by achievement and by leaderboard.
		public IReadOnlyDictionary<string, double> AchievementProgress { get { return _achievementProgress; } }

		public ILocalUser localUser { get { return this; } }
		public string userName { get { return _userName; } }
		public string id { get { return _id; } }

		/// <summary>
		/// Always answers true with names from the environment, unlike the real service, which
		/// signs the player in and can fail.
		/// </summary>
		public void Authenticate(Action<bool> callback)
		{
			_userName = _setting("GAME_PLAYER_NAME", "Player");
			_id = _setting("GAME_PLAYER_ID", "player-1");
			Debug.Log("PLAY GAMES SIGNED IN " + _userName + " (" + _id + ")");
			if(callback != null)	callback(true);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			double before;
			_achievementProgress.TryGetValue(achievementID, out before);
			_achievementProgress[achievementID] = Math.Max(before, progress);
			Debug.Log("PLAY GAMES ACHIEVEMENT " + achievementID + " = " + progress);
			if(callback != null)	callback(true);
		}

		/// <summary>
		/// Keeps the score locally and answers true without sending it anywhere.
		/// </summary>
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			long best;
			if(!_leaderboardScores.TryGetValue(board, out best) || score > best)	_leaderboardScores[board] = score;
			Debug.Log("PLAY GAMES SCORE " + board + " = " + score);
			if(callback != null)	callback(true);
		}

		/// <summary>
		/// Only logs; the real call opens the achievements screen.
		/// </summary>
		public void ShowAchievementsUI()
		{
			Debug.Log("PLAY GAMES ACHIEVEMENTS OPENED");
		}

		public void ShowLeaderboardUI(string leaderboardID)
		{
			long best;
			string scoreText = _leaderboardScores.TryGetValue(leaderboardID, out best) ? best.ToString() : "none";
			Debug.Log("PLAY GAMES LEADERBOARD OPENED " + leaderboardID + " (best " + scoreText + ")");
		}

		private static string _setting(string name, string defaultValue)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? defaultValue : value;
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public bool EnableSavedGames { get; private set; }

		public class Builder
		{
			private bool _enableSavedGames;

			public Builder EnableSavedGames()
			{
				_enableSavedGames = true;
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration() { EnableSavedGames = _enableSavedGames };
			}
		}
	}
}
