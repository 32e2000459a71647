/*
 * Draws one train in the collection view with its tails, a lock overlay for unowned trains, and a
 * complete marker when every tail is unlocked. initCollectionCell stores the train and a selection
 * callback and calls updateCollectionCell. That method rebuilds the animation names and tail lock
 * flags, then ends in stopAnimation to show still frames. cellOn and cellOff start and stop the
 * looping animations for the highlighted cell, and selectCell passes the train ID to the callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CollectionCellManager : MonoBehaviour 
{
	[Serializable]
	public class TailObject
	{
		public GameData.TAIL_ID	tailID;
		public GameObject 		obj;
		public string			aniName;
		public bool				isLock;
	}

	public GameObject complete;
	public GameObject cellSelect;
	public GameObject cellLock;
	public GameObject train;

	public List<TailObject> tailObjList = new List<TailObject>();

	private string		_trainAniName;
	private string		_trainLockName;

	/// <summary>
	/// _isInitSprite marks that the animations and sprite sizes were set up once since the last
	/// updateCollectionCell. _isLock is set only by stopAnimation, and only for unowned trains.
	/// </summary>
	private bool 		_isInitSprite;
	private bool 		_isLock;
	private bool 		_isSelectedCell;

	private GameData.TRAIN_ID _trainID;

	private Action<GameData.TRAIN_ID> _onSelectCell;

////////////////////////////////////

	#region PROPERTY

	public GameData.TRAIN_ID	trainID
	{
		get{ return _trainID; }
	}

	public bool isLock
	{
		get{ return _isLock; }
	}

	#endregion


	#region PUBLIC_FUNCTION

    public void initCollectionCell(GameData.TRAIN_ID trainID, Action<GameData.TRAIN_ID> onSelectCell)
    {
        _trainID = trainID;
        _onSelectCell = onSelectCell;
        
        updateCollectionCell();
    }

    public void selectCell()
    {
    	_onSelectCell(_trainID);
    }

	/// <summary>
	/// Locked trains never animate. On an owned train only unlocked tails start looping, so locked
	/// tails keep their lock sprite.
	/// </summary>
	public void cellOn()
	{
		Debug.Log("CELL ON = "+_trainID.ToString());
		if(!_isLock)
		{
			_isSelectedCell = true;
			cellSelect.SetActive(true);
			train.GetComponent<AnimationManager>().playAnimationLoop(_trainAniName);

			for(int i = 0; i < tailObjList.Count; i++)
			{
				if(!tailObjList[i].isLock)
				{
					tailObjList[i].obj.GetComponent<AnimationManager>().playAnimationLoop(tailObjList[i].aniName);
				}
			}
		}
	}

	public void cellOff()
	{
		if(_isSelectedCell)
		{
			stopAnimation();
			cellSelect.SetActive(false);
			_isSelectedCell = false;
		}
	}

	/// <summary>
	/// The first call after updateCollectionCell registers the animations, snaps the sprites to
	/// native size with MakePixelPerfect and scales them to 0.65; later calls skip that setup.
	/// Every call then shows still frames.
	/// </summary>
	public void stopAnimation()
	{
		if(!_isInitSprite)
		{
			train.GetComponent<AnimationManager>().setAnimation(AnimationManager.SPRITE_TYPE.NGUI, _trainAniName, 4, 0.15f);
			train.GetComponent<AnimationManager>().setFrame(_trainAniName, 0);

			for(int i = 0; i < tailObjList.Count; i++)
			{
				tailObjList[i].obj.GetComponent<AnimationManager>().setAnimation(AnimationManager.SPRITE_TYPE.NGUI, tailObjList[i].aniName, 4, 0.15f);
				tailObjList[i].obj.GetComponent<AnimationManager>().setFrame(tailObjList[i].aniName, 0);

				tailObjList[i].obj.GetComponent<UISprite>().MakePixelPerfect();
				tailObjList[i].obj.transform.localScale = new Vector3(0.65f, 0.65f, 1.0f);
			}

			train.GetComponent<UISprite>().MakePixelPerfect();
			train.transform.localScale = new Vector3(0.65f, 0.65f, 1.0f);
			_isInitSprite = true;
		}

		string imageName = string.Empty;
		// An owned train shows frame 1 of its left animation. An unowned one shows the lock
		// sprite, turns on the lock overlay and sets _isLock.
		if(GameData.getInstance().getTrainData(_trainID).isGet)
		{
			imageName = _trainAniName+"1";
		}
		else
		{
			imageName = _trainLockName;
			cellLock.SetActive(true);
			_isLock = true;
		}
		train.GetComponent<UISprite>().spriteName = imageName;
		train.GetComponent<AnimationManager>().stopAnimation();

		// Starts true and is cleared by any locked tail, so the complete marker also shows for a
		// train that has no tails.
		bool isAllTailUnLock = true;
		for(int i = 0; i < tailObjList.Count; i++)
		{
			if(!tailObjList[i].isLock)
			{
				tailObjList[i].obj.GetComponent<AnimationManager>().stopAnimation();
				tailObjList[i].obj.GetComponent<AnimationManager>().setFrame(tailObjList[i].aniName, 0);
			}
			else
			{
				string tailIcon = "tail_" + tailObjList[i].tailID.ToString() + "_lock1";
				tailObjList[i].obj.GetComponent<UISprite>().spriteName = tailIcon;
				isAllTailUnLock = false;
			}
		}

		if(isAllTailUnLock)
		{
			complete.SetActive(true);
		}
	}

    public void updateCollectionCell()
    {
        _isLock = false;
        _isSelectedCell = false;

        complete.SetActive(false);
        cellLock.SetActive(false);
        cellSelect.SetActive(false);

        _trainAniName = "train_" + trainID.ToString() + "_left";
        _trainLockName = "train_" + trainID.ToString() + "_lock1";

        // Tail slots are indexed by sequence minus one, so sequence 1 fills slot 0. tailObjList
        // therefore needs a slot for the train's highest tail sequence.
        foreach(KeyValuePair<string, GameData.TailInfo> item in GameData.getInstance().tailInfoDic)
        {
            if(item.Value.trainID == trainID)
            {
                GameData.TAIL_ID tailID = (GameData.TAIL_ID)System.Enum.Parse(typeof(GameData.TAIL_ID), item.Key);
                int seq = item.Value.sequence - 1;		// 내부적으로는 -1 해줌. 0부터 시작
                tailObjList[seq].tailID = tailID;
                tailObjList[seq].aniName = "tail_" + item.Key + "_left";

                if(GameData.getInstance().getTailData(tailID).isActive)
                {
                    tailObjList[seq].isLock = false;
                }
                else
                {
                    tailObjList[seq].isLock = true;
                }
            }
        }

        // Reset so that stopAnimation redoes its one-time setup with the new animation names.
        _isInitSprite = false;
        stopAnimation();
    }


    #endregion
}
