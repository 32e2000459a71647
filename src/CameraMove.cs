using UnityEngine;

/// <summary>
/// The game camera following the train. A follow that starts (or starts again after the camera
/// was switched off through enabled) keeps the framing the camera has at that moment. The main
/// run follows both ways; the bonus run keeps its three lanes centred and follows upward only,
/// zoomed out.
/// </summary>
public class CameraMove : MonoBehaviour
{
	private const float MAIN_ZOOM = 1f;
	private const float BONUS_ZOOM = 0.8f;

	private GameObject _heroObject;
	private bool _isBonusStage = false;
	private Vector3 _offset;
	private int _lastFollowFrame = -10;

	#region base methods.
	void LateUpdate()
	{
		if (_heroObject == null)
		{
			return;
		}

		Vector3 heroPosition = _heroObject.transform.localPosition;
		if (_lastFollowFrame != Time.frameCount - 1)
		{
			_offset = transform.localPosition - heroPosition;
		}
		_lastFollowFrame = Time.frameCount;

		Vector3 position = heroPosition + _offset;
		if (_isBonusStage)
		{
			position.x = transform.localPosition.x;
		}
		position.z = transform.localPosition.z;
		transform.localPosition = position;
	}
	#endregion

	#region public methods.
	public void setHeroObject(GameObject hero)
	{
		_heroObject = hero;
		_lastFollowFrame = -10;
	}

	public void setMainStage()
	{
		_isBonusStage = false;
		GetComponent<tk2dCamera>().ZoomFactor = MAIN_ZOOM;
	}

	public void setBonusStage()
	{
		_isBonusStage = true;
		GetComponent<tk2dCamera>().ZoomFactor = BONUS_ZOOM;
	}
	#endregion
}
