using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The count before a paused run goes on: 3, 2, 1 on its label, one a second, then it hides and
/// calls back.
/// </summary>
public class CountManager : MonoBehaviour
{
	public UILabel countLabel;

	private const int COUNT_START = 3;

	private Action _completeCount;

	#region public methods.
	public void playCountAnimation(Action completeCount)
	{
		_completeCount = completeCount;
		gameObject.SetActive(true);
		StopAllCoroutines();
		StartCoroutine(_playCount());
	}
	#endregion

	#region private methods.
	private IEnumerator _playCount()
	{
		for (int count = COUNT_START; count > 0; count--)
		{
			countLabel.text = count.ToString();
			yield return new WaitForSeconds(1f);
		}

		countLabel.text = string.Empty;
		Action completeCount = _completeCount;
		_completeCount = null;
		if (completeCount != null)
		{
			completeCount();
		}
		gameObject.SetActive(false);
	}
	#endregion
}
