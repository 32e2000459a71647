// The host's part of the engine: the game's one scene, built in code. A real scene file would
// carry these objects, their components and the slot lists; here they are made by hand, in the
// order the scripts rely on. The tests build the same scene through this class.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace GameHost
{
	public static class GameScene
	{
		public static MainGame mainGame { get; private set; }
		public static MainUIManager mainUI { get; private set; }
		public static Assembly gameAssembly { get { return typeof(MainGame).Assembly; } }

		// Destroys every object, clears the game's lazy singletons and seeds the random numbers.
		public static void Reset()
		{
			EngineHost.Reset();
			foreach (Type t in gameAssembly.GetTypes())
			{
				if (t.ContainsGenericParameters) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.FieldType == t && !f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
			}
			foreach (Type g in gameAssembly.GetTypes().Where(x => x.IsGenericTypeDefinition && x.GetGenericArguments().Length == 1))
			{
				// generic singletons (Singleton<T>): reset each closed type the game uses as its own base
				foreach (Type t in gameAssembly.GetTypes().Where(x => !x.ContainsGenericParameters && _closes(x, g)))
				{
					Type closed = g.MakeGenericType(t);
					foreach (FieldInfo f in closed.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
						if (f.FieldType == t && !f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
				}
			}
			int seed;
			UnityEngine.Random.InitState(int.TryParse(Environment.GetEnvironmentVariable("GAME_SEED"), out seed) ? seed : 1);
			mainGame = null;
			mainUI = null;
		}

		static bool _closes(Type t, Type g)
		{
			for (Type b = t.BaseType; b != null; b = b.BaseType)
				if (b.IsGenericType && b.GetGenericTypeDefinition() == g && b.GetGenericArguments()[0] == t) return true;
			return false;
		}

		// Builds the scene's root objects. Run after Reset; the first Step then runs every Start.
		public static MainGame Build()
		{
			new GameObject("Camera").AddComponent<UICamera>();

			// MainGame's Awake loads the save (SaveData.initSaveData) and reads its AudioSource.
			GameObject root = new GameObject("MainGame");
			root.AddComponent<AudioSource>();
			MainGame game = root.AddComponent<MainGame>();
			mainGame = game;

			new GameObject("NativeConnect").AddComponent<NativeConnect>();
			new GameObject("AndroidNative").AddComponent<AndroidNative>();

			game.GPGSProcess.SetActive(false);
			game.GPGSProcess.AddComponent<GPGSProcess>();

			// the in-game top bar holds the run's labels and buttons, hidden on the menus
			foreach (GameObject hud in new GameObject[] { game.gameTopNormal, game.gameTopStage,
				game.coinLabel.gameObject, game.infectionLabel.gameObject, game.tailGaugeBar.gameObject,
				game.gameTopMoveUI, game.gameTopSinglePanel, game.gameTopPvpPanel, game.dashPanel,
				game.dashButton, game.dashButtonBuy, game.dashButtonTicketPanel, game.dashButtonLock, game.powerDashButton,
				game.powerDashButtonTicketPanel, game.powerDashButtonBuy, game.speedLabel.gameObject, game.touchLabel.gameObject })
				hud.transform.SetParent(game.gameTopUI.transform, false);
			// the normal run's score, the stage number and the dash tickets lie on the panels that _initGame switches
			game.mainScoreLabel.transform.SetParent(game.gameTopNormal.transform, false);
			game.mainStageLabel.transform.SetParent(game.gameTopStage.transform, false);
			game.dashTicketLabel.transform.SetParent(game.dashPanel.transform, false);

			// components that must be there before anything asks for them; false = hidden at the start
			_add<MainTrainManager>(game.mainTrainPanel, true);
			_add<CameraMove>(game.gameCamera, true);
			_add<StationManager>(game.stationPanel, true);
			_add<StageResultAnimationManager>(game.stageResultAnimation, true);
			_add<ComboEffectManager>(game.comboAnimation, true);
			PvpGameUIManager pvpTop = _add<PvpGameUIManager>(game.gameTopPvpPanel, true);
			// the ready overlay holds its background, icon and labels; the rival-turn text holds its lit copy
			foreach (Component c in new Component[] { pvpTop.readyBg, pvpTop.readyIcon, pvpTop.readyLabel, pvpTop.readyStageLabel })
				c.transform.SetParent(pvpTop.readyPanel.transform, false);
			pvpTop.enemyTurnOn.transform.SetParent(pvpTop.enemyTurnPanel.transform, false);
			_add<PausePopupManager>(game.pausePopup, false);
			// the remove-ads button and its done mark, the missions' reward buttons are sprites
			SettingManager setting = _add<SettingManager>(game.settingPopup, false);
			setting.removeAdsButton.AddComponent<UISprite>().spriteName = "ui_setting_remove_ads";
			setting.removeAdsComplete.AddComponent<UISprite>().spriteName = "ui_setting_remove_ads_complete";
			MissionManager mission = _add<MissionManager>(game.missionPopup, false);
			foreach (GameObject button in new GameObject[] { mission.mission1RewardButton, mission.mission2RewardButton, mission.mission3RewardButton })
				button.AddComponent<UISprite>().spriteName = "ui_mission_reward";
			_add<CoinShopManager>(game.coinShopUI, false);
			_add<GemShopManager>(game.gemShopUI, false);
			// the unlock popup's opening scale tween calls completeOpenPopup when it finishes (its On Finished event)
			UnlockPopupManager unlock = _add<UnlockPopupManager>(game.unlockPanel, false);
			unlock.unlockBg.GetComponent<TweenScale>().onFinished = unlock.completeOpenPopup;
			_add<ContinueManager>(game.continuePopupUI, false);
			_add<SharePopupManager>(game.sharePopupUI, false);
			_add<ShopManager>(game.shopPopupUI, false);
			_add<RewardPopupManager>(game.rewardPanel, false);
			_add<ConnectPopupManager>(game.connectPanel, false);
			_add<PopupManager>(game.popupPanel, false);
			_add<PromotionPopupManager>(game.promotionPopupPanel, false);
			_add<ReviewPopupManager>(game.reviewPanel, false);
			// the tutorial's opening position tween calls completeOpenTutorial when it finishes (its On Finished event)
			TutorialPopupManager tutorial = _add<TutorialPopupManager>(game.tutorialUI, false);
			tutorial.tutorialBg.GetComponent<TweenPosition>().onFinished = tutorial.completeOpenTutorial;
			// the result's mission label lies on its mission panel; the new-best mark and the video buttons are sprites
			ResultPopupManager result = _add<ResultPopupManager>(game.resultPanel, false);
			result.missionLabel.transform.SetParent(result.missionPanel.transform, false);
			result.bestNew.AddComponent<UISprite>().spriteName = "ui_result_new";
			result.bonusPopup.GetComponent<ResultBonusPopupManager>().videoButton.AddComponent<UISprite>().spriteName = "ui_button_video";
			game.continuePopupUI.GetComponent<ContinueManager>().videoButton.AddComponent<UISprite>().spriteName = "ui_button_video";
			_add<ShareUIManager>(game.gameShareUI, false);
			_add<CountManager>(game.countPanel, false);
			game.gameTopUI.SetActive(false);

			MainUIManager ui = _add<MainUIManager>(game.mainPanel, true);
			mainUI = ui;
			// the menu shares the train panel and the title with MainGame
			_replace(ref ui.mainTrainPanel, game.mainTrainPanel);
			_replace(ref ui.mainTitle, game.mainTitle.gameObject);
			CharacterSelectManager characterSelect = _add<CharacterSelectManager>(ui.characterSelectUI, false);
			// the info panel holds the level, gauge and tail cells, the lock panel its icon and text, the price panel its icon and price
			foreach (Component c in new Component[] { characterSelect.infoIcon, characterSelect.infoGaugeBar, characterSelect.infoGaugeLabel, characterSelect.infoLevelLabel })
				c.transform.SetParent(characterSelect.infoBg.transform, false);
			characterSelect.lockIcon.transform.SetParent(characterSelect.lockBg.transform, false);
			characterSelect.lockDescriptionLabel.transform.SetParent(characterSelect.lockBg.transform, false);
			characterSelect.selectButtonIcon.transform.SetParent(characterSelect.selectButtonPanel.transform, false);
			characterSelect.selectButtonLabel.transform.SetParent(characterSelect.selectButtonPanel.transform, false);
			// the menu's mission new mark, the map's choose button and chosen mark are sprites
			ui.mainMissionNew.AddComponent<UISprite>().spriteName = "ui_main_new";
			MapSelectManager mapSelect = _add<MapSelectManager>(ui.mapSelectUI, false);
			mapSelect.chooseButton.AddComponent<UISprite>().spriteName = "ui_button_choose";
			mapSelect.selectedMark.AddComponent<UISprite>().spriteName = "ui_map_selected";
			// the stage lock panel holds its text
			ModeSelectManager modeSelect = _add<ModeSelectManager>(ui.modeSelectUI, false);
			modeSelect.stageLockLabel.transform.SetParent(modeSelect.stageLock.transform, false);
			// the chosen mode's marks, on mode select and on the menu (stage mode), are sprites
			modeSelect.normalSelect.AddComponent<UISprite>().spriteName = "ui_mode_selected";
			modeSelect.stageSelect.AddComponent<UISprite>().spriteName = "ui_mode_selected";
			ui.modeFlag.AddComponent<UISprite>().spriteName = "ui_main_mode_stage";
			_add<CollectionManager>(ui.collectionUI, false);
			// each world level button holds its text and ticket count
			PvpPopupWorldManager world = _add<PvpPopupManager>(ui.pvpUI, false).pvpWorldPanel.GetComponent<PvpPopupWorldManager>();
			foreach (Component[] button in new[] { new Component[] { world.easyButton.transform, world.easyButtonText, world.easyPvpTicketLabel },
				new Component[] { world.normalButton.transform, world.normalButtonText, world.normalPvpTicketLabel },
				new Component[] { world.hardButton.transform, world.hardButtonText, world.hardPvpTicketLabel } })
				foreach (Component c in button.Skip(1)) c.transform.SetParent(button[0].transform, false);
			// the match result opens over the game (GPGSProcess at RESULT_POPUP), while mainPanel is hidden
			_add<PvpResultPopupManager>(ui.pvpResultUI, false).transform.SetParent(game.transform, false);

			// the menu rails: ten rails 120 apart that MainRailManager scrolls and MainTrainManager paints
			MainTrainManager train = game.mainTrainPanel.GetComponent<MainTrainManager>();
			GameObject rails = new GameObject("mainRail");
			rails.transform.SetParent(game.mainTrainPanel.transform, false);
			MainRailManager railManager = rails.AddComponent<MainRailManager>();
			for (int i = 0; i < 10; i++)
			{
				GameObject rail = new GameObject("rail" + i);
				rail.transform.SetParent(rails.transform, false);
				rail.transform.localPosition = new Vector3(-520f + 120f * i, -280f, 0f);
				rail.AddComponent<tk2dSprite>();
				railManager.railList.Add(rail);
				train.mainBlockList.Add(rail);
			}

			// one tail slot per tail of the train with the most tails
			int slots = GameData.getInstance().tailInfoDic.Values.GroupBy(x => x.trainID).Select(x => x.Count()).DefaultIfEmpty(0).Max();
			for (int i = 0; i < slots; i++)
			{
				GameObject slot = new GameObject("tailSlot" + i);
				slot.transform.SetParent(characterSelect.infoBg.transform, false);
				slot.AddComponent<CharacterTailCellManager>();
				GameObject icon = new GameObject("icon");
				icon.transform.SetParent(slot.transform, false);
				icon.AddComponent<UISprite>();
				characterSelect.tailObjectList.Add(new CharacterSelectManager.TailObjectInfo { obj = slot, icon = icon });
			}
			return game;
		}

		static T _add<T>(GameObject go, bool active) where T : Component
		{
			if (!active) go.SetActive(false);	// hidden in the scene: Awake waits for the first showing
			return go.GetComponent<T>();	// the one already there, else a new one
		}

		static void _replace(ref GameObject field, GameObject shared)
		{
			if (field == shared) return;
			if (field != null) UnityEngine.Object.Destroy(field);
			field = shared;
		}
	}
}
