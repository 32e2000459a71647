/*
 * Keeps the save as a map from SAVE_DATA key to text and mirrors it to one file. initSaveData
 * replaces the map with the file's parsed lines, calls GameData.initPlayerData, copies each value
 * in with a fallback, then stages the results back. Other code changes values with setData and
 * persists them with updateSaveData, which rewrites the file from the whole map. Anything staged
 * after the last write is lost if the program stops.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The player's progress on disk: one "KEY=value" line per SAVE_DATA key in a plain text file in
/// the save folder (setting GAME_SAVE_DIR, default "save" under the current folder). setData
/// stages a value, updateSaveData writes the whole staged set, initSaveData loads it into GameData
/// (first-start defaults where a key is missing).
/// </summary>
public class SaveData
{
	public enum SAVE_DATA
	{
		COIN_COUNT,
		GEM_COUNT,
		DASH_TICKET,
		PVP_TICKET,
		BEST_SCORE,
		TOTAL_SCORE,
		BEST_STAGE,
		BEST_TAIL,
		BONUS_TOTAL_COUNT,
		PLAY_COUNT,
		TUTORIAL_COUNT,
		REVIEW_POPUP_COUNT,
		ACCESS_DATE,
		ACCESS_UPDATE_DATE,
		ATTEND_DATE,
		PVP_WIN_COUNT,
		PVP_LOSE_COUNT,
		SELECTED_TRAIN,
		SELECTED_TAIL,
		SELECTED_MAP,
		SELECTED_MODE,
		TRAIN_DATA,
		TAIL_DATA,
		MISSION_DATA,
		ONOFF_DATA,
	}

	private const string FILE_NAME = "savedata.txt";
	/// <summary>
	/// PvP tickets a player has when the file holds no readable PVP_TICKET value.
	/// </summary>
	private const int START_PVP_TICKET = 5;

	private static SaveData _instance;
	/// <summary>
	/// This is the only source updateSaveData writes; a key never loaded or staged has no line in
	/// the file.
	/// </summary>
	private Dictionary<SAVE_DATA, string> _dataDic = new Dictionary<SAVE_DATA, string>();

	#region INSTANCE

	public static SaveData getInstance()
	{
		if(_instance == null)
		{
			_instance = new SaveData();
		}
		return _instance;
	}

	#endregion

	#region PUBLIC_FUNCTION

	/// <summary>Reads the save file and puts every value into GameData.</summary>
	public void initSaveData()
	{
		// Cleared first so a reload keeps no key from an earlier load.
		_dataDic.Clear();
		string path = _getSavePath();
		if(File.Exists(path))
		{
			foreach(string line in File.ReadAllLines(path))
			{
				int index = line.IndexOf('=');
				SAVE_DATA key;
				// A line needs a known key before its first '='; for example "COIN_COUNT = 120"
				// stores "120", while lines without '=' or starting with it are skipped. A value
				// may itself contain '=', and a repeated key keeps its last line.
				if(index > 0 && Enum.TryParse(line.Substring(0, index).Trim(), out key))
				{
					_dataDic[key] = line.Substring(index + 1).Trim();
				}
			}
		}

		GameData gameData = GameData.getInstance();
		gameData.initPlayerData();
		GameData.PlayData playData = gameData.playData;
		// A missing key or text that is not an integer takes the default, so "abc" gives 0.
		playData.coinCount = _getInt(SAVE_DATA.COIN_COUNT, 0);
		playData.gemCount = _getInt(SAVE_DATA.GEM_COUNT, 0);
		playData.dashTicket = _getInt(SAVE_DATA.DASH_TICKET, 0);
		playData.pvpTicket = _getInt(SAVE_DATA.PVP_TICKET, START_PVP_TICKET);
		playData.bestScore = _getInt(SAVE_DATA.BEST_SCORE, 0);
		playData.totalScore = _getInt(SAVE_DATA.TOTAL_SCORE, 0);
		playData.bestStage = _getInt(SAVE_DATA.BEST_STAGE, 0);
		playData.bestTailCount = _getInt(SAVE_DATA.BEST_TAIL, 0);
		playData.bonusTotalCount = _getInt(SAVE_DATA.BONUS_TOTAL_COUNT, 0);
		playData.playCount = _getInt(SAVE_DATA.PLAY_COUNT, 0);
		playData.tutorialCount = _getInt(SAVE_DATA.TUTORIAL_COUNT, 0);
		playData.reviewPopupCount = _getInt(SAVE_DATA.REVIEW_POPUP_COUNT, 0);
		playData.accessDate = _getInt(SAVE_DATA.ACCESS_DATE, 0);
		playData.accessUpdateDate = _getInt(SAVE_DATA.ACCESS_UPDATE_DATE, 0);
		playData.attendDate = _getInt(SAVE_DATA.ATTEND_DATE, 0);
		playData.pvpWinCount = _getInt(SAVE_DATA.PVP_WIN_COUNT, 0);
		playData.pvpLoseCount = _getInt(SAVE_DATA.PVP_LOSE_COUNT, 0);

		gameData.loadTrainData(_getString(SAVE_DATA.TRAIN_DATA));
		gameData.loadTailData(_getString(SAVE_DATA.TAIL_DATA));
		gameData.loadOnOff(_getString(SAVE_DATA.ONOFF_DATA));

		// With no MISSION_DATA the split yields nothing, and empty pieces are dropped, so "a||b"
		// adds two missions.
		foreach(string mission in _getString(SAVE_DATA.MISSION_DATA).Split(new char[]{'|'}, StringSplitOptions.RemoveEmptyEntries))
		{
			gameData.missionStringDataList.Add(mission);
		}

		gameData.selectedTrain = _getEnum(SAVE_DATA.SELECTED_TRAIN, GameData.TRAIN_ID.locomotive);
		// Falls back to the locomotive when the saved train is unknown or not owned; ContainsKey
		// is tested first so getTrainData only sees a listed train.
		if(!gameData.trainInfoDic.ContainsKey(gameData.selectedTrain.ToString()) || !gameData.getTrainData(gameData.selectedTrain).isGet)
		{
			gameData.selectedTrain = GameData.TRAIN_ID.locomotive;
		}
		// The selected train's current tail is used only when SELECTED_TAIL is missing or invalid.
		GameData.TailInfo defaultTail = gameData.getSelectTail(gameData.selectedTrain, gameData.getTrainData(gameData.selectedTrain).selectedSequence);
		gameData.selectedTail = _getEnum(SAVE_DATA.SELECTED_TAIL, defaultTail.tailID);
		gameData.selectedMap = _getEnum(SAVE_DATA.SELECTED_MAP, GameData.MAP_ID.grassland);
		// After loading, a run never starts on the bonus map or in REALTIME mode; both fall back,
		// and the before and previous values copy the result.
		if(gameData.selectedMap == GameData.MAP_ID.bonus)
		{
			gameData.selectedMap = GameData.MAP_ID.grassland;
		}
		gameData.beforeSelectedMap = gameData.selectedMap;
		gameData.selectedMode = _getEnum(SAVE_DATA.SELECTED_MODE, GameData.MODE_ID.NORMAL);
		if(gameData.selectedMode == GameData.MODE_ID.REALTIME)
		{
			gameData.selectedMode = GameData.MODE_ID.NORMAL;
		}
		gameData.previousSelectMode = gameData.selectedMode;

		gameData.configInfo.isOnBGM = gameData.onOffDic[GameData.ONOFF_ID.IS_ON_BGM];
		gameData.configInfo.isOnSound = gameData.onOffDic[GameData.ONOFF_ID.IS_ON_SOUND];
		gameData.configInfo.isOnVibrator = gameData.onOffDic[GameData.ONOFF_ID.IS_ON_VIBRATOR];

		// Every key gets its current value, so the first write holds the whole set.
		setData(SAVE_DATA.COIN_COUNT, playData.coinCount.ToString());
		setData(SAVE_DATA.GEM_COUNT, playData.gemCount.ToString());
		setData(SAVE_DATA.DASH_TICKET, playData.dashTicket.ToString());
		setData(SAVE_DATA.PVP_TICKET, playData.pvpTicket.ToString());
		setData(SAVE_DATA.SELECTED_TRAIN, gameData.selectedTrain.ToString());
		setData(SAVE_DATA.SELECTED_TAIL, gameData.selectedTail.ToString());
		setData(SAVE_DATA.SELECTED_MAP, gameData.selectedMap.ToString());
		setData(SAVE_DATA.SELECTED_MODE, gameData.selectedMode.ToString());
		setData(SAVE_DATA.TRAIN_DATA, gameData.getTrainDataText());
		setData(SAVE_DATA.TAIL_DATA, gameData.getTailDataText());
		setData(SAVE_DATA.ONOFF_DATA, gameData.getOnOffText());
		// Scores, counts and dates are not staged here; they keep the text read from the file, if
		// any, until setData is called for them.
		setData(SAVE_DATA.MISSION_DATA, string.Join("|", gameData.missionStringDataList.ToArray()));
	}

	/// <summary>Stages a value; updateSaveData writes it.</summary>
	public void setData(SAVE_DATA key, string value)
	{
		_dataDic[key] = value;
	}

	/// <summary>Writes every staged value to the save file.</summary>
	public void updateSaveData()
	{
		string path = _getSavePath();
		// Creates the save folder on the first write; an existing folder is left as it is.
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		List<string> lines = new List<string>();
		foreach(KeyValuePair<SAVE_DATA, string> item in _dataDic)
		{
			lines.Add(item.Key + "=" + item.Value);
		}
		// Replaces the whole file, writing one line per staged key under its enum name.
		File.WriteAllLines(path, lines);
	}

	#endregion

	#region PRIVATE_FUNCTION

	/// <summary>The save file: GAME_SAVE_DIR (default ./save) / savedata.txt.</summary>
	private static string _getSavePath()
	{
		string folder = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
		if(string.IsNullOrEmpty(folder))
		{
			// Resolved against the working directory at each call, so it follows any change to it.
			folder = Path.Combine(Directory.GetCurrentDirectory(), "save");
		}
		return Path.Combine(folder, FILE_NAME);
	}

	private string _getString(SAVE_DATA key)
	{
		string value;
		return _dataDic.TryGetValue(key, out value) ? value : string.Empty;
	}

	private int _getInt(SAVE_DATA key, int defaultValue)
	{
		int value;
		return int.TryParse(_getString(key), out value) ? value : defaultValue;
	}

	private T _getEnum<T>(SAVE_DATA key, T defaultValue) where T : struct
	{
		T value;
		// IsDefined turns down numbers that parse but name no member, such as "99", so they take
		// the default too.
		return Enum.TryParse(_getString(key), out value) && Enum.IsDefined(typeof(T), value) ? value : defaultValue;
	}

	#endregion
}
