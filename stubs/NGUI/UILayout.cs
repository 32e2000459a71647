// Stand-in for the NGUI UI kit's layout and input pieces: UIScrollView, UIGrid, UIProgressBar, UICamera.
using UnityEngine;

/// <summary>A scrolled panel; ResetPosition scrolls back to where the content started.</summary>
public class UIScrollView : MonoBehaviour
{
	private Vector3 _startPosition;

	void Awake() { _startPosition = transform.localPosition; }

	public void ResetPosition() { transform.localPosition = _startPosition; }
}

/// <summary>Lays its children out in rows of cells.</summary>
public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine = 0;
	public bool hideInactive = true;

	public void Reposition()
	{
		int index = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (hideInactive && !child.gameObject.activeSelf) continue;
			int line = maxPerLine > 0 ? index / maxPerLine : 0;
			int place = maxPerLine > 0 ? index % maxPerLine : index;
			child.localPosition = new Vector3(place * cellWidth, -line * cellHeight, child.localPosition.z);
			index++;
		}
	}
}

public class UIProgressBar : MonoBehaviour
{
	[SerializeField] private float _value = 1f;
	public float value { get { return _value; } set { _value = Mathf.Clamp01(value); } }
}

/// <summary>The UI camera's input switches (the host delivers touches and presses itself).</summary>
public class UICamera : MonoBehaviour
{
	public bool useTouch = true;
}
