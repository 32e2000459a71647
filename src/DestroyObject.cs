using UnityEngine;

/// <summary>
/// Plays a clip once and then destroys its object.
/// </summary>
public class DestroyObject : MonoBehaviour
{
	#region public methods.
	public void playAnimation(string clipName)
	{
		tk2dSpriteAnimator anim = GetComponent<tk2dSpriteAnimator>();
		anim.AnimationCompleted = _completeAnimation;
		anim.Play(clipName);
	}
	#endregion

	#region private methods.
	private void _completeAnimation(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		Destroy(gameObject);
	}
	#endregion
}
