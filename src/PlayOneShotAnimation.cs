using UnityEngine;

/// <summary>
/// Shows the object, plays a clip once and hides the object again.
/// </summary>
public class PlayOneShotAnimation : MonoBehaviour
{
	#region public methods.
	public void playOneShot(string clipName)
	{
		gameObject.SetActive(true);
		tk2dSpriteAnimator anim = GetComponent<tk2dSpriteAnimator>();
		anim.AnimationCompleted = _completeAnimation;
		anim.Play(clipName);
	}
	#endregion

	#region private methods.
	private void _completeAnimation(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		gameObject.SetActive(false);
	}
	#endregion
}
