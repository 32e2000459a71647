using UnityEngine;

/// <summary>
/// Marks a pooled object used or free. A free object is hidden until ObjectPoolManager hands it
/// out again.
/// </summary>
public class MemoryPoolObject : MonoBehaviour
{
	private bool _isUse = false;

	public bool isUse
	{
		get
		{
			return _isUse;
		}
	}

	#region public methods.
	public void setUse(bool isUse)
	{
		_isUse = isUse;
		gameObject.SetActive(isUse);
	}
	#endregion
}
