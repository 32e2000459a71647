using UnityEngine;

/// <summary>
/// The stage banner: the start (played once, then hidden), the clear (with the clear sound) and
/// the failed banner, which stay until the next run hides them.
/// </summary>
public class StageResultAnimationManager : MonoBehaviour
{
	#region public methods.
	public void playStartAnimation()
	{
		_play("stage_start").AnimationCompleted = _completeStartAnimation;
	}

	public void playClearAnimation()
	{
		_play("stage_clear");
		GameData.getInstance().getMainGame().playClearSound();
	}

	public void playFailedAnimation()
	{
		_play("stage_failed");
	}
	#endregion

	#region private methods.
	private tk2dSpriteAnimator _play(string clipName)
	{
		gameObject.SetActive(true);
		tk2dSpriteAnimator anim = GetComponent<tk2dSpriteAnimator>();
		anim.AnimationCompleted = null;
		anim.Play(clipName);
		return anim;
	}

	private void _completeStartAnimation(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		gameObject.SetActive(false);
	}
	#endregion
}
