// Stand-in for the engine's assets and sound: Resources, TextAsset, AudioClip, AudioSource, Texture2D.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text ?? ""; }
		public string text { get; private set; }
	}

	/// <summary>A blank placeholder sound (the art is not shipped), named after its field or path.</summary>
	public class AudioClip : Object
	{
		internal AudioClip(string name) { this.name = name; }
		public float length { get { return 1f; } }
	}

	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

	/// <summary>A texture whose pixels are kept in memory; the screen it reads is blank (the renderer is text).</summary>
	public class Texture2D : Object
	{
		readonly Color[] _pixels;
		public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipChain = true)
		{
			this.width = width; this.height = height;
			_pixels = new Color[Math.Max(0, width) * Math.Max(0, height)];
		}
		public int width { get; private set; }
		public int height { get; private set; }

		/// <summary>Copies the source rectangle of the (blank, black) screen into the texture at (destX, destY).</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height && destY + y < height; y++)
				for (int x = 0; x < (int)source.width && destX + x < width; x++)
					if (destX + x >= 0 && destY + y >= 0) _pixels[(destY + y) * width + destX + x] = Color.black;
		}

		/// <summary>The pixels live in memory only; there is no graphics card copy to update.</summary>
		public void Apply() { }
	}

	/// <summary>Data files shipped under the output folder's Resources/ are read for real; anything else is a blank placeholder named after the path.</summary>
	public static class Resources
	{
		static readonly string[] _dataExtensions = { ".json", ".txt", ".bytes" };
		static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type type)
		{
			string key = type.FullName + ":" + path;
			if (_cache.TryGetValue(key, out Object cached)) return cached;
			string shortName = Path.GetFileName(path);
			string file = null;
			foreach (string ext in _dataExtensions)
			{
				string candidate = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
				if (File.Exists(candidate)) { file = candidate; break; }
			}
			Object asset;
			if (file != null && type.IsAssignableFrom(typeof(TextAsset))) asset = new TextAsset(File.ReadAllText(file)) { name = shortName };
			else if (type == typeof(TextAsset)) { Debug.LogWarning("no data file Resources/" + path); return null; }
			else if (type == typeof(Object) || type == typeof(GameObject)) asset = EngineHost.MakeTemplate(shortName);
			else if (type == typeof(AudioClip)) asset = new AudioClip(shortName);
			else if (type == typeof(Texture2D)) asset = new Texture2D(1, 1) { name = shortName };
			else if (!type.IsAbstract && typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
				asset = (Object)Activator.CreateInstance(type);
			else return null;
			asset.name = shortName;
			_cache[key] = asset;
			return asset;
		}

		internal static void ClearCache() { _cache.Clear(); }
	}

	/// <summary>Plays nothing audible; each sound played is logged as "sound: name" on standard error.</summary>
	public class AudioSource : Behaviour
	{
		[SerializeField] private AudioClip _clip;
		public bool loop;
		public bool mute;
		bool _playing;
		double _startTime;

		/// <summary>The clip the scene gave this source: a placeholder named after its object until the game sets one.</summary>
		public AudioClip clip { get { return _clip ?? (_clip = new AudioClip(name)); } set { _clip = value; } }

		public bool isPlaying { get { return _playing && clip != null && (loop || Time._time < _startTime + clip.length); } }

		public void Play()
		{
			if (clip == null || !CanPlay()) return;
			_playing = true;
			_startTime = Time._time;
			if (!mute) Console.Error.WriteLine("sound: " + clip.name);
		}

		public void Stop() { _playing = false; }

		public void PlayOneShot(AudioClip oneShot)
		{
			if (oneShot == null || !CanPlay()) return;
			if (!mute) Console.Error.WriteLine("sound: " + oneShot.name);
		}

		bool CanPlay()
		{
			if (isActiveAndEnabled) return true;
			Debug.LogWarning("Can not play a disabled audio source (" + name + ")");
			return false;
		}
	}
}
