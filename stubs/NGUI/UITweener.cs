// Stand-in for the NGUI UI kit's tweens: UITweener, TweenColor, TweenAlpha, TweenScale, TweenPosition.
using UnityEngine;

/// <summary>Moves tweenFactor from 0 to 1 over duration (after delay) in Update and applies it; a Once tween disables itself at the end.</summary>
public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;

	[SerializeField] private float _factor;
	[SerializeField] private bool _forward = true;
	[SerializeField] private bool _primed;
	private bool _started;
	private float _startTime;

	public float tweenFactor { get { return _factor; } set { _factor = Mathf.Clamp01(value); } }
	/// <summary>Called when a Once tween reaches its end (the scene wires it, as the kit's On Finished list).</summary>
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
		if (!_started) { _started = true; _startTime = Time.time + delay; }
		if (Time.time < _startTime) return;
		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		_factor += _forward ? step : -step;
		bool finished = false;
		if (style == Style.Loop)
		{
			if (_factor > 1f) _factor -= Mathf.Floor(_factor);
			else if (_factor < 0f) _factor += Mathf.Ceil(-_factor);
		}
		else if (style == Style.PingPong)
		{
			if (_factor > 1f) { _factor = 2f - _factor; _forward = false; }
			else if (_factor < 0f) { _factor = -_factor; _forward = true; }
		}
		else if (_factor >= 1f || _factor <= 0f)
		{
			_factor = Mathf.Clamp01(_factor);
			finished = true;
		}
		Sample(_factor);
		if (finished) { enabled = false; if (onFinished != null) onFinished(); }
	}

	/// <summary>Back to the start of the current direction, applied at once; the delay counts again.</summary>
	public void ResetToBeginning()
	{
		_started = false;
		_factor = _forward ? 0f : 1f;
		Sample(_factor);
	}

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }
	public void Play(bool forward)
	{
		_forward = forward;
		enabled = true;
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
