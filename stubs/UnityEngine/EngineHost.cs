// Stand-in for the engine's player loop: object registry, lifecycle calls, frame stepping, coroutines, invokes, scene wiring and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>What the host drives: frames, input, pause, the keyboard, and a view of every live object.</summary>
	public static class EngineHost
	{
		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		const int MaxWiringDepth = 6;

		sealed class Hooks { public MethodInfo Awake, Start, Update, LateUpdate, OnEnable, OnDisable, OnDestroy, OnApplicationPause; }
		sealed class InvokeEntry { public MonoBehaviour owner; public string name; public double due; public bool cancelled; }

		static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> _pendingStart = new List<MonoBehaviour>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, double>> _destroyQueue = new List<KeyValuePair<Object, double>>();
		static readonly List<Action> _nextFrame = new List<Action>();
		static readonly Dictionary<Type, Hooks> _hooks = new Dictionary<Type, Hooks>();
		static readonly Dictionary<string, MethodInfo> _named = new Dictionary<string, MethodInfo>();
		static readonly Dictionary<Type, FieldInfo[]> _wireFields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, FieldInfo[]> _copyFields = new Dictionary<Type, FieldInfo[]>();
		static readonly List<Type> _wireChain = new List<Type>();
		static bool _inStep, _inEndOfFrame;

		#region host API
		public static event Action QuitRequested;
		public static bool IsQuitRequested { get; private set; }

		/// <summary>Every live object of the scene, roots and children, in creation order (prefab templates excluded).</summary>
		public static IReadOnlyList<GameObject> Objects
		{
			get { return _objects.Where(g => !g._destroyed && !InTemplate(g)).ToList(); }
		}

		public static string PathOf(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform._parent; !(t is null); t = t._parent) path = t.name + "/" + path;
			return path;
		}

		/// <summary>Destroys every object now (without callbacks) and sets time, input, coroutines, invokes, the keyboard, resources and the random seed back to the start.</summary>
		public static void Reset()
		{
			foreach (GameObject g in _objects)
			{
				g._destroyed = true;
				foreach (Component c in g._components) c._destroyed = true;
			}
			_objects.Clear(); _behaviours.Clear(); _pendingStart.Clear(); _coroutines.Clear(); _invokes.Clear();
			_destroyQueue.Clear(); lock (_nextFrame) _nextFrame.Clear(); _wireChain.Clear();
			_inStep = _inEndOfFrame = false;
			Time.ResetClock();
			Input.Clear();
			TouchScreenKeyboard.CloseAll();
			Resources.ClearCache();
			// Seeds the random generator with a fixed value, so every reset replays the same
			// random numbers; Unity seeds it differently at each start of the player.
			Random.InitState(1);
			Social.Active = null;
			Advertisements.Advertisement.ResetState();
			IsQuitRequested = false;
		}

		/// <summary>One frame: time, pending Starts, next-frame actions, Update, coroutines and invokes, LateUpdate, end-of-frame coroutines, destroy queue, then one-frame input is cleared.</summary>
		public static void Step(float deltaTime)
		{
			_inStep = true;
			try
			{
				Time.Advance(deltaTime);
				RunStarts();
				Action[] actions;
				lock (_nextFrame) { actions = _nextFrame.ToArray(); _nextFrame.Clear(); }
				foreach (Action a in actions) Guard(a, "next-frame action");
				foreach (MonoBehaviour mb in _behaviours.ToArray())
					if (Ready(mb) && HooksOf(mb).Update != null) Call(mb, HooksOf(mb).Update);
				RunCoroutines(false);
				RunInvokes();
				foreach (MonoBehaviour mb in _behaviours.ToArray())
					if (Ready(mb) && HooksOf(mb).LateUpdate != null) Call(mb, HooksOf(mb).LateUpdate);
				_inEndOfFrame = true;
				RunCoroutines(true);
				_inEndOfFrame = false;
				RunDestroyQueue();
			}
			finally
			{
				_inStep = _inEndOfFrame = false;
				Input.EndFrame();
			}
		}

		/// <summary>Sends OnApplicationPause(paused) to every enabled script of an active object that has it.</summary>
		public static void ApplicationPause(bool paused)
		{
			foreach (MonoBehaviour mb in _behaviours.ToArray())
				if (mb._live && HooksOf(mb).OnApplicationPause != null) Call(mb, HooksOf(mb).OnApplicationPause, paused);
		}

		public static void SetTouches(params Touch[] touches) { Input.SetTouches(touches); }
		public static void SetMouse(bool down, bool up, Vector3 position) { Input.SetMouse(down, up, position); }
		public static void SetKeyDown(KeyCode key) { Input.SetKeyDown(key); }

		/// <summary>Completes the newest open on-screen keyboard with this text; false when none is open.</summary>
		public static bool FinishKeyboard(string text) { return TouchScreenKeyboard.Finish(text); }

		/// <summary>The components an object carries now (nothing is added).</summary>
		public static IReadOnlyList<Component> ComponentsOf(GameObject go) { return go._components.Where(c => !c._destroyed).ToList(); }

		/// <summary>Runs an action at the start of the next frame (after pending Starts, before Update); callable from any thread.</summary>
		public static void RunNextFrame(Action action) { lock (_nextFrame) _nextFrame.Add(action); }
		#endregion

		#region registry and lifecycle
		internal static void Register(GameObject g) { _objects.Add(g); }
		internal static void RequestQuit() { IsQuitRequested = true; QuitRequested?.Invoke(); }

		internal static bool InTemplate(GameObject g)
		{
			Transform t = g.transform;
			while (!(t._parent is null)) t = t._parent;
			return t.gameObject._template;
		}

		internal static bool CanAdd(Type t)
		{
			return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters && t != typeof(Transform);
		}

		static Hooks HooksOf(MonoBehaviour mb)
		{
			Type t = mb.GetType();
			if (!_hooks.TryGetValue(t, out Hooks h))
			{
				h = new Hooks
				{
					Awake = FindMethod(t, "Awake", Type.EmptyTypes), Start = FindMethod(t, "Start", Type.EmptyTypes),
					Update = FindMethod(t, "Update", Type.EmptyTypes), LateUpdate = FindMethod(t, "LateUpdate", Type.EmptyTypes),
					OnEnable = FindMethod(t, "OnEnable", Type.EmptyTypes), OnDisable = FindMethod(t, "OnDisable", Type.EmptyTypes),
					OnDestroy = FindMethod(t, "OnDestroy", Type.EmptyTypes),
					OnApplicationPause = FindMethod(t, "OnApplicationPause", new[] { typeof(bool) }),
				};
				_hooks[t] = h;
			}
			return h;
		}

		static MethodInfo FindMethod(Type t, string name, Type[] args)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, AnyInstance, null, args, null);
				if (m != null) return m;
			}
			return null;
		}

		/// <summary>The named method of a script class, any access, with no parameter.</summary>
		internal static MethodInfo FindNamedMethod(Type t, string name)
		{
			string key = t.FullName + ":" + name;
			if (!_named.TryGetValue(key, out MethodInfo m))
			{
				for (Type b = t; b != null && m == null; b = b.BaseType)
					m = b.GetMethods(AnyInstance).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
				_named[key] = m;
			}
			return m;
		}

		internal static object Call(MonoBehaviour mb, MethodInfo m, params object[] args)
		{
			try { return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null); }
			catch (Exception e) { Report(e, mb.GetType().Name + "." + m.Name); return null; }
		}

		static void Guard(Action a, string where)
		{
			try { a(); } catch (Exception e) { Report(e, where); }
		}

		static void Report(Exception e, string where)
		{
			Console.Error.WriteLine("Exception in " + where + ": " + e);
		}

		static bool Ready(MonoBehaviour mb) { return mb._started && mb._live && !mb._destroyed; }

		/// <summary>Runs Awake when first due, then sends OnEnable / OnDisable when "enabled and active in the hierarchy" changed.</summary>
		internal static void Refresh(MonoBehaviour mb)
		{
			if (mb._destroyed) return;
			if (!mb._awoken && mb._go.activeInHierarchy) Awake(mb);
			bool live = mb._awoken && mb.enabled && mb._go.activeInHierarchy;
			if (live == mb._live) return;
			mb._live = live;
			MethodInfo m = live ? HooksOf(mb).OnEnable : HooksOf(mb).OnDisable;
			if (m != null) Call(mb, m);
		}

		static void Awake(MonoBehaviour mb)
		{
			if (mb._awoken) return;
			mb._awoken = true;
			if (HooksOf(mb).Awake != null) Call(mb, HooksOf(mb).Awake);
		}

		static IEnumerable<GameObject> Subtree(GameObject g)
		{
			yield return g;
			foreach (Transform c in g.transform._children.ToArray())
				foreach (GameObject d in Subtree(c.gameObject)) yield return d;
		}

		internal static void SetActive(GameObject g, bool value)
		{
			if (g._activeSelf == value || g._destroyed) return;
			g._activeSelf = value;
			HierarchyChanged(g);
		}

		/// <summary>After an activation or parent change: OnEnable/OnDisable down the hierarchy; coroutines of deactivated objects stop.</summary>
		internal static void HierarchyChanged(GameObject g)
		{
			foreach (GameObject d in Subtree(g).ToList())
			{
				foreach (Component c in d._components.ToArray())
					if (c is MonoBehaviour mb) Refresh(mb);
				if (!d.activeInHierarchy)
					foreach (Component c in d._components)
						if (c is MonoBehaviour mb) StopRoutines(mb, r => true);
			}
		}

		internal static Component Add(GameObject g, Type t)
		{
			if (g._destroyed) return null;
			if (!CanAdd(t)) throw new ArgumentException("cannot add a component of type " + t.Name);
			Component c = (Component)Activator.CreateInstance(t, true);
			Attach(g, c);
			// Unlike Unity, where AddComponent leaves unassigned public references null, each null
			// public GameObject, Component or AudioClip field is given a made-up object here, as
			// if a scene had set it; the same filling runs again on every instantiated copy after
			// its fields are copied.
			Wire(c);
			if (c is MonoBehaviour mb)
			{
				if (!InTemplate(g)) Awake(mb);
				Refresh(mb);
			}
			return c;
		}

		static void Attach(GameObject g, Component c)
		{
			c._go = g;
			g._components.Add(c);
			if (c is MonoBehaviour mb) { _behaviours.Add(mb); _pendingStart.Add(mb); }
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in _pendingStart.ToArray())
			{
				if (mb._destroyed) { _pendingStart.Remove(mb); continue; }
				if (!mb._live) continue;
				_pendingStart.Remove(mb);
				mb._started = true;
				MethodInfo start = HooksOf(mb).Start;
				if (start != null && Call(mb, start) is IEnumerator routine) StartRoutine(mb, routine);
			}
		}
		#endregion

		#region destroy
		internal static void QueueDestroy(Object o)
		{
			if (o is null || o._destroyed) return;
			_destroyQueue.Add(new KeyValuePair<Object, double>(o, Time._time));
		}

		static void RunDestroyQueue()
		{
			for (int round = 0; round < 16; round++)
			{
				List<Object> due = _destroyQueue.Where(p => p.Value <= Time._time + 1e-6).Select(p => p.Key).ToList();
				if (due.Count == 0) break;
				_destroyQueue.RemoveAll(p => due.Contains(p.Key));
				foreach (Object o in due) DestroyNow(o);
			}
			_behaviours.RemoveAll(b => b._destroyed);
			_objects.RemoveAll(g => g._destroyed);
		}

		static void DestroyNow(Object o)
		{
			if (o._destroyed) return;
			if (o is Transform) { Debug.LogError("Destroying the transform of " + o.name + " is not allowed"); return; }
			if (!(o is GameObject) && !(o is Component)) { o._destroyed = true; return; }	// an asset (texture, clip): freed
			List<Component> comps;
			GameObject g = o as GameObject;
			if (g != null) comps = Subtree(g).SelectMany(d => d._components).ToList();
			else comps = new List<Component> { (Component)o };
			foreach (Component c in comps)
				if (c is MonoBehaviour mb && mb._live) { mb._live = false; if (HooksOf(mb).OnDisable != null) Call(mb, HooksOf(mb).OnDisable); }
			foreach (Component c in comps)
				if (c is MonoBehaviour mb && mb._awoken && HooksOf(mb).OnDestroy != null) Call(mb, HooksOf(mb).OnDestroy);
			foreach (Component c in comps)
			{
				c._destroyed = true;
				if (c is MonoBehaviour mb) { StopRoutines(mb, r => true); CancelInvokes(mb, null); }
			}
			if (g != null)
			{
				foreach (GameObject d in Subtree(g).ToList()) d._destroyed = true;
				if (!(g.transform._parent is null)) g.transform._parent._children.Remove(g.transform);
				g.transform._parent = null;
			}
			else ((Component)o)._go._components.Remove((Component)o);
		}
		#endregion

		#region coroutines and invokes
		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (owner._destroyed || !owner._go.activeInHierarchy)
			{
				// Unity logs this case as an error; this stub logs it only as a warning.
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			_coroutines.Add(co);
			Advance(co);
			return co;
		}

		/// <summary>Runs the coroutine until its next yield and records what it waits for.</summary>
		static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Report(e, "coroutine of " + co.owner.GetType().Name); Finish(co); return; }
				if (co.done) return;
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { Finish(co); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				if (y is Coroutine other)
				{
					if (other.done) continue;
					co.wait = Coroutine.Wait.Routine; co.waitFor = other; return;
				}
				if (y is WaitForSeconds w) { co.wait = Coroutine.Wait.Time; co.resumeTime = Time._time + w.seconds; return; }
				if (y is WaitForEndOfFrame)
				{
					co.wait = Coroutine.Wait.EndOfFrame;
					co.resumeFrame = _inStep && !_inEndOfFrame ? Time.frameCount : Time.frameCount + 1;
					return;
				}
				// Any other yielded value, null included, resumes one frame later here; Unity
				// waits for the physics step on WaitForFixedUpdate and for completion on an
				// AsyncOperation, which this stub does not.
				co.wait = Coroutine.Wait.Frame;
				co.resumeFrame = Time.frameCount + 1;
				return;
			}
		}

		static void Finish(Coroutine co) { co.done = true; co.stack.Clear(); }

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in _coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner._destroyed || !co.owner._go.activeInHierarchy) { Finish(co); continue; }
				bool ready;
				switch (co.wait)
				{
					case Coroutine.Wait.EndOfFrame: ready = endOfFrame && Time.frameCount >= co.resumeFrame; break;
					case Coroutine.Wait.Frame: ready = !endOfFrame && Time.frameCount >= co.resumeFrame; break;
					case Coroutine.Wait.Time: ready = !endOfFrame && Time._time + 1e-6 >= co.resumeTime; break;
					default: ready = !endOfFrame && co.waitFor.done; break;
				}
				if (ready) Advance(co);
			}
			// A coroutine waiting on another resumes in the frame that one ends.
			for (int round = 0; round < 16 && !endOfFrame; round++)
			{
				List<Coroutine> woken = _coroutines.Where(c => !c.done && c.wait == Coroutine.Wait.Routine && c.waitFor.done).ToList();
				if (woken.Count == 0) break;
				foreach (Coroutine co in woken) if (!co.owner._destroyed && co.owner._go.activeInHierarchy) Advance(co); else Finish(co);
			}
			_coroutines.RemoveAll(c => c.done);
		}

		internal static void StopRoutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in _coroutines.ToArray())
				if (ReferenceEquals(co.owner, owner) && !co.done && match(co)) Finish(co);
		}

		internal static void AddInvoke(MonoBehaviour owner, string name, float time)
		{
			_invokes.Add(new InvokeEntry { owner = owner, name = name, due = Time._time + time });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string name)
		{
			foreach (InvokeEntry e in _invokes)
				if (ReferenceEquals(e.owner, owner) && (name == null || e.name == name)) e.cancelled = true;
			_invokes.RemoveAll(e => e.cancelled);
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in _invokes.ToArray())
			{
				if (e.cancelled || e.owner._destroyed) { e.cancelled = true; continue; }
				if (Time._time + 1e-6 < e.due) continue;
				e.cancelled = true;
				MethodInfo m = FindNamedMethod(e.owner.GetType(), e.name);
				if (m == null) Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
				else Call(e.owner, m);
			}
			_invokes.RemoveAll(e => e.cancelled);
		}
		#endregion

		#region scene wiring
		static bool Wireable(Type t)
		{
			return t == typeof(GameObject) || t == typeof(AudioClip) || typeof(Component).IsAssignableFrom(t);
		}

		/// <summary>Fills each public GameObject / Component / AudioClip field still null with an object named after the field: a child for scene references, a detached inactive template for "...Prefab"/"...Prafab".</summary>
		static void Wire(Component c)
		{
			Type type = c.GetType();
			if (!_wireFields.TryGetValue(type, out FieldInfo[] fields))
				_wireFields[type] = fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => Wireable(f.FieldType) && !f.IsInitOnly).ToArray();
			if (fields.Length == 0 || _wireChain.Count >= MaxWiringDepth) return;
			_wireChain.Add(type);
			try
			{
				foreach (FieldInfo f in fields)
				{
					if (!(f.GetValue(c) is null)) continue;
					object value = MakeFor(c._go, f.Name, f.FieldType);
					if (value != null) f.SetValue(c, value);
				}
			}
			finally { _wireChain.RemoveAt(_wireChain.Count - 1); }
		}

		static object MakeFor(GameObject owner, string name, Type type)
		{
			if (type == typeof(AudioClip)) return new AudioClip(name);
			if (type != typeof(GameObject) && type != typeof(Transform) && (!CanAdd(type) || _wireChain.Contains(type))) return null;
			GameObject g;
			if (name.EndsWith("Prefab") || name.EndsWith("Prafab")) g = MakeTemplate(name);
			else
			{
				Transform existing = owner.transform.Find(name);
				if (existing != null) g = existing.gameObject;
				else
				{
					g = new GameObject(name);
					g.transform.SetParent(owner.transform, false);
				}
			}
			if (type == typeof(GameObject)) return g;
			if (type == typeof(Transform)) return g.transform;
			return g.GetComponent(type);
		}

		/// <summary>A detached, inactive object standing for a prefab the scene would carry.</summary>
		static GameObject MakeTemplate(string name)
		{
			GameObject g = new GameObject(name) { _template = true };
			g._activeSelf = false;
			return g;
		}
		#endregion

		#region instantiate
		internal static T Clone<T>(T original) where T : Object
		{
			if (original is null || original._destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject g) return CloneObject(g) as T;
			if (original is Component c)
			{
				GameObject copy = CloneObject(c._go);
				int index = c._go._components.IndexOf(c);
				return copy._components[index] as T;
			}
			// The copy is member-wise, so arrays and other references inside the asset are shared
			// with the original (a copied Texture2D writes into the same pixel array); Unity's
			// Instantiate gives an independent asset.
			Object asset = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
			asset.name = original.name + "(Clone)";
			return (T)asset;
		}

		/// <summary>A copy of the object and its children with fresh components of the same types; public and [SerializeField] fields are copied, references into the copied hierarchy pointing at the copies; then Awake/OnEnable run.</summary>
		static GameObject CloneObject(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = Build(original, null, map, pairs, true);
			foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
			foreach (KeyValuePair<Component, Component> p in pairs) Wire(p.Value);
			bool template = InTemplate(root);
			foreach (KeyValuePair<Component, Component> p in pairs)
				if (p.Value is MonoBehaviour mb && !mb._destroyed)
				{
					if (!template) Awake(mb);
					Refresh(mb);
				}
			return root;
		}

		static GameObject Build(GameObject o, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs, bool isRoot)
		{
			GameObject g = new GameObject(isRoot ? o.name + "(Clone)" : o.name);
			g._activeSelf = isRoot ? (o._template || o._activeSelf) : o._activeSelf;
			g.layer = o.layer;
			map[o] = g;
			map[o.transform] = g.transform;
			if (!(parent is null)) { g.transform._parent = parent; parent._children.Add(g.transform); }
			g.transform.localPosition = o.transform.localPosition;
			g.transform.localRotation = o.transform.localRotation;
			g.transform.localScale = o.transform.localScale;
			foreach (Component c in o._components)
			{
				if (c is Transform || c._destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				Attach(g, n);
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform child in o.transform._children.ToArray())
				if (!child._destroyed) Build(child.gameObject, g.transform, map, pairs, false);
			return g;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			Type type = src.GetType();
			if (!_copyFields.TryGetValue(type, out FieldInfo[] fields))
			{
				List<FieldInfo> list = new List<FieldInfo>();
				for (Type t = type; t != typeof(Component); t = t.BaseType)
					list.AddRange(t.GetFields(AnyInstance).Where(f => !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
						&& (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !typeof(Delegate).IsAssignableFrom(f.FieldType)));
				_copyFields[type] = fields = list.ToArray();
			}
			foreach (FieldInfo f in fields)
				if (CopyValue(f.GetValue(src), map, out object v)) f.SetValue(dst, v);
		}

		static bool CopyValue(object value, Dictionary<Object, Object> map, out object copy)
		{
			copy = value;
			if (value == null || value is string || value.GetType().IsValueType) return true;
			if (value is Object o) { if (map.TryGetValue(o, out Object m)) copy = m; return true; }
			if (value is Array array)
			{
				Array a = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) { CopyValue(array.GetValue(i), map, out object e); a.SetValue(e, i); }
				copy = a;
				return true;
			}
			Type t = value.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) { CopyValue(item, map, out object e); list.Add(e); }
				copy = list;
				return true;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !(value is Delegate))
			{
				// Member-wise only: lists, arrays and objects held inside a [Serializable] value
				// stay shared between original and copy, whereas Unity's serializer copies them in
				// depth.
				copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
				return true;
			}
			return false;
		}
		#endregion
	}
}
