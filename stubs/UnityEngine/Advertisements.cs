// Stand-in for the engine's video ads (UnityEngine.Advertisements): ready once initialized; a shown ad is watched to the end.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool isInitialized { get; private set; }
		public static bool isShowing { get; private set; }

		public static void Initialize(string gameId)
		{
			isInitialized = true;
			Debug.Log("ads: initialized (" + gameId + ")");
		}

		public static bool IsReady(string placementId = null) { return isInitialized && !isShowing; }

		/// <summary>The ad plays during this frame; on the next frame it is closed and the callback hears Finished (Failed when not ready).</summary>
		public static void Show(string placementId = null, ShowOptions showOptions = null)
		{
			Action<ShowResult> callback = showOptions?.resultCallback;
			if (!IsReady(placementId))
			{
				Debug.Log("ads: not ready");
				EngineHost.RunNextFrame(() => callback?.Invoke(ShowResult.Failed));
				return;
			}
			isShowing = true;
			Debug.Log("ads: showing " + (placementId ?? "video"));
			EngineHost.RunNextFrame(() =>
			{
				isShowing = false;
				Debug.Log("ads: watched to the end");
				callback?.Invoke(ShowResult.Finished);
			});
		}

		internal static void ResetState() { isInitialized = false; isShowing = false; }
	}
}
