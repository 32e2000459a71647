using UnityEngine;

/// <summary>
/// The flash on the rail where a train is put back after a continue. It plays once and hides.
/// </summary>
public class ReviveEffectManager : MonoBehaviour
{
	#region public methods.
	public void playAnimation()
	{
		gameObject.SetActive(true);
		tk2dSpriteAnimator anim = GetComponent<tk2dSpriteAnimator>();
		anim.AnimationCompleted = _completeAnimation;
		anim.Play("revive_effect");
	}
	#endregion

	#region private methods.
	private void _completeAnimation(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		gameObject.SetActive(false);
	}
	#endregion
}
