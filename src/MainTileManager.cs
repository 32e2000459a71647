/*
 * Covers the background with an 8 by 12 grid of randomly picked tile sprites for a map. The grid
 * is built once; later calls only pick new sprites, with an optional "_off" variant.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainTileManager : MonoBehaviour
{
	public GameObject tilePrefab;
	
	private List<GameObject> _tileList = new List<GameObject>();
	
	#region public methods.
	public void initTile(GameData.MAP_ID mapID, bool isOff)
	{
		GameData.MapInfo mapInfo = GameData.getInstance().mapInfoDic[mapID.ToString()];
		int tileMaxCell = mapInfo.cellMax;
		
		if(_tileList.Count == 0)
		{
			// Eight columns by twelve rows makes 96 tiles, spaced 120 apart: x runs from -400 to
			// 440 and y runs from 600 down to -720.
			for(int i = 0; i < 8; i++)
			{
				for(int j = 0; j < 12; j++)
				{
					GameObject tile = Instantiate(tilePrefab);
					tile.transform.parent = transform;
					tile.transform.localScale = new Vector3(400f, 400f, 1f);
					tile.GetComponent<tk2dSprite>().SetSprite(_getRandomTileName(mapID, tileMaxCell, isOff));
					tile.transform.localPosition = new Vector3(-400 + (i * 120), 600 - (j * 120), 0f);
					tile.GetComponent<tk2dSprite>().SortingOrder = -3;
					_tileList.Add(tile);
				}
			}
		}
		else
		{
			for(int i = 0; i < _tileList.Count; i++)
			{
				_tileList[i].GetComponent<tk2dSprite>().SetSprite(_getRandomTileName(mapID, tileMaxCell, isOff));
			}
		}
	}
	#endregion
	
	#region private methods.
	private string _getRandomTileName(GameData.MAP_ID mapID, int maxTileCell, bool isOff = false)
	{
		int cellNum = 1;
		// The int Range excludes 100, so rand is 0 to 99. Values 0-5 pick a random cell from 3 up
		// to maxTileCell, 90-94 give 3, 95-99 give 2, and the remaining 84 values give 1. For
		// example, cell 2 with isOff yields "tile_" plus the map name plus "2_off".
		int rand = Random.Range(0, 100);
		if(rand <= 5)
		{
			cellNum = Random.Range(3, maxTileCell + 1);
		}
		else if(rand >= 95)
		{
			cellNum = 2;
		}
		else if(rand >= 90)
		{
			cellNum = 3;
		}
		else
		{
			cellNum = 1;
		}
		
		string tileName = "tile_" + mapID.ToString() + cellNum.ToString();
		if(isOff) tileName += "_off";
		return tileName;
	}
	#endregion
}
