// Stand-in for the engine's services: Time, Input, Random, Debug, Application, Screen, Handheld, LayerMask, TouchScreenKeyboard and their enums.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		internal static double _time;
		static float _deltaTime;

		/// <summary>Game time in seconds; advances only when the host steps a frame.</summary>
		public static float time { get { return (float)_time; } }
		public static float deltaTime { get { return _deltaTime; } }
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			_deltaTime = dt;
			_time += _deltaTime;
		}
		internal static void ResetClock() { _time = 0; _deltaTime = 0; frameCount = 0; }
	}

	public enum TouchPhase { Began, Moved, Ended }
	public enum KeyCode { Escape = 27 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
	}

	/// <summary>Input as the host set it for the current frame; one-frame input is cleared after each frame.</summary>
	public static class Input
	{
		static Touch[] _touches = new Touch[0];
		static bool _mouseDown, _mouseUp;
		static Vector3 _mousePosition;
		static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();

		public static int touchCount { get { return _touches.Length; } }
		public static Touch GetTouch(int index) { return _touches[index]; }
		public static Vector3 mousePosition { get { return _mousePosition; } }
		public static bool GetMouseButtonDown(int button) { return button == 0 && _mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && _mouseUp; }
		public static bool GetKeyDown(KeyCode key) { return _keysDown.Contains(key); }

		internal static void SetTouches(Touch[] touches) { _touches = touches ?? new Touch[0]; }
		internal static void SetMouse(bool down, bool up, Vector3 position)
		{
			_mouseDown = down; _mouseUp = up; _mousePosition = position;
		}
		internal static void SetKeyDown(KeyCode key) { _keysDown.Add(key); }
		internal static void EndFrame() { _touches = new Touch[0]; _mouseDown = _mouseUp = false; _keysDown.Clear(); }
		internal static void Clear() { EndFrame(); _mousePosition = Vector3.zero; }
	}

	/// <summary>One seeded generator, so a run repeats with the same seed (default 1).</summary>
	public static class Random
	{
		static System.Random _random = new System.Random(1);

		public static void InitState(int seed) { _random = new System.Random(seed); }
		/// <summary>min inclusive, max exclusive (min when the range is empty).</summary>
		public static int Range(int min, int max) { return max > min ? _random.Next(min, max) : min; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage
	{
		Arabic, Chinese, ChineseSimplified, ChineseTraditional, Dutch, English, French, German, Indonesian,
		Italian, Japanese, Korean, Polish, Portuguese, Russian, Spanish, Thai, Turkish, Vietnamese, Unknown
	}

	public static class Application
	{
		/// <summary>Asks the host to end (EngineHost.QuitRequested).</summary>
		public static void Quit() { EngineHost.RequestQuit(); }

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

	public enum TouchScreenKeyboardType { Default }

	/// <summary>The on-screen keyboard; the host types into the newest open one (EngineHost.FinishKeyboard).</summary>
	public class TouchScreenKeyboard
	{
		static readonly List<TouchScreenKeyboard> _open = new List<TouchScreenKeyboard>();

		public string text { get; set; }
		public bool done { get; private set; }

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default)
		{
			TouchScreenKeyboard k = new TouchScreenKeyboard { text = text ?? "" };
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
			return true;
		}

		internal static void CloseAll()
		{
			foreach (TouchScreenKeyboard k in _open) { k.done = true; }
			_open.Clear();
		}
	}
}
