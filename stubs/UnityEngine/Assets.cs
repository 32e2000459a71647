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

	/// <summary>Data files shipped under the output folder's Resources/ are read for real; a sound is a blank placeholder named after the path.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object
		{
			string key = typeof(T).FullName + ":" + path;
			if (_cache.TryGetValue(key, out Object cached)) return (T)cached;
			Object asset;
			if (typeof(T) == typeof(TextAsset))
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
				if (!File.Exists(file)) { Debug.LogWarning("no data file Resources/" + path); return null; }
				asset = new TextAsset(File.ReadAllText(file));
			}
			else if (typeof(T) == typeof(AudioClip)) asset = new AudioClip(path);
			else return null;
			asset.name = Path.GetFileName(path);
			_cache[key] = asset;
			return (T)asset;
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
