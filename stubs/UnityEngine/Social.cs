// Stand-in for the engine's social API (Social, ISocialPlatform, ILocalUser), which a play-games platform plugs into.
// Members the game calls, which a platform implements:
//   ISocialPlatform: localUser, ReportProgress(string achievementID, double progress, Action<bool>),
//                    ReportScore(long score, string board, Action<bool>), ShowAchievementsUI()
//   ILocalUser:      Authenticate(Action<bool>), userName, id
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
		string userName { get; }
		string id { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowAchievementsUI();
	}

	/// <summary>The engine's own platform when no service is activated: there is no account to sign in to, so everything fails.</summary>
	public sealed class Local : ISocialPlatform, ILocalUser
	{
		public ILocalUser localUser { get { return this; } }
		public string userName { get { return ""; } }
		public string id { get { return ""; } }
		public void Authenticate(Action<bool> callback) { Debug.Log("social: no platform to sign in to"); callback?.Invoke(false); }
		public void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback?.Invoke(false); }
		public void ReportScore(long score, string board, Action<bool> callback) { callback?.Invoke(false); }
		public void ShowAchievementsUI() { Debug.Log("social: no platform for achievements"); }
	}
}

namespace UnityEngine
{
	/// <summary>Forwards to the active platform (set by the service's Activate).</summary>
	public static class Social
	{
		static ISocialPlatform _active;

		public static ISocialPlatform Active { get { return _active ?? (_active = new Local()); } set { _active = value; } }
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
	}
}
