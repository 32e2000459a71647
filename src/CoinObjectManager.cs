/*
 * Plays a coin's turn animation and, on pickup, an optional sound plus a pickup clip for a normal
 * or big coin. When the pickup clip ends, _completeGetAnimation hides the coin. The two pickup
 * methods share one flow and differ only in the small coin's clip.
 */
using UnityEngine;

public class CoinObjectManager : MonoBehaviour
{
	public AudioClip coinSound;
	public AudioClip bigCoinSound;
	
	private tk2dSpriteAnimator _anim;
	
	#region base methods.
	void Awake()
	{
		_anim = GetComponent<tk2dSpriteAnimator>();
	}
	
	void Start()
	{
	}
	#endregion
	
	#region public methods.
	public void playTurnAnimation(bool isBigCoin = false)
	{
		if(isBigCoin)
		{
			_anim.Play("coin2_turn");
		}
		else
		{
			_anim.Play("coin_turn");
		}
	}
	
	public void playGetAnimation(bool isBigCoin = false)
	{
		if(isBigCoin)
		{
			// The sound plays only when the saved sound setting is on; the animation runs either
			// way.
			if(GameData.getInstance().configInfo.isOnSound)
			{
				GetComponent<AudioSource>().PlayOneShot(bigCoinSound);
			}
			_anim.Play("coin2_get");
		}
		else
		{
			if(GameData.getInstance().configInfo.isOnSound)
			{
				GetComponent<AudioSource>().PlayOneShot(coinSound);
			}
			_anim.Play("coin_get");
		}
		
		// Plain assignment replaces any handler set earlier, so the end of this pickup clip
		// deactivates the coin.
		_anim.AnimationCompleted = _completeGetAnimation;
	}
	
	public void playFastGetAnimation(bool isBigCoin = false)
	{
		if(isBigCoin)
		{
			if(GameData.getInstance().configInfo.isOnSound)
			{
				GetComponent<AudioSource>().PlayOneShot(bigCoinSound);
			}
			// The big coin uses the same clip as the normal pickup; only the small coin gets a
			// faster clip.
			_anim.Play("coin2_get");
		}
		else
		{
			if(GameData.getInstance().configInfo.isOnSound)
			{
				GetComponent<AudioSource>().PlayOneShot(coinSound);
			}
			_anim.Play("coin_get_fast");
		}
		
		_anim.AnimationCompleted = _completeGetAnimation;
	}
	#endregion
	
	#region private methods.
	private void _completeGetAnimation(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		gameObject.SetActive(false);
	}
	#endregion
}
