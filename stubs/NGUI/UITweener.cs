// Stand-in for the NGUI UI kit's tweens: UITweener, TweenColor, TweenAlpha, TweenScale, TweenPosition.
using UnityEngine;

/// <summary>Moves the tween's factor from 0 to 1 over duration in Update and applies it; the tween disables itself at the end.</summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;

	[SerializeField] private float _factor;
	[SerializeField] private bool _primed;
	/// <summary>Called when the tween reaches its end (the scene wires it, as the kit's On Finished list).</summary>
	public System.Action onFinished;

	void Awake()
	{
		// A tween added without set values starts from and ends at what the target shows now.
		if (_primed) return;
		_primed = true;
		Prime();
	}

	void Update()
	{
		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		_factor += step;
		bool finished = false;
		if (_factor >= 1f || _factor <= 0f)
		{
			_factor = Mathf.Clamp01(_factor);
			finished = true;
		}
		Sample(_factor);
		if (finished) { enabled = false; if (onFinished != null) onFinished(); }
	}

	/// <summary>Back to the start, applied at once.</summary>
	public void ResetToBeginning()
	{
		_factor = 0f;
		Sample(_factor);
	}

	protected UIWidget widget { get { return (UIWidget)gameObject.FindComponent(typeof(UIWidget)); } }

	protected abstract void Prime();
	protected abstract void Sample(float factor);
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;
	[SerializeField] private Color _value = Color.white;

	public Color value
	{
		get { return widget != null ? widget.color : _value; }
		set { _value = value; if (widget != null) widget.color = value; }
	}
	protected override void Prime() { from = to = value; }
	protected override void Sample(float factor) { value = Color.Lerp(from, to, factor); }
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	[SerializeField] private float _value = 1f;

	public float value
	{
		get { return widget != null ? widget.alpha : _value; }
		set { _value = value; if (widget != null) widget.alpha = value; }
	}
	protected override void Prime() { from = to = value; }
	protected override void Sample(float factor) { value = Mathf.Lerp(from, to, factor); }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }
	protected override void Prime() { from = to = value; }
	protected override void Sample(float factor) { value = Vector3.Lerp(from, to, factor); }
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }
	protected override void Prime() { from = to = value; }
	protected override void Sample(float factor) { value = Vector3.Lerp(from, to, factor); }
}
