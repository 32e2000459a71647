// Stand-in for the NGUI UI kit's widgets: UIWidget, UILabel, UISprite.
using UnityEngine;

/// <summary>Base of drawn UI elements: color (with alpha).</summary>
public class UIWidget : MonoBehaviour
{
	[SerializeField] private Color _color = Color.white;

	public Color color { get { return _color; } set { _color = value; } }
	public float alpha { get { return _color.a; } set { _color.a = Mathf.Clamp01(value); } }

	/// <summary>Snaps the widget to whole pixels at unit scale (the placeholder art keeps the widget's size).</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
		Vector3 s = transform.localScale;
		transform.localScale = new Vector3(s.x < 0 ? -1 : 1, s.y < 0 ? -1 : 1, 1);
	}
}

public class UILabel : UIWidget
{
	[SerializeField] private string _text = "";
	public string text { get { return _text; } set { _text = value ?? ""; } }
}

public class UISprite : UIWidget
{
	[SerializeField] private string _spriteName = "";
	[SerializeField] private float _fillAmount = 1f;

	public string spriteName { get { return _spriteName; } set { _spriteName = value ?? ""; } }
	public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
}
