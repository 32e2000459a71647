// The host's typed commands: frames, button presses, swipes, the back key, the phone's messages,
// and the renderer's stand-in (`show` prints the screen as text, `map` the world around the train).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace GameHost
{
	public static class HostCommands
	{
		public const float FRAME = 1f / 60f;
		const BindingFlags ALL = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		// input for the coming frames, one entry per frame (a swipe takes three)
		static readonly Queue<Action> _input = new Queue<Action>();

		#region frames
		// One frame: the next queued input, then the engine's step.
		public static void Frame()
		{
			if (_input.Count > 0) _input.Dequeue()();
			EngineHost.Step(FRAME);
		}

		// Runs the frames of the given game time (stops early if the game quits).
		public static void Wait(float seconds)
		{
			int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FRAME));
			for (int i = 0; i < frames && !EngineHost.IsQuitRequested; i++) Frame();
		}

		// Runs the frames that the queued input needs.
		public static void FlushInput()
		{
			while (_input.Count > 0 && !EngineHost.IsQuitRequested) Frame();
		}
		#endregion

		#region input
		// A touch that begins and moves 150 px over two frames, and the same as a mouse drag.
		public static void Swipe(string way)
		{
			Vector2 from = new Vector2(Screen.width / 2f, Screen.height / 3f);
			Vector2 move;
			switch (way.ToLowerInvariant())
			{
				case "up": move = new Vector2(0f, 150f); break;
				case "left": move = new Vector2(-150f, 0f); break;
				case "right": move = new Vector2(150f, 0f); break;
				default: throw new ArgumentException("swipe up|left|right");
			}
			Vector2 to = from + move;
			_input.Enqueue(() => { EngineHost.SetTouches(_touch(TouchPhase.Began, from)); EngineHost.SetMouse(true, false, from); });
			_input.Enqueue(() => { EngineHost.SetTouches(_touch(TouchPhase.Moved, to)); EngineHost.SetMouse(false, false, to); });
			_input.Enqueue(() => { EngineHost.SetTouches(_touch(TouchPhase.Ended, to)); EngineHost.SetMouse(false, true, to); });
		}

		static Touch _touch(TouchPhase phase, Vector2 position)
		{
			Touch t = new Touch();
			t.fingerId = 0;
			t.phase = phase;
			t.position = position;
			return t;
		}

		// The back key (Escape) down for one frame.
		public static void Back()
		{
			_input.Enqueue(() => EngineHost.SetKeyDown(KeyCode.Escape));
		}

		// A button press: the public handler on the first active component of that type.
		public static void Click(string componentAndMethod, string argument = null)
		{
			int dot = componentAndMethod.LastIndexOf('.');
			if (dot <= 0) throw new ArgumentException("click Component.method [argument]");
			Type type = findType(componentAndMethod.Substring(0, dot));
			string name = componentAndMethod.Substring(dot + 1);
			Component target = activeComponents(type).FirstOrDefault();
			if (target == null) throw new InvalidOperationException("no active " + type.Name);
			_invoke(target, type.GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == name).ToArray(), argument);
		}

		// The phone's messages: NativeConnect's base methods, less restoreItem, which only the store's
		// restore sends (the billing stand-in); its helpers are never messages.
		static readonly string[] PHONE_MESSAGES = { "StartGame", "IsInstallInfiniteStaircase", "lockVideoAd", "isLoadedVideoAd", "completeVideoAd", "resumePurchaseItem", "completePurchaseItem", "failedPurchaseItem", "restoreEmpty" };

		// The phone's message to NativeConnect (as the engine's SendMessage, private methods too).
		public static void Native(string method, string argument = null)
		{
			if (Array.IndexOf(PHONE_MESSAGES, method) < 0)
			{
				Console.Error.WriteLine("native: " + method + " is not a message from the phone; refused");
				return;
			}
			Component target = activeComponents(typeof(NativeConnect)).FirstOrDefault();
			if (target == null) throw new InvalidOperationException("no NativeConnect");
			_invoke(target, typeof(NativeConnect).GetMethods(ALL).Where(m => m.Name == method).ToArray(), argument ?? string.Empty);
		}

		static void _invoke(Component target, MethodInfo[] methods, string argument)
		{
			int count = argument == null ? 0 : 1;
			MethodInfo method = methods.FirstOrDefault(m => m.GetParameters().Length == count)
				?? methods.FirstOrDefault(m => m.GetParameters().Count(p => !p.IsOptional) <= count && m.GetParameters().Length >= count);
			if (method == null) throw new MissingMethodException(target.GetType().Name + " has no method " + (methods.Length > 0 ? methods[0].Name : "of that name") + " taking " + count + " argument(s)");
			ParameterInfo[] ps = method.GetParameters();
			object[] args = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
				args[i] = i < count ? _convert(argument, ps[i].ParameterType) : ps[i].DefaultValue;
			try { method.Invoke(target, args); }
			catch (TargetInvocationException e) { throw e.InnerException; }
		}

		static object _convert(string text, Type type)
		{
			Type t = Nullable.GetUnderlyingType(type) ?? type;
			if (t == typeof(string)) return text;
			if (t.IsEnum) return Enum.Parse(t, text, true);
			if (t == typeof(bool)) return text == "1" || bool.Parse(text);
			return Convert.ChangeType(text, t, CultureInfo.InvariantCulture);
		}

		public static Type findType(string name)
		{
			Type type = GameScene.gameAssembly.GetTypes().FirstOrDefault(t => t.FullName == name)
				?? GameScene.gameAssembly.GetTypes().FirstOrDefault(t => t.Name == name);
			if (type == null || !typeof(Component).IsAssignableFrom(type)) throw new ArgumentException("no component type " + name);
			return type;
		}

		// Components of a type on active objects, in the scene's order; nothing is added.
		public static IEnumerable<Component> activeComponents(Type type)
		{
			foreach (GameObject go in EngineHost.Objects.ToList())
				if (go != null && go.activeInHierarchy)
					foreach (Component c in EngineHost.ComponentsOf(go))
						if (type.IsInstanceOfType(c)) yield return c;
		}
		#endregion

		#region show and map
		// The screen as text: active labels, active UI sprites with a name, the open popups.
		public static string Show()
		{
			StringBuilder sb = new StringBuilder();
			foreach (Component c in activeComponents(typeof(UIWidget)))
			{
				UILabel label = c as UILabel;
				if (label != null && label.enabled && !string.IsNullOrEmpty(label.text))
					sb.Append(EngineHost.PathOf(c.gameObject)).Append(" = ").AppendLine(label.text.Replace("\n", "\\n"));
				UISprite sprite = c as UISprite;
				if (sprite != null && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName))
					sb.Append(EngineHost.PathOf(c.gameObject)).Append(" : ").AppendLine(sprite.spriteName);
			}
			List<GameData.POPUP_TYPE> popups = GameData.getInstance().popupTypeList;
			sb.Append("popups: ").AppendLine(popups.Count == 0 ? "none" : string.Join(", ", popups));
			return sb.ToString();
		}

		// The label text of the first active label whose path ends with the given suffix.
		public static string labelText(string pathSuffix)
		{
			foreach (Component c in activeComponents(typeof(UILabel)))
				if (EngineHost.PathOf(c.gameObject).EndsWith(pathSuffix)) return ((UILabel)c).text;
			return null;
		}

		const int ROWS = 15, COLS = 21;

		// The world around the train: 15 rows up from the train, 21 columns.
		public static string Map()
		{
			MainGame game = GameScene.mainGame;
			if (game == null) return "map: no scene\n";
			IList blocks = (IList)_field(game, "_blockList");
			int heroIndex = (int)_field(game, "_heroIndex");
			GameData.BonusInfo bonus = (GameData.BonusInfo)_field(game, "_bonusInfo");
			char[,] grid = new char[ROWS, COLS];
			for (int r = 0; r < ROWS; r++) for (int c = 0; c < COLS; c++) grid[r, c] = '.';
			StringBuilder sb = new StringBuilder();

			if (bonus.isActive)
			{
				IList rows = (IList)_field(game, "_bonusBlockList");
				if (rows.Count == 0) return "map: no run\n";
				int hy = (int)_field(rows[Mathf.Min(heroIndex, rows.Count - 1)], "posY");
				Action<int, int, char> put = (lane, y, ch) => { int r = hy + ROWS - 2 - y, c = COLS / 2 + lane - 1; if (r >= 0 && r < ROWS && c >= 0 && c < COLS) grid[r, c] = ch; };
				foreach (object row in rows) for (int lane = 0; lane < 3; lane++) put(lane, (int)_field(row, "posY"), '|');
				foreach (object coin in (IList)_field(game, "_bonusCoinList"))
					if (_visible(coin)) put((int)_field(coin, "posX"), (int)_field(coin, "posY"), 'c');
				put(bonus.heroPosX, hy, 'T');
				sb.AppendLine("map: bonus run, lane " + bonus.heroPosX);
			}
			else
			{
				if (blocks.Count == 0) return "map: no run\n";
				object hero = blocks[Mathf.Clamp(heroIndex, 0, blocks.Count - 1)];
				int hx = (int)_field(hero, "posX"), hy = (int)_field(hero, "posY");
				Action<int, int, char> put = (x, y, ch) => { int r = hy + ROWS - 2 - y, c = x - hx + COLS / 2; if (r >= 0 && r < ROWS && c >= 0 && c < COLS) grid[r, c] = ch; };
				Action<int, char> putAt = (index, ch) => { if (index >= 0 && index < blocks.Count) put((int)_field(blocks[index], "posX"), (int)_field(blocks[index], "posY"), ch); };
				foreach (object block in blocks)
					put((int)_field(block, "posX"), (int)_field(block, "posY"), _rail((GameData.RAIL_WAY)_field(block, "railWay")));
				foreach (object trap in (IList)_field(game, "_trapBlockList"))
					put((int)_field(trap, "posX"), (int)_field(trap, "posY"), 'x');
				foreach (object coin in (IList)_field(game, "_coinList"))
					if (_visible(coin)) putAt((int)_field(coin, "index"), 'c');
				foreach (object ticket in (IList)_field(game, "_pvpTicketList"))
					if (_visible(ticket)) putAt((int)_field(ticket, "index"), 'p');
				int attached = 0;
				foreach (object zombie in (IList)_field(game, "_zombieList"))
				{
					GameObject obj = (GameObject)_field(zombie, "obj");
					if (obj == null) continue;
					if (obj.GetComponent<ZombieManager>().isGetTail) attached++;
					else putAt((int)_field(zombie, "index"), 't');
				}
				for (int i = 1; i <= attached; i++) putAt(heroIndex - i, 'o');
				putAt(heroIndex, 'T');

				string next = "none in sight";
				for (int i = heroIndex + 1; i < blocks.Count; i++)
				{
					object corner = _field(blocks[i], "cornerType");
					if (corner == null) continue;
					next = _turn(corner) + " at block " + i + " (" + (i - heroIndex) + " ahead)";
					break;
				}
				// the turn is swiped while the train stands on its corner rail
				object here = _field(hero, "cornerType");
				if (here != null) next += ", on a " + _turn(here) + " corner now";
				sb.AppendLine("map: train at (" + hx + "," + hy + "), block " + heroIndex + ", next turn " + next);
				// the slide hint over the train after a revive or a dash: the way to swipe
				GameObject slide = (GameObject)_field(game, "_reviveSlide");
				if (slide != null && slide.activeInHierarchy) sb.AppendLine("slide hint: " + slide.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
			}
			for (int r = 0; r < ROWS; r++)
			{
				for (int c = 0; c < COLS; c++) sb.Append(grid[r, c]);
				sb.AppendLine();
			}
			sb.AppendLine("legend: T train, o tail car on the train, t tail car to pick up, c coin, p ticket, x trap, | - / \\ rails");
			return sb.ToString();
		}

		static char _rail(GameData.RAIL_WAY way)
		{
			switch (way)
			{
				case GameData.RAIL_WAY.UP: return '|';
				case GameData.RAIL_WAY.LEFT:
				case GameData.RAIL_WAY.RIGHT: return '-';
				case GameData.RAIL_WAY.UP_LEFT:
				case GameData.RAIL_WAY.LEFT_UP: return '\\';
				default: return '/';
			}
		}

		// the way a corner turns to: UP_RIGHT -> RIGHT
		static string _turn(object corner)
		{
			string way = corner.ToString();
			return way.Substring(way.IndexOf('_') + 1);
		}

		static bool _visible(object info)
		{
			GameObject obj = (GameObject)_field(info, "obj");
			return obj != null && obj.activeSelf;
		}

		static object _field(object o, string name)
		{
			FieldInfo f = o.GetType().GetField(name, ALL);
			if (f != null) return f.GetValue(o);
			return o.GetType().GetProperty(name, ALL).GetValue(o);
		}
		#endregion
	}
}
