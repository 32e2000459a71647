using UnityEngine;

/// <summary>
/// A puff of smoke left on the rail the train has just reached. It plays once and is then free
/// (hidden) for the next puff.
/// </summary>
public class TrainDustManager : MonoBehaviour
{
	private bool _isUse = false;

	public bool isUse { get { return _isUse; } }

	#region public methods.
	public void playAnimation(string clipName)
	{
		_isUse = true;
		gameObject.SetActive(true);
		tk2dSpriteAnimator anim = GetComponent<tk2dSpriteAnimator>();
		anim.AnimationCompleted = _completeAnimation;
		anim.Play(clipName);
	}

	public void stopAnimation()
	{
		_isUse = false;
		GetComponent<tk2dSpriteAnimator>().Stop();
		gameObject.SetActive(false);
	}
	#endregion

	#region private methods.
	private void _completeAnimation(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		stopAnimation();
	}
	#endregion
}
