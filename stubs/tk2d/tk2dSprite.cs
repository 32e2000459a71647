// Stand-in for the tk2d sprite kit's sprite and camera: tk2dSprite, tk2dCamera.
using UnityEngine;

/// <summary>A 2D sprite; the art is not shipped, so it records which sprite it shows.</summary>
public class tk2dSprite : MonoBehaviour
{
	[SerializeField] private string _spriteName = "";
	[SerializeField] private int _sortingOrder;

	public void SetSprite(string spriteName) { _spriteName = spriteName ?? ""; }

	public int SortingOrder { get { return _sortingOrder; } set { _sortingOrder = value; } }
}

/// <summary>The 2D camera; ZoomFactor 1 shows the world at its native size.</summary>
public class tk2dCamera : MonoBehaviour
{
	[SerializeField] private float _zoomFactor = 1f;
	public float ZoomFactor { get { return _zoomFactor; } set { _zoomFactor = value; } }
}
