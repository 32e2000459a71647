// Stand-in for the tk2d sprite kit's sprite and camera: tk2dSprite, tk2dSpriteDefinition, tk2dCamera.
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

/// <summary>A 2D sprite; the art is not shipped, so it records which sprite it shows.</summary>
public class tk2dSprite : MonoBehaviour
{
	[SerializeField] private string _spriteName = "";
	[SerializeField] private int _sortingOrder;
	[SerializeField] private Color _color = Color.white;
	[SerializeField] private Vector3 _scale = Vector3.one;
	[SerializeField] private bool _flipX;

	public tk2dSpriteDefinition CurrentSprite { get { return new tk2dSpriteDefinition { name = _spriteName }; } }
	public void SetSprite(string spriteName) { _spriteName = spriteName ?? ""; }

	public int SortingOrder { get { return _sortingOrder; } set { _sortingOrder = value; } }
	public Color color { get { return _color; } set { _color = value; } }
	public Vector3 scale { get { return _scale; } set { _scale = value; } }
	public bool FlipX { get { return _flipX; } set { _flipX = value; } }
}

/// <summary>The 2D camera; ZoomFactor 1 shows the world at its native size.</summary>
public class tk2dCamera : MonoBehaviour
{
	[SerializeField] private float _zoomFactor = 1f;
	public float ZoomFactor { get { return _zoomFactor; } set { _zoomFactor = value; } }
}
