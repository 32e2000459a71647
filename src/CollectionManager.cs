using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Collection over the character select: a cell per train in sequence order, each with its tail
/// cars; selecting an owned train's cell plays its animations. Closing returns to the screen below.
/// </summary>
public class CollectionManager : MonoBehaviour
{
	public GameObject	cellPrefab;
	public GameObject	grid;
	public UILabel		amountLabel;

	private List<CollectionCellManager> _cellList = new List<CollectionCellManager>();

	#region POPUP
	void OnEnable()
	{
		if(!GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.COLLECTION))
		{
			GameData.getInstance().popupTypeList.Add(GameData.POPUP_TYPE.COLLECTION);
		}
	}

	void OnDisable()
	{
		if(GameData.getInstance().popupTypeList.Contains(GameData.POPUP_TYPE.COLLECTION))
		{
			GameData.getInstance().popupTypeList.Remove(GameData.POPUP_TYPE.COLLECTION);
		}
	}
	#endregion

	#region PUBLIC_FUNCTION

	/// <summary>
	/// Cells are made on the first opening and rebuilt from the game data on every opening.
	/// </summary>
	public void initCollection()
	{
		List<GameData.TrainInfo> trainList = new List<GameData.TrainInfo>(GameData.getInstance().trainInfoDic.Values);
		trainList.Sort((GameData.TrainInfo a, GameData.TrainInfo b) => a.sequence.CompareTo(b.sequence));

		for(int i = 0; i < trainList.Count; i++)
		{
			if(i >= _cellList.Count)
			{
				GameObject obj = Instantiate(cellPrefab);
				obj.transform.parent = grid.transform;
				obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				_cellList.Add(obj.GetComponent<CollectionCellManager>());
			}

			_setTailSlots(_cellList[i], trainList[i].trainID);
			_cellList[i].initCollectionCell(trainList[i].trainID, _onSelectCell);
		}

		grid.GetComponent<UIGrid>().Reposition();
		amountLabel.text = GameData.getInstance().getAmountTrain() + "/" + trainList.Count;
	}

	/// <summary>
	/// A cell by its train's name, as a tap on that cell.
	/// </summary>
	public void onSelectCell(string trainName)
	{
		for(int i = 0; i < _cellList.Count; i++)
		{
			if(_cellList[i].trainID.ToString() == trainName)
			{
				_cellList[i].selectCell();
				return;
			}
		}
	}

	public void onClose()
	{
		for(int i = 0; i < _cellList.Count; i++)
		{
			_cellList[i].cellOff();
		}
		gameObject.SetActive(false);
	}

	#endregion

	#region PRIVATE_FUNCTION

	/// <summary>
	/// Only one cell is selected at a time; a locked train's cell ignores it.
	/// </summary>
	private void _onSelectCell(GameData.TRAIN_ID trainID)
	{
		for(int i = 0; i < _cellList.Count; i++)
		{
			if(_cellList[i].trainID == trainID)
				_cellList[i].cellOn();
			else
				_cellList[i].cellOff();
		}
	}

	/// <summary>
	/// The cell prefab carries one tail slot per tail sequence; a cell lacking slots for this
	/// train's tails gets them here, as children of the cell.
	/// </summary>
	private void _setTailSlots(CollectionCellManager cell, GameData.TRAIN_ID trainID)
	{
		int maxSequence = 0;
		foreach(KeyValuePair<string, GameData.TailInfo> item in GameData.getInstance().tailInfoDic)
		{
			if(item.Value.trainID == trainID)
			{
				maxSequence = Mathf.Max(maxSequence, item.Value.sequence);
			}
		}

		while(cell.tailObjList.Count < maxSequence)
		{
			CollectionCellManager.TailObject tailObject = new CollectionCellManager.TailObject();
			tailObject.obj = new GameObject("tail" + (cell.tailObjList.Count + 1));
			tailObject.obj.transform.parent = cell.transform;
			tailObject.obj.AddComponent<UISprite>();
			tailObject.obj.AddComponent<AnimationManager>();
			cell.tailObjList.Add(tailObject);
		}
	}

	#endregion
}
