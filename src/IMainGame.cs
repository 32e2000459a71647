/*
 * Declares the UI, game, sound and Play Games calls that screens and objects make on the main
 * game, grouped by region; the interface holds no state and sets no order of calls itself.
 */
using System;
using UnityEngine;

/// <summary>
/// What the screens and objects reach of the main game through GameData.getMainGame().
/// MainGame implements it.
/// </summary>
public interface IMainGame
{
	#region UI

	GameObject getMainUI(GameData.MAIN_UI mainUI);
	void updateMainTitle();
	/// <summary>
	/// The defaults declared here are the ones used by any call made through this interface,
	/// whatever defaults the implementing class declares: onNo null, connectText "connect",
	/// showTime -1 and completeShowTime null.
	/// </summary>
	void showPopup(PopupManager.POPUP_TYPE popupType, string text, Action onYes, Action onNo = null);
	void showConnectPanel(string connectText = "connect", float showTime = -1, Action completeShowTime = null);
	void hideConnectPanel();
	void showCoinShop(Action closeCoinShop = null);
	void showGemShop(Action closeGemShop = null);
	void showShop(Action completeCloseShop);
	void showUnlockPopup(GameData.UNLOCK_TYPE unlockType, GameData.TRAIN_ID? trainID, GameData.TAIL_ID? tailID, GameData.MAP_ID? mapID, Action onClosePopup);
	void showRewardPopup(GameData.REWARD_TYPE rewardType, int count);
	void showResultPopup();
	void activeMissionNew(bool isNew);
	void hideBonusPanel();
	void showInterstitial();
	void removeAds();

	#endregion

	#region GAME

	void startGame();
	int getScore();
	void playCountAnimation();
	void removeGameObject();
	void updateBgTileList(GameData.MAP_ID mapID, bool isOff = false);
	/// <summary>
	/// Takes float positions, unlike the int cell setter on HeroManager.
	/// </summary>
	void setHeroPosition(float posX, float posY);
	void setGameCameraMove(bool isEnable);
	void initGameCamera();

	#endregion

	#region SOUND

	void playBGM();
	void stopBGM();
	void playSound(string fileName);
	void playBuySound();
	void playGameOverSound();
	void playClearSound();

	#endregion

	#region PLAY_GAMES

	void initGPGSLogin();
	void tryGPGSLogin();
	void setActiveGPGS(bool isActive);
	void runEnemyDropAction();

	#endregion
}
