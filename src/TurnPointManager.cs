using UnityEngine;

/// <summary>
/// Arrow marks on the corners of the first part of a normal run: READY on the corner ahead, ON
/// while the train stands on it, HIT once it has passed (played once, then hidden). A mark is
/// free for the next corner as soon as its HIT starts.
/// </summary>
public class TurnPointManager : MonoBehaviour
{
	public enum TURN_POINT_TYPE
	{
		READY = 0,
		ON,
		HIT
	}

	//animation frames per block step
	private const int FRAME_PER_BLOCK = 4;

	//rail index of the corner the mark stands on
	public int blockIndex = -1;

	private bool _isUse = false;
	private float _frameTime = 0.1f;

	public bool isUse { get { return _isUse; } }

	#region public methods.
	public void playAnimation(TURN_POINT_TYPE type)
	{
		gameObject.SetActive(true);
		tk2dSpriteAnimator anim = GetComponent<tk2dSpriteAnimator>();
		anim.AnimationCompleted = _completeHit;

		switch (type)
		{
			case TURN_POINT_TYPE.READY:
				_isUse = true;
				anim.Play("turn_point_ready");
				break;
			case TURN_POINT_TYPE.ON:
				_isUse = true;
				anim.Play("turn_point_on");
				break;
			case TURN_POINT_TYPE.HIT:
				_isUse = false;
				anim.Play("turn_point_hit");
				break;
		}

		anim.ClipFps = 1f / _frameTime;
	}

	//frees and hides the mark
	public void completeHitAnimation()
	{
		_isUse = false;
		blockIndex = -1;
		GetComponent<tk2dSpriteAnimator>().Stop();
		gameObject.SetActive(false);
	}

	//block time in seconds
	public void updateAnimationSpeed(float moveTime)
	{
		_frameTime = moveTime / FRAME_PER_BLOCK;
		if (gameObject.activeSelf)
		{
			GetComponent<tk2dSpriteAnimator>().ClipFps = 1f / _frameTime;
		}
	}
	#endregion

	#region private methods.
	private void _completeHit(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		// A mark taken again for the next corner before its HIT ended stays.
		if (!_isUse)
		{
			completeHitAnimation();
		}
	}
	#endregion
}
