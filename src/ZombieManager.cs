using System.Collections;
using UnityEngine;

/// <summary>
/// A tail car. It waits on its rail (stand-by) until the train passes over it (get), is coupled
/// on the next step (get effect) and then follows the train, one rail per step. While coupled it
/// observes the train: it stops when the train falls and runs again when the train is put back.
/// </summary>
public class ZombieManager : MonoBehaviour
{
	public GameObject getEffect;//flash shown when the car is coupled

	//animation frames per block step
	private const int FRAME_PER_BLOCK = 4;

	private tk2dSpriteAnimator _anim;
	private GameData.TAIL_ID _tailID;
	private int _zombieType = 1;
	private float _frameTime = 0.1f;
	private GameData.BLOCK_WAY _way = GameData.BLOCK_WAY.UP;
	private bool _isGetHide = false;
	private bool _isGetTail = false;

	//the train has passed over the waiting car
	public bool isGetHide { get { return _isGetHide; } }
	//the car is coupled and follows the train
	public bool isGetTail { get { return _isGetTail; } }

	#region base methods.
	void Awake()
	{
		_anim = GetComponent<tk2dSpriteAnimator>();
	}
	#endregion

	#region public methods.
	//tail kind, look of the waiting car (1..3), running number, rail index, seconds per frame
	public void initObject(GameData.TAIL_ID tailID, int zombieType, int zombieNumber, int blockIndex, float frameTime)
	{
		_tailID = tailID;
		_zombieType = zombieType;
		_frameTime = frameTime;
		_isGetHide = false;
		_isGetTail = false;
		gameObject.name = "tail" + zombieNumber + "_rail" + blockIndex;
		getEffect.SetActive(false);
	}

	public void playUpStandByAnimation()
	{
		_way = GameData.BLOCK_WAY.UP;
		_play("tail_" + _tailID.ToString() + "_standby" + _zombieType + "_up");
	}

	public void playLeftStandByAnimation()
	{
		_way = GameData.BLOCK_WAY.LEFT;
		_play("tail_" + _tailID.ToString() + "_standby" + _zombieType + "_left");
	}

	public void playRightStandByAnimation()
	{
		_way = GameData.BLOCK_WAY.RIGHT;
		_play("tail_" + _tailID.ToString() + "_standby" + _zombieType + "_right");
	}

	//the train is on the car's rail: the car boards
	public void playGetAnimation()
	{
		_isGetHide = true;
		_play("tail_" + _tailID.ToString() + "_get");
	}

	//the car is coupled behind the train
	public void playGetEffectAnimation()
	{
		_isGetTail = true;
		_playWayAnimation();

		getEffect.SetActive(true);
		tk2dSpriteAnimator effectAnim = getEffect.GetComponent<tk2dSpriteAnimator>();
		effectAnim.AnimationCompleted = _completeGetEffect;
		effectAnim.Play("tail_get_effect");

		HeroManager hero = transform.parent != null ? transform.parent.GetComponentInChildren<HeroManager>() : null;
		if (hero != null)
		{
			hero.addObserver(this);
		}
	}

	//one rail on in the given way, after delay seconds (the cars of a train start one after another)
	public void moveZombie(GameData.BLOCK_WAY nextBlockWay, float delay)
	{
		StartCoroutine(_moveZombie(nextBlockWay, delay));
	}

	//seconds per animation frame
	public void updateAnimationSpeed(float frameTime)
	{
		_frameTime = frameTime;
		_anim.ClipFps = 1f / _frameTime;
	}

	//from the train: stop (fall) or run again (put back on the rails)
	public void setStop(bool isStop)
	{
		if (isStop)
		{
			StopAllCoroutines();
			_anim.Stop();
		}
		else
		{
			_playWayAnimation();
		}
	}
	#endregion

	#region private methods.
	private void _play(string clipName)
	{
		_anim.Play(clipName);
		_anim.ClipFps = 1f / _frameTime;
	}

	private void _playWayAnimation()
	{
		_play("tail_" + _tailID.ToString() + "_" + _way.ToString().ToLower());
	}

	private void _completeGetEffect(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		getEffect.SetActive(false);
	}

	private IEnumerator _moveZombie(GameData.BLOCK_WAY way, float delay)
	{
		yield return new WaitForSeconds(delay);

		if (way != _way)
		{
			_way = way;
			_playWayAnimation();
		}

		Vector3 move = new Vector3(0f, GameData.BLOCK_HEIGHT, 0f);
		if (way == GameData.BLOCK_WAY.LEFT)
		{
			move = new Vector3(-GameData.BLOCK_WIDTH, 0f, 0f);
		}
		else if (way == GameData.BLOCK_WAY.RIGHT)
		{
			move = new Vector3(GameData.BLOCK_WIDTH, 0f, 0f);
		}

		// The step is added in parts, so steps that overlap (a long train) still add up to whole rails.
		float duration = _frameTime * FRAME_PER_BLOCK * 0.5f;
		float moved = 0f;
		while (moved < 1f)
		{
			float part = duration > 0f ? Mathf.Min(Time.deltaTime / duration, 1f - moved) : 1f - moved;
			transform.localPosition = transform.localPosition + move * part;
			moved += part;
			yield return null;
		}
	}
	#endregion
}
