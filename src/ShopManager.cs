using UnityEngine;
using System;

/// <summary>
/// Dash ticket shop. It shows the tickets held and the ticket packs; the packs are in-app items
/// bought on the phone, whose purchase message refreshes this screen. A watched video gives one
/// ticket. Closing calls the callback given on opening (a dash waiting for tickets runs from it).
/// </summary>
public class ShopManager : MonoBehaviour
{
	public enum SHOP_ITEM_TYPE
	{
		START_DASH,
	}

	public UILabel		ticketLabel;
	public UILabel		item1Label;
	public UILabel		item2Label;
	public UILabel		item3Label;
	public GameObject	videoButton;

	private Action			_completeCloseShop;

	#region POPUP
	void OnEnable()
	{
		if(!GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.SHOP))
		{
			GameData.getInstance().popupTypeList.Add(GameData.POPUP_TYPE.SHOP);
		}
	}

	void OnDisable()
	{
		if(GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.SHOP))
		{
			GameData.getInstance().popupTypeList.Remove(GameData.POPUP_TYPE.SHOP);
		}
		if(GameData.getInstance().completePurchaseItem == (Action)_updateShop)
		{
			GameData.getInstance().completePurchaseItem = null;
		}
	}
	#endregion

	#region PUBLIC_FUNCTION

	/// <summary>
	/// START_DASH, the one kind of item here, lists the dash ticket packs.
	/// </summary>
	public void initShop(SHOP_ITEM_TYPE itemType, Action completeCloseShop)
	{
		_completeCloseShop = completeCloseShop;

		item1Label.text = "x" + GameData.getInstance().ITEM_DASH_TICKET_1;
		item2Label.text = "x" + GameData.getInstance().ITEM_DASH_TICKET_2;
		item3Label.text = "x" + GameData.getInstance().ITEM_DASH_TICKET_3;

		// A purchase completed on the phone while the shop is open refreshes the ticket count.
		GameData.getInstance().completePurchaseItem = _updateShop;
		_updateShop();
	}

	public void onSelectVideo()
	{
		AnalyticsManager.getInstance().sendFirebase(AnalyticsManager.ANALYTICS_CATEGORY.ads, AnalyticsManager.ANALYTICS_ACTION.video, AnalyticsManager.ANALYTICS_LABEL.ticket_shop);
		AnalyticsManager.getInstance().sendGoogleAnalytics(AnalyticsManager.ANALYTICS_CATEGORY.ads, AnalyticsManager.ANALYTICS_ACTION.video, AnalyticsManager.ANALYTICS_LABEL.ticket_shop);
		GameData.getInstance().showVideoAds(_completeShowVideo);
	}

	public void onSelectClose()
	{
		gameObject.SetActive(false);

		Action completeCloseShop = _completeCloseShop;
		_completeCloseShop = null;
		if(completeCloseShop != null)
		{
			completeCloseShop();
		}
	}

	#endregion

	#region PRIVATE_FUNCTION

	private void _updateShop()
	{
		ticketLabel.text = GameData.getInstance().playData.dashTicket.ToString();
		videoButton.SetActive(GameData.getInstance().getIsReadyVideo());
	}

	private void _completeShowVideo(bool isComplete)
	{
		if(!isComplete) return;

		GameData.getInstance().playData.dashTicket ++;
		SaveData.getInstance().setData(SaveData.SAVE_DATA.DASH_TICKET, GameData.getInstance().playData.dashTicket.ToString());
		SaveData.getInstance().updateSaveData();
		_updateShop();
	}

	#endregion
}
