/*
 * Scrolls rail pieces left by 5 units about every tenth of a second and wraps each piece that
 * reaches x = -640 back to (560, -280), so the track loops.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainRailManager : MonoBehaviour
{
	public List<GameObject> railList = new List<GameObject>();

	private float _nowTime;

	#region base methods.
	void Update()
	{
		if(_nowTime >= 0.1f)
		{
			_moveRail();
			_nowTime = 0f;
		}
		_nowTime += Time.deltaTime;
	}
	#endregion
	
	#region private methods.
	private void _moveRail()
	{
		for(int i = 0; i < railList.Count; i++)
		{
			railList[i].transform.localPosition -= new Vector3(5f, 0f, 0f);
			// The wrap also resets y, so every piece sits at -280 after its first wrap.
			if(railList[i].transform.localPosition.x <= -640)
			{
				railList[i].transform.localPosition = new Vector3(560f, -280f, 0f);
			}
		}
	}
	#endregion
}
