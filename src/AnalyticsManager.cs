/*
 * Forwards analytics events to Google Analytics through PluginManager and to Firebase Analytics.
 * The public overloads turn enum arguments into their member names with ToString, so renaming an
 * enum member changes the text that is sent, while string arguments pass through untouched. Each
 * overload funnels into one private sender per back end, reached through a lazily created single
 * instance.
 */
using UnityEngine;

public class AnalyticsManager
{
	public enum ANALYTICS_CATEGORY
	{
		ads,
		coin_use,
		score,
		attendance_total,
		attendance_train,
		stage,
		pvp,
		pvp_level,
	}
	
	public enum ANALYTICS_ACTION
	{
		video,
		coin_train,
		coin_tail,
		coin_continue,
		best,
		total,
		level,
		pvp_connect,
		pvp_result,
		pvp_level_easy,
		pvp_level_normal,
		pvp_level_hard,
	}
	
	public enum ANALYTICS_LABEL
	{
		ticket_shop,
		continue_popup,
		result_popup,
		mission,
		result_bonus,
		pvp_overtime,
		pvp_clear,
		pvp_failed,
	}
	
	private static AnalyticsManager _analyticsManager;
	
	public static AnalyticsManager getInstance()
	{
		if (_analyticsManager == null)
		{
			_analyticsManager = new AnalyticsManager();
		}
		return _analyticsManager;
	}
	
	private void _sendGoogleAnalytics(string category, string action, string label)
	{
		PluginManager.getInstance().sendGoogleAnalytics(category, action, label);
	}
	
	public void sendGoogleAnalytics(ANALYTICS_CATEGORY category, ANALYTICS_ACTION action, ANALYTICS_LABEL label)
	{
		_sendGoogleAnalytics(category.ToString(), action.ToString(), label.ToString());
	}
	
	public void sendGoogleAnalytics(ANALYTICS_CATEGORY category, ANALYTICS_ACTION action, string label)
	{
		_sendGoogleAnalytics(category.ToString(), action.ToString(), label);
	}
	
	public void sendGoogleAnalytics(ANALYTICS_CATEGORY category, string action, string label)
	{
		_sendGoogleAnalytics(category.ToString(), action, label);
	}
	
	private void _sendFirebase(string category, string action, string label)
	{
		// Firebase gets the category as the event name and one parameter named by the action whose
		// value is the label; for example, (score, best, "120") logs event "score" with best =
		// "120".
		Firebase.Analytics.Parameter[] param = new Firebase.Analytics.Parameter[] {
			new Firebase.Analytics.Parameter(
				action, label)
		};
		
		Firebase.Analytics.FirebaseAnalytics.LogEvent(category, param);
	}
	
	public void sendFirebase(ANALYTICS_CATEGORY category, ANALYTICS_ACTION action, ANALYTICS_LABEL label)
	{
		_sendFirebase(category.ToString(), action.ToString(), label.ToString());
	}
	
	public void sendFirebase(ANALYTICS_CATEGORY category, ANALYTICS_ACTION action, string label)
	{
		_sendFirebase(category.ToString(), action.ToString(), label);
	}
}
