/*
 * Drives the main-screen train: it plays hero and tail animations for the selected train, dresses
 * the rails and background for a map, and spawns a smoke puff on a timer. startAnimation reads the
 * selected train from GameData, turns the dust on, resolves and saves the tail, and sets the 0.6 s
 * puff interval that Update uses. The two move methods keep the smoke x in step with the hero's x.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainTrainManager : MonoBehaviour
{
	public GameObject mainHeroObject;
	public GameObject mainTailObject;
	public GameObject mainDustPrefab;
	public GameObject mainTilePanel;
	public List<GameObject> mainBlockList = new List<GameObject>();
	
	private float _nowTime;
	private float _dustTime;
	private GameData.TRAIN_ID _dustTrainID;
	private float _dustPositionX;
	private bool _isVisibleDust;
	
	private GameObject _smokeObject;
	
	#region base methods.
	void Start()
	{
		// The train starts at the right-hand position, which also puts the smoke at x = 35.
		moveRightTrainObject();
	}
	#endregion
	
	#region public methods.
	public void startAnimation()
	{
		GameData.TrainInfo trainInfo = GameData.getInstance().trainInfoDic[GameData.getInstance().selectedTrain.ToString()];
		GameData.TrainData trainData = GameData.getInstance().getTrainData(trainInfo.trainID);
		updateTrainDust(trainInfo.trainID, true);
		updateHeroAnimation(trainInfo.trainID);
		
		int sequence = trainData.selectedSequence;
		// The tail is the one matching the train's saved sequence. It is stored both in GameData
		// and, as its enum name, in SaveData.
		GameData.TailInfo tailInfo = GameData.getInstance().getSelectTail(trainInfo.trainID, sequence);
		GameData.getInstance().selectedTail = tailInfo.tailID;
		SaveData.getInstance().setData(SaveData.SAVE_DATA.SELECTED_TAIL, GameData.getInstance().selectedTail.ToString());
		updateTailAnimation(tailInfo.tailID);
		
		_dustTime = 0.6f;
	}
	
	public void updateRailList(GameData.MAP_ID mapID, bool isOff = false)
	{
		// There is one sprite suffix per rail block, so mainBlockList may hold at most ten
		// entries. For example, block 3 gets "rail_" plus the map name plus "_r3".
		int[] railName = { 1, 2, 1, 3, 2, 1, 1, 3, 2, 1 };
		for(int i = 0; i < mainBlockList.Count; i++)
		{
			string spriteName = "rail_" + mapID.ToString() + "_r" + railName[i].ToString();
			if(isOff) spriteName += "_off";
			mainBlockList[i].GetComponent<tk2dSprite>().SetSprite(spriteName);
		}
		
		mainTilePanel.GetComponent<MainTileManager>().initTile(mapID, isOff);
	}
	
	public void updateTrainDust(GameData.TRAIN_ID trainID, bool isVisible = true)
	{
		_dustTrainID = trainID;
		_isVisibleDust = isVisible;
	}
	
	public void moveRightTrainObject()
	{
		_dustPositionX = 35f;
		mainHeroObject.transform.localPosition = new Vector3(35f, -260f, 0f);
	}
	
	public void moveCenterTrainObject()
	{
		_dustPositionX = 0f;
		mainHeroObject.transform.localPosition = new Vector3(0f, -260f, 0f);
	}
	
	public void updateHeroAnimation(GameData.TRAIN_ID trainID)
	{
		string animName = "train_" + trainID.ToString() + "_left";
		mainHeroObject.GetComponent<tk2dSpriteAnimator>().Play(animName);
	}
	
	public void updateTailAnimation(GameData.TAIL_ID tailID, bool isLock = false)
	{
		string animName = "tail_" + tailID.ToString() + "_left";
		// A locked tail replaces the left-facing clip name rather than adding to it.
		if(isLock) animName = "tail_" + tailID.ToString() + "_lock";
		mainTailObject.GetComponent<AnimationManager>().setAnimation(AnimationManager.SPRITE_TYPE.TK2D, animName, 4, 0.15f, false);
		mainTailObject.GetComponent<AnimationManager>().playAnimationLoop(animName);
	}
	#endregion
	
	#region private methods.
	void Update()
	{
		// _dustTime stays 0 until startAnimation runs, so this check passes every frame, but
		// _createTrainDust returns at once while the dust is not visible.
		if(_nowTime >= _dustTime)
		{
			_createTrainDust();
			_nowTime = 0f;
		}
		_nowTime += Time.deltaTime;
	}
	
	private void _createTrainDust()
	{
		if(!_isVisibleDust) return;
		
		// At most one puff exists at a time; the previous one is destroyed before a new one is
		// made.
		if(_smokeObject != null)
		{
			Destroy(_smokeObject);
			_smokeObject = null;
		}
		
		string spriteName = string.Empty;
		GameData.TrainInfo trainInfo = GameData.getInstance().trainInfoDic[GameData.getInstance().selectedTrain.ToString()];
		
		spriteName = "train_" + _dustTrainID + "_smoke";
		GameObject smokeObject = Instantiate(mainDustPrefab);
		smokeObject.transform.parent = transform;
		smokeObject.transform.localScale = new Vector3(500f, 500f, 1f);
		smokeObject.transform.localPosition = new Vector3(_dustPositionX, -100f, 0f);
		smokeObject.layer = LayerMask.NameToLayer("UI");
		smokeObject.GetComponent<tk2dSprite>().SortingOrder = 0;
		_smokeObject = smokeObject;
		
		smokeObject.GetComponent<tk2dSpriteAnimator>().Play(spriteName);
	}
	#endregion
}
