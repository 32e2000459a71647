/*
 * Handles single-string messages for startup and in-app purchases. StartGame sets the language and
 * user id and updates the main screen. Purchase results arrive as JSON and go through
 * _checkVerification to RequestServer for a receipt check with an 8 second timeout;
 * HandleOnHttpRequest grants the item when the server answers. Both the timeout path and the
 * response path write RequestServer.isProvideDic, which guards grants per request id, and
 * _verificationTimeout holds the pending timeout so that a response can cancel it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class NativeConnect : MonoBehaviour
{
	private bool _isRegisterVerificationHandler;
	private Coroutine _verificationTimeout;
	
	#region base methods.
	private void StartGame(string uuid)
	{
		SystemLanguage language = Application.systemLanguage;
		
		// The language is set before the title and the attendance popup are updated.
		LanguageManager.getInstance().setLanguage(language);
		GameData.getInstance().uuid = uuid;
		
		Debug.Log("LANGUAGE = " + language);
		GameData.getInstance().getMainGame().updateMainTitle();
		GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN).GetComponent<MainUIManager>().showAttendPopup();
		
		GameData.getInstance().playData.interstitialStartTime = Time.time;
		
		AnalyticsManager.getInstance().sendGoogleAnalytics(AnalyticsManager.ANALYTICS_CATEGORY.score, AnalyticsManager.ANALYTICS_ACTION.best, GameData.getInstance().getBestScoreText(GameData.getInstance().playData.bestScore));
		AnalyticsManager.getInstance().sendGoogleAnalytics(AnalyticsManager.ANALYTICS_CATEGORY.score, AnalyticsManager.ANALYTICS_ACTION.total, GameData.getInstance().getTotalScoreText(GameData.getInstance().playData.totalScore));
	}
	
	private void IsInstallInfiniteStaircase(string isInstall)
	{
		// Convert.ToBoolean accepts only "True" or "False" in any letter case, returns false for
		// null, and throws FormatException for anything else.
		GameData.getInstance().isInstallInfiniteStaircase = System.Convert.ToBoolean(isInstall);
	}
	
	private void lockVideoAd(string requestData)
	{
	}
	
	private void isLoadedVideoAd(string isLoaded)
	{
	}
	
	private void completeVideoAd(string isComplete)
	{
	}
	
	private void resumePurchaseItem(string resultData)
	{
		Debug.Log("PROMO CODE RESTORE PURCHASE = " + resultData);
		// A restore shows the connect panel while verifying; the response handler or the timeout
		// hides it later.
		GameData.getInstance().getMainGame().showConnectPanel("connect", -1f, null);
		_checkVerification(resultData);
	}
	
	private void completePurchaseItem(string resultData)
	{
		Debug.Log("INAPP COMPLETE PURCHASE ITEM = " + resultData);
		_checkVerification(resultData);
	}
	
	private void restoreItem(string resultData)
	{
		// Any restore grants REMOVE_ADS regardless of resultData, and because it is a restore it
		// skips the purchase-complete message.
		_provideItem(GameData.INAPP_ID.REMOVE_ADS, true);
	}
	
	private void failedPurchaseItem(string resultData)
	{
		PluginManager.getInstance().showMessageBox(LanguageManager.getInstance().getTranslateMessage(GameData.TRANSLATE_MESSAGE_TYPE.PURCHASE_FAILED));
		GameData.getInstance().getMainGame().hideConnectPanel();
	}
	
	private void restoreEmpty(string resultData)
	{
		PluginManager.getInstance().showMessageBox(LanguageManager.getInstance().getTranslateMessage(GameData.TRANSLATE_MESSAGE_TYPE.RESTORE_EMPTY));
		GameData.getInstance().getMainGame().hideConnectPanel();
	}
	
	private void _checkVerification(string resultData)
	{
		// The flag keeps HandleOnHttpRequest subscribed once; a second subscription would run it
		// twice per response.
		if(!_isRegisterVerificationHandler)
		{
			Singleton<RequestServer>.Instance.OnHttpRequestVerification += HandleOnHttpRequest;
			_isRegisterVerificationHandler = true;
		}
		
		// resultData must be a JSON object with itemIndex, receipt1 and receipt2; itemIndex is
		// read as text and converted to int.
		JsonData jsonData = JsonMapper.ToObject(resultData);
		
		int itemIndex = System.Convert.ToInt32(jsonData["itemIndex"].ToString());
		string receipt1 = jsonData["receipt1"].ToString();
		string receipt2 = jsonData["receipt2"].ToString();
		
		int requestID = Singleton<RequestServer>.Instance.requestInappReceipt(itemIndex, receipt1, receipt2);
		// The timeout starts after the request is sent and reports failure after 8 seconds unless
		// HandleOnHttpRequest stops it first.
		_verificationTimeout = StartCoroutine(checkConnectTime(8f, requestID));
	}
	
	private void _stopVerification(int requestID)
	{
		Debug.Log("PROMO CODE STOP VERIFICATION");
		// Works on the latest request id, verificationRequestID minus one. If that id is already
		// marked, the response was handled and nothing happens. Otherwise the id is marked so a
		// later successful response grants nothing, and a failure message is shown.
		int requestEndID = Singleton<RequestServer>.Instance.verificationRequestID - 1;
		if(Singleton<RequestServer>.Instance.isProvideDic.ContainsKey(requestEndID) && Singleton<RequestServer>.Instance.isProvideDic[requestEndID])
		{
			return;
		}
		
		Singleton<RequestServer>.Instance.isProvideDic[requestEndID] = true;
		GameData.getInstance().getMainGame().hideConnectPanel();
		PluginManager.getInstance().showMessageBox(LanguageManager.getInstance().getTranslateMessage(GameData.TRANSLATE_MESSAGE_TYPE.PURCHASE_FAILED));
	}
	
	private IEnumerator checkConnectTime(float fTime, int requestID)
	{
		float nowTime = 0f;
		
		while(true)
		{
			if(nowTime >= fTime)
			{
				_stopVerification(requestID);
				break;
			}
			nowTime += Time.deltaTime;
			yield return new WaitForFixedUpdate();
		}
	}
	
	private void _provideItem(GameData.INAPP_ID itemID, bool isRestoreItem = false)
	{
		GameData.getInstance().getMainGame().hideConnectPanel();
		Debug.Log("INAPP PROVIDE ITEM = " + itemID);
		
		// Each dash ticket pack adds its configured count to playData, writes the new total and
		// flushes the save.
		switch(itemID)
		{
			case GameData.INAPP_ID.GEM_1:
				break;
			case GameData.INAPP_ID.GEM_2:
			case GameData.INAPP_ID.GEM_3:
				break;
			case GameData.INAPP_ID.DASH_TICKET_1:
				GameData.getInstance().playData.dashTicket += GameData.getInstance().ITEM_DASH_TICKET_1;
				SaveData.getInstance().setData(SaveData.SAVE_DATA.DASH_TICKET, GameData.getInstance().playData.dashTicket.ToString());
				SaveData.getInstance().updateSaveData();
				break;
			case GameData.INAPP_ID.DASH_TICKET_2:
				GameData.getInstance().playData.dashTicket += GameData.getInstance().ITEM_DASH_TICKET_2;
				SaveData.getInstance().setData(SaveData.SAVE_DATA.DASH_TICKET, GameData.getInstance().playData.dashTicket.ToString());
				SaveData.getInstance().updateSaveData();
				break;
			case GameData.INAPP_ID.DASH_TICKET_3:
				GameData.getInstance().playData.dashTicket += GameData.getInstance().ITEM_DASH_TICKET_3;
				SaveData.getInstance().setData(SaveData.SAVE_DATA.DASH_TICKET, GameData.getInstance().playData.dashTicket.ToString());
				SaveData.getInstance().updateSaveData();
				break;
			case GameData.INAPP_ID.REMOVE_ADS:
				GameData.getInstance().updateOnOff(GameData.ONOFF_ID.IS_REMOVE_ADS, true, true);
				GameData.getInstance().getMainGame().removeAds();
				break;
		}
		
		// The optional completePurchaseItem callback runs for restores too; only the message is
		// skipped for them.
		if(GameData.getInstance().completePurchaseItem != null)	GameData.getInstance().completePurchaseItem();
		if(!isRestoreItem)	PluginManager.getInstance().showMessageBox(LanguageManager.getInstance().getTranslateMessage(GameData.TRANSLATE_MESSAGE_TYPE.PURCHASE_COMPLETE));
	}
	
	private void _provideItem(int requestID, GameData.INAPP_ID itemID)
	{
		// An id already marked true returns without granting. An id marked false is set true and
		// then granted. An id not yet in the dictionary is granted without being recorded.
		if(Singleton<RequestServer>.Instance.isProvideDic.ContainsKey(requestID))
		{
			if(Singleton<RequestServer>.Instance.isProvideDic[requestID])
			{
				return;
			}
			
			Singleton<RequestServer>.Instance.isProvideDic[requestID] = true;
		}
		
		Debug.Log("PROMO CODE INAPP PROVIDE ITEM = " + itemID);
		_provideItem(itemID);
	}
	
	private void HandleOnHttpRequest(int id, string resData)
	{
		// A response cancels the pending timeout first, so _stopVerification does not also fire
		// for this request.
		if(_verificationTimeout != null)
		{
			StopCoroutine(_verificationTimeout);
			_verificationTimeout = null;
		}
		
		Debug.Log("PROMO CODE INAPP RESPONSE DATA = " + resData);
		GameData.getInstance().getMainGame().hideConnectPanel();
		
		// An empty body counts as a failed connection; marking the id means nothing is granted for
		// it later.
		if(resData == string.Empty)
		{
			// Connect error.
			Singleton<RequestServer>.Instance.isProvideDic[id] = true;
			PluginManager.getInstance().showMessageBox(LanguageManager.getInstance().getTranslateMessage(GameData.TRANSLATE_MESSAGE_TYPE.PURCHASE_FAILED));
			return;
		}
		
		JsonData jsonData = JsonMapper.ToObject(resData);
		// Only error -1 means success; any other value, 0 for example, marks the id and shows a
		// failure.
		int isSuccess = System.Convert.ToInt32(jsonData["error"].ToString());
		
		if(isSuccess != -1)
		{
			Singleton<RequestServer>.Instance.isProvideDic[id] = true;
			PluginManager.getInstance().showMessageBox(LanguageManager.getInstance().getTranslateMessage(GameData.TRANSLATE_MESSAGE_TYPE.PURCHASE_FAILED));
			return;
		}
		
		int itemIndex = System.Convert.ToInt32(jsonData["itemIndex"].ToString());
		// The server's itemIndex is cast directly to INAPP_ID, so it must use the same numbering
		// as that enum.
		GameData.INAPP_ID itemID = (GameData.INAPP_ID)itemIndex;
		
		_provideItem(id, itemID);
	}
	#endregion
}
