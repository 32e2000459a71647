/*
 * Runs the settings popup. Each switch handler flips its flag in GameData's configInfo, saves it
 * through updateOnOff and applies it right away: music starts or stops, and turning vibration on
 * vibrates once. It then redraws all three switch sprites from configInfo. OnEnable and OnDisable
 * keep SETTING in the shared popupTypeList while the popup is shown, and initSettingPopup draws
 * the switches and remove-ads buttons from the stored state on opening.
 */
using UnityEngine;

/// <summary>
/// Settings popup: BGM, sound and vibration switches (saved through updateOnOff and applied at
/// once) and the remove-ads state.
/// </summary>
public class SettingManager : MonoBehaviour
{
	public UISprite		bgmButton;
	public UISprite		soundButton;
	public UISprite		vibrationButton;
	public GameObject	removeAdsButton;
	public GameObject	removeAdsComplete;

	private const string ON_SPRITE = "ui_setting_on";
	private const string OFF_SPRITE = "ui_setting_off";

	#region POPUP
	void OnEnable()
	{
		// The check keeps this popup from adding SETTING to the list twice.
		if(!GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.SETTING))
		{
			GameData.getInstance().popupTypeList.Add(GameData.POPUP_TYPE.SETTING);
		}
	}

	void OnDisable()
	{
		if(GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.SETTING))
		{
			GameData.getInstance().popupTypeList.Remove(GameData.POPUP_TYPE.SETTING);
		}
	}
	#endregion

	#region PUBLIC_FUNCTION

	public void initSettingPopup()
	{
		_updateSwitches();
		updateRemoveAds();
	}

	/// <summary>
	/// Shows the remove-ads button only while ads are still on.
	/// </summary>
	public void updateRemoveAds()
	{
		bool isRemoveAds = GameData.getInstance().onOffDic[GameData.ONOFF_ID.IS_REMOVE_ADS];
		removeAdsButton.SetActive(!isRemoveAds);
		removeAdsComplete.SetActive(isRemoveAds);
	}

	public void onSelectBGM()
	{
		// The new value is the flip of configInfo, so configInfo must already hold the stored
		// state; updateOnOff then saves this same value.
		bool isOn = !GameData.getInstance().configInfo.isOnBGM;
		GameData.getInstance().configInfo.isOnBGM = isOn;
		GameData.getInstance().updateOnOff(GameData.ONOFF_ID.IS_ON_BGM, isOn, true);

		if(isOn)
			GameData.getInstance().getMainGame().playBGM();
		else
			GameData.getInstance().getMainGame().stopBGM();

		_updateSwitches();
	}

	public void onSelectSound()
	{
		bool isOn = !GameData.getInstance().configInfo.isOnSound;
		GameData.getInstance().configInfo.isOnSound = isOn;
		GameData.getInstance().updateOnOff(GameData.ONOFF_ID.IS_ON_SOUND, isOn, true);
		_updateSwitches();
	}

	/// <summary>
	/// Turning vibration on vibrates once, so the player feels the choice.
	/// </summary>
	public void onSelectVibration()
	{
		bool isOn = !GameData.getInstance().configInfo.isOnVibrator;
		GameData.getInstance().configInfo.isOnVibrator = isOn;
		GameData.getInstance().updateOnOff(GameData.ONOFF_ID.IS_ON_VIBRATOR, isOn, true);

		if(isOn)
			Handheld.Vibrate();

		_updateSwitches();
	}

	public void onSelectClose()
	{
		// Hiding the object fires OnDisable, which takes SETTING off popupTypeList.
		gameObject.SetActive(false);
	}

	#endregion

	#region PRIVATE_FUNCTION

	/// <summary>
	/// All three sprites are redrawn on every change, which keeps them in step with configInfo
	/// whichever switch moved.
	/// </summary>
	private void _updateSwitches()
	{
		bgmButton.spriteName = GameData.getInstance().configInfo.isOnBGM ? ON_SPRITE : OFF_SPRITE;
		soundButton.spriteName = GameData.getInstance().configInfo.isOnSound ? ON_SPRITE : OFF_SPRITE;
		vibrationButton.spriteName = GameData.getInstance().configInfo.isOnVibrator ? ON_SPRITE : OFF_SPRITE;
	}

	#endregion
}
