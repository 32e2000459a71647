using UnityEngine;

/// <summary>
/// Lazy singleton bridging to the phone's native side: message boxes, Google Analytics and
/// interstitial ads. Off the phone each call is written to the log.
/// </summary>
public class PluginManager
{
	private static PluginManager _pluginManager;

	public static PluginManager getInstance()
	{
		if(_pluginManager == null)
		{
			_pluginManager = new PluginManager();
		}
		return _pluginManager;
	}

	#region public methods.
	public void showMessageBox(string message)
	{
		Debug.Log("PLUGIN MESSAGE BOX = " + message);
	}

	public void sendGoogleAnalytics(string category, string action, string label)
	{
		Debug.Log("PLUGIN GOOGLE ANALYTICS = " + category + " / " + action + " / " + label);
	}

	public void showInterstitial()
	{
		Debug.Log("PLUGIN SHOW INTERSTITIAL");
	}
	#endregion
}
