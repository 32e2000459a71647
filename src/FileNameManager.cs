/*
 * Builds sprite names for rail pieces, trap blocks and booster effects from direction enums,
 * prefixing rail and trap names with the selected map. Straight rail pieces pick one of three
 * random variants, so the same input can return different names on each call. Corner pieces, trap
 * links and booster names are fixed for a given input.
 */
using UnityEngine;

public class FileNameManager
{
	private static FileNameManager _fileNameManager = null;
	
	public static FileNameManager getInstance()
	{
		if (_fileNameManager ==  null)
		{
			_fileNameManager = new FileNameManager();
		}
		
		return _fileNameManager;
	}

	public string getRailWayFileName(GameData.RAIL_WAY railWay)
	{
		string resultString = "rail_" + GameData.getInstance().selectedMap;
		
		switch(railWay)
		{
		case GameData.RAIL_WAY.LEFT:
			// LEFT and RIGHT share the "_r" set; the integer Random.Range excludes its upper
			// bound, so the suffix is 1, 2 or 3, for example "_r2".
			resultString += "_r" + Random.Range(1, 4);
			break;
		case GameData.RAIL_WAY.RIGHT:
			resultString += "_r" + Random.Range(1, 4);
			break;
		case GameData.RAIL_WAY.UP:
			resultString += "_u" + Random.Range(1, 4);
			break;
		case GameData.RAIL_WAY.LEFT_UP:
			resultString += "_lu";
			break;
		case GameData.RAIL_WAY.RIGHT_UP:
			resultString += "_ru";
			break;
		case GameData.RAIL_WAY.UP_LEFT:
			resultString += "_ul";
			break;
		case GameData.RAIL_WAY.UP_RIGHT:
			resultString += "_ur";
			break;
		}
		
		// A direction with no case returns just "rail_" plus the map.
		return resultString;
	}

	public string getTrapBlockSpriteName(GameData.TRAP_WAY trapWay)
	{
		string resultString = "rail_" + GameData.getInstance().selectedMap;
		
		switch (trapWay)
		{
		case GameData.TRAP_WAY.LEFT_UP:
			resultString += "_link_lu";
			break;
		case GameData.TRAP_WAY.RIGHT_UP:
			resultString += "_link_ru";
			break;
		case GameData.TRAP_WAY.UP_LEFT:
			resultString += "_link_ul";
			break;
		case GameData.TRAP_WAY.UP_RIGHT:
			resultString += "_link_ur";
			break;
		case GameData.TRAP_WAY.LEFT_RIGHT:
			resultString += "_link_lr";
			break;
		}
		
		return resultString;
	}

	public string getDashBlockName(GameData.RAIL_WAY railWay, GameData.DASH_TYPE dashType)
	{
		string resultString = string.Empty;
		
		int typeInt = 1;
		
		// POWER selects booster set 2 and every other dash type set 1; for example, POWER on UP
		// gives "effect_booster2_u1".
		if (dashType == GameData.DASH_TYPE.POWER)
		{
			typeInt = 2;
		}
		
		switch (railWay)
		{
		case GameData.RAIL_WAY.LEFT:
			resultString = "effect_booster" + typeInt + "_r1";
			break;
		case GameData.RAIL_WAY.RIGHT:
			resultString = "effect_booster" + typeInt + "_r1";
			break;
		case GameData.RAIL_WAY.UP:
			resultString = "effect_booster" + typeInt + "_u1";
			break;
		case GameData.RAIL_WAY.LEFT_UP:
			resultString = "effect_booster" + typeInt + "_lu";
			break;
		case GameData.RAIL_WAY.UP_LEFT:
			resultString = "effect_booster" + typeInt + "_ul";
			break;
		case GameData.RAIL_WAY.UP_RIGHT:
			resultString = "effect_booster" + typeInt + "_ur";
			break;
		case GameData.RAIL_WAY.RIGHT_UP:
			resultString = "effect_booster" + typeInt + "_ru";
			break;
		}
		
		// A direction with no case returns an empty string.
		return resultString;
	}
}
