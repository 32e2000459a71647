// The start: plays the engine's part for the game's scripts. Builds the scene, runs frames of
// 1/60 s and reads typed commands on standard input, one a line. Settings are environment
// variables (see README.md); the engine's log goes to standard error.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

namespace GameHost
{
	public static class Program
	{
		static bool _realtime;
		static readonly Stopwatch _clock = new Stopwatch();
		static double _waitUntil;

		public static int Main(string[] args)
		{
			_realtime = Environment.GetEnvironmentVariable("GAME_REALTIME") == "1";
			ReceiptServer.Start();	// the receipt-check server's stand-in, inside this process

			GameScene.Reset();
			GameScene.Build();
			HostCommands.Frame();	// the first frame runs every Start

			if (_realtime) _runRealtime();
			else
			{
				string line;
				while (!EngineHost.IsQuitRequested && (line = Console.In.ReadLine()) != null)
					if (!Execute(line, Console.Out)) break;
			}
			Console.Out.Flush();
			return 0;
		}

		// Frames at wall-clock speed; a background reader queues the commands.
		static void _runRealtime()
		{
			ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
			bool eof = false;
			Thread reader = new Thread(() =>
			{
				string l;
				while ((l = Console.In.ReadLine()) != null) lines.Enqueue(l);
				eof = true;
			});
			reader.IsBackground = true;
			reader.Start();
			_clock.Start();
			double nextFrame = 0;
			while (!EngineHost.IsQuitRequested)
			{
				double now = _clock.Elapsed.TotalSeconds;
				string line;
				while (now >= _waitUntil && lines.TryDequeue(out line))
				{
					if (!Execute(line, Console.Out)) return;
					now = _clock.Elapsed.TotalSeconds;
				}
				if (eof && lines.IsEmpty && now >= _waitUntil) return;
				if (nextFrame < now - 0.25) nextFrame = now;	// too far behind: drop frames rather than race
				while (nextFrame <= now && !EngineHost.IsQuitRequested)
				{
					HostCommands.Frame();
					nextFrame += HostCommands.FRAME;
				}
				Thread.Sleep(Math.Max(0, (int)((nextFrame - _clock.Elapsed.TotalSeconds) * 1000)));
			}
		}

		// Runs one command line; false when the host should end.
		public static bool Execute(string line, TextWriter output)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) return true;
			string[] parts = line.Split(new[] { ' ' }, 2);
			string command = parts[0].ToLowerInvariant();
			string rest = parts.Length > 1 ? parts[1].Trim() : null;
			string[] words = rest == null ? new string[0] : rest.Split(new[] { ' ' }, 2);
			string argument = words.Length > 1 ? words[1].Trim() : null;
			try
			{
				switch (command)
				{
					case "wait":
						float seconds = float.Parse(rest, CultureInfo.InvariantCulture);
						if (_realtime) _waitUntil = _clock.Elapsed.TotalSeconds + seconds;
						else HostCommands.Wait(seconds);
						break;
					case "click": HostCommands.Click(words[0], argument); break;
					case "swipe": HostCommands.Swipe(rest); _flush(); break;
					case "back": HostCommands.Back(); _flush(); break;
					case "native": HostCommands.Native(words[0], argument); break;
					case "buy": Billing.Buy(int.Parse(rest, CultureInfo.InvariantCulture)); break;
					case "restore": Billing.Restore(); break;
					case "keyboard":
						if (!EngineHost.FinishKeyboard(rest ?? string.Empty)) Console.Error.WriteLine("keyboard: no keyboard open");
						break;
					case "pause": EngineHost.ApplicationPause(true); break;
					case "resume": EngineHost.ApplicationPause(false); break;
					case "show": output.Write(HostCommands.Show()); break;
					case "map": output.Write(HostCommands.Map()); break;
					case "quit": return false;
					default: Console.Error.WriteLine("unknown command: " + line); break;
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(command + ": " + e.GetType().Name + ": " + e.Message);
			}
			output.Flush();
			return !EngineHost.IsQuitRequested;
		}

		// In step mode an input's frames run at once; in wall-clock mode the running frames take it.
		static void _flush()
		{
			if (!_realtime) HostCommands.FlushInput();
		}
	}
}
