// Stand-in for the tk2d sprite kit's clip player: tk2dSpriteAnimator, tk2dSpriteAnimationClip, tk2dSpriteAnimationFrame, with the placeholder clip table.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteAnimationFrame
{
	public bool triggerEvent;
	public int eventInt;
}

public class tk2dSpriteAnimationClip
{
	public enum WrapMode { Loop, Once }

	public string name;
	public tk2dSpriteAnimationFrame[] frames;
	public float fps;
	public WrapMode wrapMode;
}

/// <summary>Plays clips by name; the clock runs in Update. A Once clip stops at its end and raises AnimationCompleted; a loop plays on. Frames flagged with an event raise AnimationEventTriggered when reached.</summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
	#region placeholder clip table
	// The clips are art, so each is a blank placeholder with a length. Patterns: "*x*" contains, "x*" prefix, "*x" suffix,
	// else the exact name; the first match wins. Unlisted clips loop: 8 frames at 8 fps. Once-clips are those whose end
	// the scripts wait for (AnimationCompleted); the slide hints loop and raise eventInt 1 on their middle frame each pass.
	struct ClipSpec { public string pattern; public bool once; public float seconds; public int eventFrame; }
	static ClipSpec Once(string pattern, float seconds) { return new ClipSpec { pattern = pattern, once = true, seconds = seconds, eventFrame = -1 }; }
	static readonly ClipSpec[] ClipTable =
	{
		Once("coin_get_fast", 0.25f),       // coin taken while dashing
		Once("coin_get*", 0.5f),            // coin taken
		Once("coin2_get*", 0.5f),           // big coin taken
		Once("combo_*", 0.8f),              // nice / wow / amazing / infinite
		Once("bonus_text", 1f),             // bonus run banner
		Once("start_game", 1f),             // start banner, then destroyed
		Once("stage_*", 1.5f),              // stage start / clear / failed banners
		Once("revive_effect", 1f),          // revive burst
		Once("miss", 0.5f),                 // missed turn
		Once("tail_get_effect", 0.5f),      // tail car coupled
		Once("*_effect_*", 0.5f),           // train_<id>_effect_<corner> spark on a turned corner
		Once("*_smoke", 0.5f),              // train dust puff
		Once("*_get", 0.5f),                // pvp_ticket_get, tail_<id>_get
		Once("*_hit", 0.5f),                // turn_point_hit
		Once("*_start", 1f),                // station_<map>_start departure
		new ClipSpec { pattern = "slide_*", once = false, seconds = 1f, eventFrame = 4 },
	};
	const float PlaceholderFps = 8f;
	static readonly Dictionary<string, tk2dSpriteAnimationClip> _clips = new Dictionary<string, tk2dSpriteAnimationClip>();

	static bool Matches(string pattern, string name)
	{
		if (pattern.Length > 2 && pattern.StartsWith("*") && pattern.EndsWith("*")) return name.Contains(pattern.Substring(1, pattern.Length - 2));
		if (pattern.EndsWith("*")) return name.StartsWith(pattern.Substring(0, pattern.Length - 1), StringComparison.Ordinal);
		if (pattern.StartsWith("*")) return name.EndsWith(pattern.Substring(1), StringComparison.Ordinal);
		return name == pattern;
	}

	/// <summary>The clip of that name, made once from the table.</summary>
	private tk2dSpriteAnimationClip GetClipByName(string clipName)
	{
		if (_clips.TryGetValue(clipName, out tk2dSpriteAnimationClip clip)) return clip;
		ClipSpec spec = new ClipSpec { once = false, seconds = 1f, eventFrame = -1 };
		foreach (ClipSpec s in ClipTable) if (Matches(s.pattern, clipName)) { spec = s; break; }
		int count = Math.Max(1, (int)Math.Round(spec.seconds * PlaceholderFps));
		clip = new tk2dSpriteAnimationClip
		{
			name = clipName, fps = PlaceholderFps, frames = new tk2dSpriteAnimationFrame[count],
			wrapMode = spec.once ? tk2dSpriteAnimationClip.WrapMode.Once : tk2dSpriteAnimationClip.WrapMode.Loop,
		};
		for (int i = 0; i < count; i++)
			clip.frames[i] = new tk2dSpriteAnimationFrame { triggerEvent = i == spec.eventFrame, eventInt = i == spec.eventFrame ? 1 : 0 };
		_clips[clipName] = clip;
		return clip;
	}
	#endregion

	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

	private tk2dSpriteAnimationClip _clip;
	private bool _playing;
	private float _clipFps;
	private float _clipTime;
	private int _frame;

	public tk2dSpriteAnimationClip CurrentClip { get { return _clip; } }

	/// <summary>Frames per second of the clip now playing; Play sets it back to the clip's own.</summary>
	public float ClipFps { get { return _clipFps; } set { _clipFps = Math.Max(0f, value); } }

	public void Play(string clipName) { PlayClip(GetClipByName(clipName)); }

	private void PlayClip(tk2dSpriteAnimationClip clip)
	{
		_clip = clip;
		_clipFps = clip.fps;
		_clipTime = 0f;
		_frame = 0;
		_playing = true;
		RaiseEvent(0);
	}

	public void Stop() { _playing = false; }

	void Update()
	{
		tk2dSpriteAnimationClip clip = _clip;
		if (!_playing || clip == null) return;
		_clipTime += Time.deltaTime * _clipFps;
		int count = clip.frames.Length;
		bool once = clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once;
		int reached = (int)_clipTime;
		if (once) reached = Math.Min(reached, count - 1);
		while (_frame < reached && _playing && _clip == clip)
		{
			_frame++;
			RaiseEvent(_frame % count);
		}
		if (once && _playing && _clip == clip && _clipTime >= count)
		{
			_playing = false;
			AnimationCompleted?.Invoke(this, clip);
		}
	}

	void RaiseEvent(int frameIndex)
	{
		tk2dSpriteAnimationClip clip = _clip;
		if (clip.frames[frameIndex].triggerEvent) AnimationEventTriggered?.Invoke(this, clip, frameIndex);
	}
}
