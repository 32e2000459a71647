using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The train of a run: its grid cell (heroPosX/heroPosY, one row below the rail it stands on),
/// the step from rail to rail, its way animations, sounds, dash and speed effects and the fall.
/// Coupled tail cars observe it: they stop when it falls and run again when it is put back.
/// </summary>
public class HeroManager : MonoBehaviour
{
	public GameObject dashEffect;//dash flames
	public GameObject speedEffect;//speed lines

	//animation frames per block step
	private const int FRAME_PER_BLOCK = 4;
	private const float DASH_MOVE_TIME = 0.03f;
	//a swipe moves the train at once: the step takes this share of a block time
	private const float QUICK_MOVE_RATE = 0.3f;
	private const float DROP_TIME = 0.6f;
	//the speed lines shown after a stop last this many block times
	private const int SPEED_EFFECT_BLOCK = 4;

	private int _heroPosX;
	private int _heroPosY;
	private GameData.TRAIN_ID _trainID;
	private GameData.HERO_WAY _heroWay = GameData.HERO_WAY.UP;
	private tk2dSpriteAnimator _anim;
	private float _frameTime = 0.1f;
	private Vector3 _baseScale;
	//step tween on one axis (0 = x, 1 = y, -1 = none), so a lane change set from outside is kept
	private int _moveAxis = -1;
	private float _moveFrom;
	private float _moveTo;
	private float _moveDuration;
	private float _moveElapsed;
	private float _lastMoveTime = -1f;
	private Coroutine _dropCoroutine;
	private List<ZombieManager> _observerList = new List<ZombieManager>();

	public int heroPosX { get { return _heroPosX; } }
	public int heroPosY { get { return _heroPosY; } }
	public GameData.TRAIN_ID trainID { get { return _trainID; } }

	#region base methods.
	void Awake()
	{
		_anim = GetComponent<tk2dSpriteAnimator>();
		_baseScale = transform.localScale;
	}

	void Update()
	{
		if (_moveAxis < 0)
		{
			return;
		}

		_moveElapsed += Time.deltaTime;
		float rate = _moveDuration > 0f ? Mathf.Clamp01(_moveElapsed / _moveDuration) : 1f;
		_setAxis(Mathf.Lerp(_moveFrom, _moveTo, rate));
		if (rate >= 1f)
		{
			_moveAxis = -1;
		}
	}
	#endregion

	#region public methods.
	//a new run: the train on its first rail, way up, effects off
	public void initHero(GameData.TrainInfo trainInfo, float frameTime)
	{
		_trainID = trainInfo.trainID;
		_heroPosX = 0;
		_heroPosY = 0;
		_heroWay = GameData.HERO_WAY.UP;
		_frameTime = frameTime;
		_stopMove();
		_lastMoveTime = -1f;
		CancelInvoke();
		dashEffect.SetActive(false);
		speedEffect.SetActive(false);
		_anim.ClipFps = 1f / _frameTime;
	}

	//one step to the next cell in the given way
	public void moveHero(GameData.HERO_WAY way, bool isQuickly, bool isDash)
	{
		_completeMove();

		Vector3 position = transform.localPosition;
		if (way == GameData.HERO_WAY.UP)
		{
			_heroPosY++;
			_startMove(1, position.y, position.y + GameData.BLOCK_HEIGHT);
		}
		else if (way == GameData.HERO_WAY.LEFT)
		{
			_heroPosX--;
			_startMove(0, position.x, position.x - GameData.BLOCK_WIDTH);
		}
		else
		{
			_heroPosX++;
			_startMove(0, position.x, position.x + GameData.BLOCK_WIDTH);
		}

		float duration = _frameTime * FRAME_PER_BLOCK;
		if (isDash)
		{
			duration = DASH_MOVE_TIME;
		}
		else if (isQuickly)
		{
			duration *= QUICK_MOVE_RATE;
		}
		// Steps that come faster than a block time (bonus run) are not left behind.
		if (_lastMoveTime >= 0f && Time.time - _lastMoveTime < duration)
		{
			duration = Time.time - _lastMoveTime;
		}
		_moveDuration = duration;
		_lastMoveTime = Time.time;

		if (way != _heroWay)
		{
			_heroWay = way;
			_playWayAnimation();
		}
	}

	//puts the train on a cell (revive); a step or fall under way ends
	public void setHeroPosition(int posX, int posY)
	{
		_heroPosX = posX;
		_heroPosY = posY;
		_stopMove();
	}

	public void playUpAnimation()
	{
		_playRunAnimation(GameData.HERO_WAY.UP);
	}

	public void playLeftAnimation()
	{
		_playRunAnimation(GameData.HERO_WAY.LEFT);
	}

	public void playRightAnimation()
	{
		_playRunAnimation(GameData.HERO_WAY.RIGHT);
	}

	//the train runs off the rails in the given way and falls; onComplete when the fall ends
	public void playDropAnimation(GameData.HERO_WAY way, Action onComplete)
	{
		_completeMove();
		_anim.Stop();
		GameData.getInstance().getMainGame().playSound("sound_drop");
		_notifyObservers(true);

		if (_dropCoroutine != null)
		{
			StopCoroutine(_dropCoroutine);
		}
		_dropCoroutine = StartCoroutine(_playDrop(way, onComplete));
	}

