using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lazy singleton that turns segment types into runs of rail ways (U4L5: four UP rails, then five
/// LEFT rails), picks the next segment type of a normal run by block level and reads the stage
/// lists of stage mode from the data file named by stageFileName.
/// </summary>
public class CombineBlockManager
{
	private static CombineBlockManager _combineBlockManager = null;

	public static CombineBlockManager getInstance()
	{
		if (_combineBlockManager == null)
		{
			_combineBlockManager = new CombineBlockManager();
		}

		return _combineBlockManager;
	}

	//stage list file (Resources/Data/<stageFileName>)
	public string stageFileName = "city";

	//segment types a normal run may use at the current block level
	private List<GameData.BLOCK_TYPE> _possibleBlockList = new List<GameData.BLOCK_TYPE>();
	//stage lists: segment types and speed (seconds per block) of each stage
	private List<List<GameData.BLOCK_TYPE>> _stageBlockList = new List<List<GameData.BLOCK_TYPE>>();
	private List<float> _stageSpeedList = new List<float>();
	private string _loadedFileName = string.Empty;

	#region public methods.
	public void initBlockTypeList()
	{
		// The file is read once per name; a run that starts again keeps the loaded lists.
		if (_loadedFileName == stageFileName)
		{
			return;
		}

		_stageBlockList.Clear();
		_stageSpeedList.Clear();
		_loadedFileName = stageFileName;

		TextAsset textAsset = Resources.Load<TextAsset>("Data/" + stageFileName);
		LitJson.JsonData stageList = LitJson.JsonMapper.ToObject(textAsset.text)["stages"];
		for (int i = 0; i < stageList.Count; i++)
		{
			LitJson.JsonData speed = stageList[i]["speed"];
			_stageSpeedList.Add(speed.IsDouble ? (float)(double)speed : (float)(int)speed);

			List<GameData.BLOCK_TYPE> blockList = new List<GameData.BLOCK_TYPE>();
			LitJson.JsonData blocks = stageList[i]["blocks"];
			for (int j = 0; j < blocks.Count; j++)
			{
				blockList.Add(_getBlockType(blocks[j].ToString()));
			}
			_stageBlockList.Add(blockList);
		}
	}

	//segment types of a stage (a copy: the caller adds to and clears its list)
	public List<GameData.BLOCK_TYPE> getStageBlockList(GameData.MODE_STAGE_ID stageID)
	{
		initBlockTypeList();
		return new List<GameData.BLOCK_TYPE>(_stageBlockList[_getStageIndex(stageID)]);
	}

	//seconds per block of a stage
	public float getStageSpeed(GameData.MODE_STAGE_ID stageID)
	{
		initBlockTypeList();
		return _stageSpeedList[_getStageIndex(stageID)];
	}

	//segment types by block level: the higher the level, the shorter the straights and side runs
	public void setPossibleBlockList(GameData.BLOCK_LEVEL level)
	{
		int minUp = 3;
		int maxUp = 6;
		int minSide = 3;
		int maxSide = 6;
		switch (level)
		{
			case GameData.BLOCK_LEVEL.LEVEL2:
				minUp = 2;
				maxUp = 5;
				minSide = 2;
				maxSide = 5;
				break;
			case GameData.BLOCK_LEVEL.LEVEL3:
				minUp = 1;
				maxUp = 4;
				minSide = 1;
				maxSide = 5;
				break;
			case GameData.BLOCK_LEVEL.LEVEL4:
				minUp = 1;
				maxUp = 3;
				minSide = 1;
				maxSide = 4;
				break;
		}

		_possibleBlockList.Clear();
		for (int up = minUp; up <= maxUp; up++)
		{
			for (int side = minSide; side <= maxSide; side++)
			{
				_possibleBlockList.Add(_getBlockType("U" + up + "L" + side));
				_possibleBlockList.Add(_getBlockType("U" + up + "R" + side));
			}
		}
	}

	// The next segment: after a run that ended going LEFT, turning RIGHT is twice as likely (and the
	// other way round), so the track zigzags; the type just used is not repeated.
	public GameData.BLOCK_TYPE getPossibleBlockList(GameData.BLOCK_WAY lastWay, GameData.BLOCK_TYPE? lastType)
	{
		if (_possibleBlockList.Count == 0)
		{
			setPossibleBlockList(GameData.BLOCK_LEVEL.LEVEL1);
		}

		List<GameData.BLOCK_TYPE> candidateList = new List<GameData.BLOCK_TYPE>();
		for (int i = 0; i < _possibleBlockList.Count; i++)
		{
			GameData.BLOCK_TYPE type = _possibleBlockList[i];
			if (lastType != null && type == lastType.Value)
			{
				continue;
			}

			candidateList.Add(type);
			string typeName = type.ToString();
			if ((lastWay == GameData.BLOCK_WAY.LEFT && typeName.IndexOf('R') != -1)
				|| (lastWay == GameData.BLOCK_WAY.RIGHT && typeName.IndexOf('L') != -1))
			{
				candidateList.Add(type);
			}
		}

		return candidateList[UnityEngine.Random.Range(0, candidateList.Count)];
	}

	// The rails of a segment from the cell (nowPosX, nowPosY): addUpCount extra UP rails first, then
	// each part of the type name (a way letter U/L/R and its rail count) in order.
	public List<GameData.CombineBlockInfo> getCombineBlockList(GameData.BLOCK_TYPE type, int nowPosX, int nowPosY, int addUpCount = 0)
	{
		List<GameData.BLOCK_WAY> wayList = new List<GameData.BLOCK_WAY>();
		for (int i = 0; i < addUpCount; i++)
		{
			wayList.Add(GameData.BLOCK_WAY.UP);
		}

		string typeName = type.ToString();
		int index = 0;
		while (index < typeName.Length)
		{
			GameData.BLOCK_WAY way = _getBlockWay(typeName[index]);
			index++;
			int count = 0;
			while (index < typeName.Length && char.IsDigit(typeName[index]))
			{
				count = count * 10 + (typeName[index] - '0');
				index++;
			}

			for (int i = 0; i < count; i++)
			{
				wayList.Add(way);
			}
		}

		List<GameData.CombineBlockInfo> combineBlockList = new List<GameData.CombineBlockInfo>();
		int posX = nowPosX;
		int posY = nowPosY;
		for (int i = 0; i < wayList.Count; i++)
		{
			combineBlockList.Add(new GameData.CombineBlockInfo(posX, posY, wayList[i]));
			if (wayList[i] == GameData.BLOCK_WAY.UP)
			{
				posY++;
			}
			else if (wayList[i] == GameData.BLOCK_WAY.LEFT)
			{
				posX--;
			}
			else if (wayList[i] == GameData.BLOCK_WAY.RIGHT)
			{
				posX++;
			}
		}

		return combineBlockList;
	}
	#endregion

	#region private methods.
	private GameData.BLOCK_WAY _getBlockWay(char wayChar)
	{
		switch (wayChar)
		{
			case 'L':
				return GameData.BLOCK_WAY.LEFT;
			case 'R':
				return GameData.BLOCK_WAY.RIGHT;
		}

		return GameData.BLOCK_WAY.UP;
	}

	private GameData.BLOCK_TYPE _getBlockType(string typeName)
	{
		return (GameData.BLOCK_TYPE)Enum.Parse(typeof(GameData.BLOCK_TYPE), typeName);
	}

	//a stage past the last one (all cleared, or a duel level) plays the last stage
	private int _getStageIndex(GameData.MODE_STAGE_ID stageID)
	{
		return Mathf.Clamp((int)stageID, 0, _stageBlockList.Count - 1);
	}
	#endregion
}
