using UnityEngine;

/// <summary>
/// The spark a train leaves on a corner it has turned on. It plays once for the corner and the
/// train, then is free (hidden) for the next corner.
/// </summary>
public class TrainEffectManager : MonoBehaviour
{
	private bool _isUse = false;
	private string _clipName = string.Empty;
	private float _frameTime = 0.08f;

	public bool isUse { get { return _isUse; } }

	#region public methods.
	//corner, train and seconds per frame of the next effect
	public void initTrainEffect(GameData.CORNER_TYPE cornerType, GameData.TRAIN_ID trainID, float frameTime)
	{
		_clipName = "train_" + trainID.ToString() + "_effect_" + cornerType.ToString().ToLower();
		_frameTime = frameTime;
	}

	public void playEffectAnimation()
	{
		_isUse = true;
		gameObject.SetActive(true);
		tk2dSpriteAnimator anim = GetComponent<tk2dSpriteAnimator>();
		anim.AnimationCompleted = _completeAnimation;
		anim.Play(_clipName);
		anim.ClipFps = 1f / _frameTime;
	}

	public void stopEffectAnimation()
	{
		_isUse = false;
		GetComponent<tk2dSpriteAnimator>().Stop();
		gameObject.SetActive(false);
	}
	#endregion

	#region private methods.
	private void _completeAnimation(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		stopEffectAnimation();
	}
	#endregion
}
