/*
 * Shows a one-shot combo banner. playAnimation activates the object and plays the clip for the
 * given tier, and the completion handler wired once in Awake hides it again.
 */
using UnityEngine;

public class ComboEffectManager : MonoBehaviour
{
	public enum COMBO_TYPE
	{
		NICE = 0,
		WOW,
		AMAZING,
		INFINITE
	}
	
	private tk2dSpriteAnimator _anim;
	
	#region base methods.
	void Awake()
	{
		_anim = GetComponent<tk2dSpriteAnimator>();
		// Because this is set once here, every clip this animator finishes turns the banner off.
		_anim.AnimationCompleted = _completeComboAnimation;
	}
	
	void Start()
	{
	}
	#endregion
	
	#region public methods.
	public void playAnimation(COMBO_TYPE type)
	{
		// The object is activated first because the previous clip's completion left it inactive.
		gameObject.SetActive(true);
		
		string animName = string.Empty;
		switch(type)
		{
		case COMBO_TYPE.NICE:
			animName = "combo_nice";
			break;
		case COMBO_TYPE.WOW:
			animName = "combo_wow";
			break;
		case COMBO_TYPE.AMAZING:
			animName = "combo_amazing";
			break;
		case COMBO_TYPE.INFINITE:
			animName = "combo_infinite";
			break;
		}
		
		_anim.Play(animName);
	}
	#endregion
	
	#region private methods.
	private void _completeComboAnimation(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		gameObject.SetActive(false);
	}
	#endregion
}
