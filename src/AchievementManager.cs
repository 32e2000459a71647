/*
 * Reports achievements and leaderboard scores through Unity's Social API and the Google Play Games
 * plugin, and opens their built-in screens. A lazily created single instance is reached through
 * getInstance. setAchievement asks GPGSManager whether the player is signed in and, if not, asks
 * the main game to start a login instead of reporting. setScore and the two show methods call
 * straight through without that check.
 */
using UnityEngine;
using GooglePlayGames;

public class AchievementManager
{
	/// <summary>
	/// Created on the first getInstance call and kept for the rest of the process; nothing ever
	/// resets it.
	/// </summary>
	private static AchievementManager _achievementManager = null;
	
	public static AchievementManager getInstance()
	{
		if (_achievementManager ==  null)
		{
			_achievementManager = new AchievementManager();
		}
			
		return _achievementManager;
	}
	
	public void setAchievement(GameData.ACHIEVEMENT_TYPE type)
	{
		string achievementID = string.Empty;
		
		// When signed out, nothing is reported and the achievement is not remembered, only a login
		// is started, so the caller must call again after login succeeds to record it.
		if (GPGSManager.getInstance().isLoginGPGS)
		{
			// An enum value with no case leaves achievementID empty, yet it is still passed to
			// ReportProgress.
			switch(type)
			{
			case GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_1:
				achievementID = "ACHIEVEMENT_ID_1";
				break;
			case GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_2:
				achievementID = "ACHIEVEMENT_ID_2";
				break;
			case GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_3:
				achievementID = "ACHIEVEMENT_ID_3";
				break;
			case GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_4:
				achievementID = "ACHIEVEMENT_ID_4";
				break;
			case GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_5:
				achievementID = "ACHIEVEMENT_ID_5";
				break;
			case GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_6:
				achievementID = "ACHIEVEMENT_ID_6";
				break;
			case GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_7:
				achievementID = "ACHIEVEMENT_ID_7";
				break;
			case GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_8:
				achievementID = "ACHIEVEMENT_ID_8";
				break;
			case GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_9:
				achievementID = "ACHIEVEMENT_ID_9";
				break;
			case GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_10:
				achievementID = "ACHIEVEMENT_ID_10";
				break;
			case GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_11:
				achievementID = "ACHIEVEMENT_ID_11";
				break;
			case GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_12:
				achievementID = "ACHIEVEMENT_ID_12";
				break;
			case GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_13:
				achievementID = "ACHIEVEMENT_ID_13";
				break;
			case GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_14:
				achievementID = "ACHIEVEMENT_ID_14";
				break;
			case GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_15:
				achievementID = "ACHIEVEMENT_ID_15";
				break;
			case GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_16:
				achievementID = "ACHIEVEMENT_ID_16";
				break;
			case GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_17:
				achievementID = "ACHIEVEMENT_ID_17";
				break;
			case GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_18:
				achievementID = "ACHIEVEMENT_ID_18";
				break;
			case GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_19:
				achievementID = "ACHIEVEMENT_ID_19";
				break;
			case GameData.ACHIEVEMENT_TYPE.ACHIEVEMENT_20:
				achievementID = "ACHIEVEMENT_ID_20";
				break;
			}
			
			// Progress 100 is the top of the Social API's 0 to 100 scale, so each report marks the
			// achievement fully complete; the result of the callback is ignored.
			Social.ReportProgress(achievementID, 100, (bool isSuccess) => {});
		}
		else
		{
			GameData.getInstance().getMainGame().tryGPGSLogin();
		}
	}
	
	public void setScore(int score)
	{
		string key = "LEADERBOARD_ID";
		Debug.Log("LEADER BOARD SET SCORE = " + score);
		// Sent even when signed out, unlike setAchievement.
		Social.ReportScore(score, key, (bool isSuccess) => 
		{
			Debug.Log("LEADER BOARD SET SCORE SUCCESS");
		});
	}
	
	public void showAchievement()
	{
		Social.ShowAchievementsUI();
	}
	
	public void showLeaderboard()
	{
		string key = "LEADERBOARD_ID";
		
		GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(key);
	}
}
