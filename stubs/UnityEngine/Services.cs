// Stand-in for the engine's services: Time, Input, Random, Debug, Application, Screen, Handheld, LayerMask, TouchScreenKeyboard and their enums.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static double _time, _realTime;
		static float _deltaTime, _timeScale = 1f;

		/// <summary>Game time in seconds; advances only when the host steps a frame.</summary>
		public static float time { get { return (float)_time; } }
		public static float deltaTime { get { return _deltaTime; } }
		public static float timeScale { get { return _timeScale; } set { _timeScale = Math.Max(0f, value); } }
		public static float realtimeSinceStartup { get { return (float)_realTime; } }
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			_deltaTime = dt * _timeScale;
			_time += _deltaTime;
			_realTime += dt;
		}
		internal static void ResetClock() { _time = _realTime = 0; _deltaTime = 0; _timeScale = 1f; frameCount = 0; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
	}

	/// <summary>Input as the host set it for the current frame; one-frame input is cleared after each frame.</summary>
	public static class Input
	{
		static Touch[] _touches = new Touch[0];
		static bool _mouseDown, _mouseHeld, _mouseUp;
		static Vector3 _mousePosition;
		static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();

		public static int touchCount { get { return _touches.Length; } }
		public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }
		public static Touch GetTouch(int index) { return _touches[index]; }
		public static Vector3 mousePosition { get { return _mousePosition; } }
		public static bool GetMouseButtonDown(int button) { return button == 0 && _mouseDown; }
		public static bool GetMouseButton(int button) { return button == 0 && (_mouseHeld || _mouseDown); }
		public static bool GetMouseButtonUp(int button) { return button == 0 && _mouseUp; }
		public static bool GetKeyDown(KeyCode key) { return _keysDown.Contains(key); }

		internal static void SetTouches(Touch[] touches) { _touches = touches ?? new Touch[0]; }
		internal static void SetMouse(bool down, bool held, bool up, Vector3 position)
		{
			_mouseDown = down; _mouseHeld = held; _mouseUp = up; _mousePosition = position;
		}
		internal static void SetKeyDown(KeyCode key) { _keysDown.Add(key); }
		internal static void EndFrame() { _touches = new Touch[0]; _mouseDown = _mouseUp = false; _keysDown.Clear(); }
		internal static void Clear() { EndFrame(); _mouseHeld = false; _mousePosition = Vector3.zero; }
	}

	/// <summary>One seeded generator, so a run repeats with the same seed (default 1).</summary>
	public static class Random
	{
		static System.Random _random = new System.Random(1);

		public static void InitState(int seed) { _random = new System.Random(seed); }
		/// <summary>min inclusive, max exclusive (min when the range is empty).</summary>
		public static int Range(int min, int max) { return max > min ? _random.Next(min, max) : min; }
		/// <summary>Both ends inclusive.</summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static float value { get { return (float)(_random.Next() / (double)(int.MaxValue - 1)); } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer, Android, IPhonePlayer }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage
	{
		Arabic, Chinese, ChineseSimplified, ChineseTraditional, Dutch, English, French, German, Indonesian,
		Italian, Japanese, Korean, Polish, Portuguese, Russian, Spanish, Thai, Turkish, Vietnamese, Unknown
	}

	public static class Application
	{
		/// <summary>Asks the host to end (EngineHost.QuitRequested).</summary>
		public static void Quit() { EngineHost.RequestQuit(); }

		public static RuntimePlatform platform
		{
			get
			{
				if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
				return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
			}
		}

		/// <summary>From the setting GAME_LANGUAGE (a SystemLanguage name), English by default.</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				string name = Environment.GetEnvironmentVariable("GAME_LANGUAGE");
				return Enum.TryParse(name, true, out SystemLanguage language) ? language : SystemLanguage.English;
			}
		}

		/// <summary>The game's services here are loopback stand-ins on this machine, so they are always reachable.</summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		/// <summary>The save folder from the setting GAME_SAVE_DIR (default ./save).</summary>
		public static string persistentDataPath
		{
			get { return Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? "save"); }
		}

		public static void OpenURL(string url) { Debug.Log("open url: " + url); }
	}

	/// <summary>A portrait phone screen.</summary>
	public static class Screen
	{
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
	}

	public static class Handheld
	{
		public static void Vibrate() { Debug.Log("vibrate"); }
	}

	public static class LayerMask
	{
		static readonly string[] _layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public static int NameToLayer(string layerName) { return Array.IndexOf(_layers, layerName); }
	}

	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	/// <summary>The on-screen keyboard; the host types into the newest open one (EngineHost.FinishKeyboard).</summary>
	public class TouchScreenKeyboard
	{
		static readonly List<TouchScreenKeyboard> _open = new List<TouchScreenKeyboard>();

		public string text { get; set; }
		public bool done { get; private set; }
		public bool active { get; set; }
		public bool wasCanceled { get; private set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default,
			bool autocorrection = true, bool multiline = false, bool secure = false)
		{
			TouchScreenKeyboard k = new TouchScreenKeyboard { text = text ?? "", active = true };
			_open.Add(k);
			Debug.Log("keyboard opened (" + keyboardType + ")");
			return k;
		}

		internal static bool Finish(string text)
		{
			if (_open.Count == 0) return false;
			TouchScreenKeyboard k = _open[_open.Count - 1];
			_open.RemoveAt(_open.Count - 1);
			k.text = text ?? "";
			k.done = true;
			k.active = false;
			return true;
		}

		internal static void CloseAll()
		{
			foreach (TouchScreenKeyboard k in _open) { k.wasCanceled = true; k.done = true; k.active = false; }
			_open.Clear();
		}
	}
}
