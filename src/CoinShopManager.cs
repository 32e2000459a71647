/*
 * Runs the coin shop popup, where gems are exchanged for coins. Awake builds a fixed list of packs
 * and Start places one cell per pack. onSelectItem checks the gem balance and either asks for
 * confirmation, whose yes answer runs _completeBuyCoin with the index kept in _selectedItemIndex,
 * or opens the gem shop. The coin and gem labels are refreshed after each change, and closing runs
 * an optional callback set by initCoinShop.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
/// <summary>
/// Coin shop manager.
/// </summary>
public class CoinShopManager : MonoBehaviour 
{
	public GameObject	cellPrefab;
	public GameObject	shopBg;
	public UILabel	 	coinLabel;
	public UILabel	 	gemLabel;

	private int			_selectedItemIndex;

	private Action		_closeCoinShop;

	private List<CoinShopItemInfo> _itemList = new List<CoinShopItemInfo>();

	#region CLASS_COIN_SHOP_ITEM

	public class CoinShopItemInfo
	{
		#region PRIVATE_VARIABLE

		private string _iconName;
		private int _price;
		private int	_amount;
		private int	_bonus;

		#endregion

		#region PROPERTY

		public string iconName
		{
			get { return _iconName; }
		}

		public int price
		{
			get { return _price; }
		}

		public int amount
		{
			get { return _amount; }
		}

		public int bonus
		{
			get { return _bonus; }
		}

		#endregion


		#region CONSTRUCTOR

		public CoinShopItemInfo(string iconName, int price, int amount, int bonus)
		{
			_iconName = iconName;
			_price = price;
			_amount = amount;
			_bonus = bonus;
		}

		#endregion
	}

	#endregion

	#region UNITY_FUNCTION

	void Awake() 
	{
		// Each pack lists its icon, gem price, coins given and bonus. For example, the second pack
		// costs 200 gems and gives 3700 coins.
		_itemList.Add(new CoinShopItemInfo("ui_shop_coin1", 90, 1500, 0));
		_itemList.Add(new CoinShopItemInfo("ui_shop_coin2", 200, 3700, 10));
		_itemList.Add(new CoinShopItemInfo("ui_shop_coin3", 500, 9900, 20));
	}

	// Use this for initialization
	void Start () 
	{	
		_updateGemCoinLabel();
		for(int i = 0; i < _itemList.Count; i++)
		{
			CoinShopItemInfo itemInfo = _itemList[i];

			GameObject obj = Instantiate(cellPrefab);
			obj.transform.parent = shopBg.transform;
			obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			// Cells stack downward 43 units apart starting at 27, so the three packs sit at y 27,
			// -16 and -59.
			obj.transform.localPosition = new Vector3(0.0f, 27.0f - 43.0f*i, 0.0f);
		}
	}

	private void _updateGemCoinLabel()
	{
		coinLabel.text = GameData.getInstance().playData.coinCount.ToString();
		gemLabel.text = GameData.getInstance().playData.gemCount.ToString();
	}
	
	public void initCoinShop(Action closeCoinShop = null)
	{
		_closeCoinShop = closeCoinShop;
		_updateGemCoinLabel();
	}

	void OnEnable() 
	{
		if(!GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.COIN_SHOP))
		{
			GameData.getInstance().popupTypeList.Add(GameData.POPUP_TYPE.COIN_SHOP);
		}
		Debug.Log("COIN SHOP POPUP ENABLE");
	}

	void OnDisable() 
	{
		if(GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.COIN_SHOP))
		{
			GameData.getInstance().popupTypeList.Remove(GameData.POPUP_TYPE.COIN_SHOP);
		}
		Debug.Log("COIN SHOP POPUP DISABLE");
	}

	#endregion

	#region PUBLIC_FUNCTION

	/// <summary>
	/// itemIndex must be a valid pack index. The index is kept in a field because the confirmation
	/// popup calls _completeBuyCoin without arguments.
	/// </summary>
	public void onSelectItem(int itemIndex)
	{
		int price = _itemList[itemIndex].price;

		if(GameData.getInstance().playData.gemCount >= price)
		{
			_selectedItemIndex = itemIndex;
			GameData.getInstance().getMainGame().showPopup(PopupManager.POPUP_TYPE.YESNO, LanguageManager.getInstance().getIsBuy(), _completeBuyCoin);
		}
		else
		{
			GameData.getInstance().getMainGame().showGemShop(_updateGemCoinLabel);
		}
	}

	private void _completeBuyCoin()
	{
		GameData.getInstance().getMainGame().playBuySound();
		int price = _itemList[_selectedItemIndex].price;
		int amount = _itemList[_selectedItemIndex].amount;
		
		// The balances change only here, after the player confirms: coins rise by the pack's
		// amount and gems fall by its price.
		GameData.getInstance().playData.coinCount = GameData.getInstance().playData.coinCount + amount;
		GameData.getInstance().playData.gemCount = GameData.getInstance().playData.gemCount - price;
		GameData.getInstance().updateCoinCount(false);
		GameData.getInstance().updateGemCount(true);

		_updateGemCoinLabel();
	}

	/// <summary>
	/// Deactivating the object also fires OnDisable, which removes the shop from the list of open
	/// popups.
	/// </summary>
	public void onSelectClose()
	{
		if(_closeCoinShop != null)
			_closeCoinShop();

		GameData.getInstance().getMainGame().getMainUI(GameData.MAIN_UI.MAIN).GetComponent<MainUIManager>().updateCoinCount();
		gameObject.SetActive(false);
	}

	#endregion

}