	//block time in seconds: the way animation plays FRAME_PER_BLOCK frames per block
	public void updateAnimationSpeed(float moveTime)
	{
		_frameTime = moveTime / FRAME_PER_BLOCK;
		_anim.ClipFps = 1f / _frameTime;
		if (speedEffect.activeSelf)
		{
			speedEffect.GetComponent<tk2dSpriteAnimator>().ClipFps = 1f / _frameTime;
		}
	}

	public void setDashEffect(bool isOn, GameData.DASH_TYPE dashType)
	{
		dashEffect.SetActive(isOn);
		if (isOn)
		{
			dashEffect.GetComponent<tk2dSpriteAnimator>().Play(dashType == GameData.DASH_TYPE.POWER ? "train_power_dash" : "train_dash");
			//the speed lines stay until the dash ends
			CancelInvoke("hideTrainSpeedEffect");
			_showSpeedEffect(_frameTime * FRAME_PER_BLOCK);
		}
	}

	//speed lines while the train gets going again after a stop
	public void showTrainSpeedEffect(float moveTime)
	{
		_showSpeedEffect(moveTime);
		CancelInvoke("hideTrainSpeedEffect");
		Invoke("hideTrainSpeedEffect", moveTime * SPEED_EFFECT_BLOCK);
	}

	public void hideTrainSpeedEffect()
	{
		speedEffect.SetActive(false);
	}

	public void playTrainHornSound()
	{
		GameData.getInstance().getMainGame().playSound("train/sound_" + _trainID.ToString() + "_horn");
	}

	public void playGetTailSound()
	{
		GameData.getInstance().getMainGame().playSound("sound_get_tail");
	}

	//a coupled tail car
	public void addObserver(ZombieManager observer)
	{
		if (!_observerList.Contains(observer))
		{
			_observerList.Add(observer);
		}
	}

	public void removeObserver(ZombieManager observer)
	{
		_observerList.Remove(observer);
	}
	#endregion

	#region private methods.
	private void _playWayAnimation()
	{
		_anim.Play("train_" + _trainID.ToString() + "_" + _heroWay.ToString().ToLower());
		_anim.ClipFps = 1f / _frameTime;
	}

	//the train back on the rails (after a fall) running in the given way
	private void _playRunAnimation(GameData.HERO_WAY way)
	{
		_stopMove();
		_heroWay = way;
		_playWayAnimation();
		_notifyObservers(false);
	}

	private void _showSpeedEffect(float moveTime)
	{
		speedEffect.SetActive(true);
		tk2dSpriteAnimator speedAnim = speedEffect.GetComponent<tk2dSpriteAnimator>();
		speedAnim.Play("train_speed_effect");
		speedAnim.ClipFps = FRAME_PER_BLOCK / moveTime;
	}

	private void _startMove(int axis, float from, float to)
	{
		_moveAxis = axis;
		_moveFrom = from;
		_moveTo = to;
		_moveElapsed = 0f;
	}

	//ends a step under way at its target
	private void _completeMove()
	{
		if (_moveAxis >= 0)
		{
			_setAxis(_moveTo);
			_moveAxis = -1;
		}
	}

	//drops a step or fall under way where it is and restores the train's size
	private void _stopMove()
	{
		_moveAxis = -1;
		if (_dropCoroutine != null)
		{
			StopCoroutine(_dropCoroutine);
			_dropCoroutine = null;
		}
		transform.localScale = _baseScale;
	}

	private void _setAxis(float value)
	{
		Vector3 position = transform.localPosition;
		if (_moveAxis == 0)
		{
			position.x = value;
		}
		else
		{
			position.y = value;
		}
		transform.localPosition = position;
	}

	private void _notifyObservers(bool isStop)
	{
		for (int i = _observerList.Count - 1; i >= 0; i--)
		{
			if (_observerList[i] == null)
			{
				_observerList.RemoveAt(i);
				continue;
			}
			_observerList[i].setStop(isStop);
		}
	}

	//half a block on in the way of the fall while the train shrinks into the gap
	private IEnumerator _playDrop(GameData.HERO_WAY way, Action onComplete)
	{
		Vector3 startPosition = transform.localPosition;
		Vector3 dropMove = new Vector3(0f, GameData.BLOCK_HEIGHT * 0.5f, 0f);
		if (way == GameData.HERO_WAY.LEFT)
		{
			dropMove = new Vector3(-GameData.BLOCK_WIDTH * 0.5f, 0f, 0f);
		}
		else if (way == GameData.HERO_WAY.RIGHT)
		{
			dropMove = new Vector3(GameData.BLOCK_WIDTH * 0.5f, 0f, 0f);
		}

		float nowTime = 0f;
		while (nowTime < DROP_TIME)
		{
			nowTime += Time.deltaTime;
			float rate = Mathf.Clamp01(nowTime / DROP_TIME);
			transform.localPosition = startPosition + dropMove * rate;
			float scale = 1f - 0.7f * rate;
			transform.localScale = new Vector3(_baseScale.x * scale, _baseScale.y * scale, _baseScale.z);
			yield return null;
		}

		_dropCoroutine = null;
		if (onComplete != null)
		{
			onComplete();
		}
	}
	#endregion
}
