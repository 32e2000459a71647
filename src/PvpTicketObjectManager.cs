using UnityEngine;

/// <summary>
/// A PvP ticket lying on a rail: it turns until the train picks it up, then plays its pick-up
/// (with a sound) once and hides.
/// </summary>
public class PvpTicketObjectManager : MonoBehaviour
{
	public AudioClip ticketSound;

	#region public methods.
	public void playTurnAnimation(bool isBigTicket = false)
	{
		tk2dSpriteAnimator anim = GetComponent<tk2dSpriteAnimator>();
		anim.AnimationCompleted = null;
		anim.Play(isBigTicket ? "pvp_ticket2_turn" : "pvp_ticket_turn");
	}

	public void playGetAnimation()
	{
		if (GameData.getInstance().configInfo.isOnSound)
		{
			GetComponent<AudioSource>().PlayOneShot(ticketSound);
		}

		tk2dSpriteAnimator anim = GetComponent<tk2dSpriteAnimator>();
		anim.AnimationCompleted = _completeGetAnimation;
		anim.Play("pvp_ticket_get");
	}
	#endregion

	#region private methods.
	private void _completeGetAnimation(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		gameObject.SetActive(false);
	}
	#endregion
}
