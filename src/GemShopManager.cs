using UnityEngine;
using System;

/// <summary>
/// Gem shop. It shows the gems and coins held and the gem packs; the packs are in-app items bought
/// on the phone, whose purchase message refreshes this screen. Closing calls the callback given on
/// opening.
/// </summary>
public class GemShopManager : MonoBehaviour
{
	public UILabel		gemLabel;
	public UILabel		coinLabel;

	private Action		_closeGemShop;

	#region POPUP
	/// <summary>
	/// The main menu opens this shop by activating it without initGemShop, so the counts and the
	/// purchase refresh are set up here.
	/// </summary>
	void OnEnable()
	{
		if(!GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.GEM_SHOP))
		{
			GameData.getInstance().popupTypeList.Add(GameData.POPUP_TYPE.GEM_SHOP);
		}
		GameData.getInstance().completePurchaseItem = _updateGemShop;
		_updateGemShop();
	}

	void OnDisable()
	{
		if(GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.GEM_SHOP))
		{
			GameData.getInstance().popupTypeList.Remove(GameData.POPUP_TYPE.GEM_SHOP);
		}
		if(GameData.getInstance().completePurchaseItem == (Action)_updateGemShop)
		{
			GameData.getInstance().completePurchaseItem = null;
		}
	}
	#endregion

	#region PUBLIC_FUNCTION

	public void initGemShop(Action closeGemShop)
	{
		_closeGemShop = closeGemShop;
		_updateGemShop();
	}

	public void onSelectClose()
	{
		gameObject.SetActive(false);

		Action closeGemShop = _closeGemShop;
		_closeGemShop = null;
		if(closeGemShop != null)
		{
			closeGemShop();
		}
		GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN).GetComponent<MainUIManager>().updateGemCount();
	}

	#endregion

	#region PRIVATE_FUNCTION

	private void _updateGemShop()
	{
		gemLabel.text = GameData.getInstance().playData.gemCount.ToString();
		coinLabel.text = GameData.getInstance().playData.coinCount.ToString();
	}

	#endregion
}
