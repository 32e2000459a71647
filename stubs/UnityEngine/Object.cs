// Stand-in for the engine's scene objects: Object, GameObject, Component, Behaviour and Transform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Marks a non-public field that Instantiate copies, as the engine's serializer does.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public class Object
	{
		internal bool _destroyed;
		private string _name = "";

		public virtual string name { get { return _name; } set { _name = value ?? ""; } }

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj) { EngineHost.QueueDestroy(obj); }

		public static T Instantiate<T>(T original) where T : Object { return EngineHost.Clone(original); }

		/// <summary>There is one scene that is never unloaded, so every object already survives.</summary>
		public static void DontDestroyOnLoad(Object target) { }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return (an || bn) ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _template;
		private readonly Transform _transform;

		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			_transform = new Transform { _go = this };
			_components.Add(_transform);
			EngineHost.Register(this);
		}

		public Transform transform { get { return _transform; } }
		public bool activeSelf { get { return _activeSelf; } }
		public bool activeInHierarchy
		{
			get { return !_destroyed && _activeSelf && (_transform._parent is null || _transform._parent.gameObject.activeInHierarchy); }
		}
		public void SetActive(bool value) { EngineHost.SetActive(this, value); }

		internal Component FindComponent(Type t)
		{
			foreach (Component c in _components)
				if (!c._destroyed && t.IsInstanceOfType(c)) return c;
			return null;
		}

		/// <summary>Adds the component when missing (standing in for what the scene carries), unless the type is abstract.</summary>
		public Component GetComponent(Type type)
		{
			Component c = FindComponent(type);
			// GetComponent adds the component when it is missing and only returns null for an
			// abstract type or a destroyed object, unlike Unity, where GetComponent never adds a
			// component and returns null whenever none is found.
			if (c is null && !_destroyed && EngineHost.CanAdd(type)) c = EngineHost.Add(this, type);
			return c;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>()
		{
			List<T> list = new List<T>();
			Collect(this, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject g, List<T> list)
		{
			if (g._destroyed || !g.activeInHierarchy) return;
			foreach (Component c in g._components) if (!c._destroyed && c is T t) list.Add(t);
			foreach (Transform child in g._transform._children.ToArray()) Collect(child.gameObject, list);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return EngineHost.Add(this, type); }

		/// <summary>Finds an active object by name, or by a path "Root/child" from a root.</summary>
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject g in EngineHost.Objects)
			{
				if (g.name != parts[0] || !g.activeInHierarchy) continue;
				if (parts.Length == 1) return g;
				if (g.transform._parent is null)
				{
					Transform t = g.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
			}
			return null;
		}
	}

	public abstract class Component : Object
	{
		internal GameObject _go;

		public GameObject gameObject { get { return _go; } }
		public Transform transform { get { return _go.transform; } }
		public override string name { get { return _go.name; } set { _go.name = value; } }

		public T GetComponent<T>() { return _go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return _go.GetComponentInChildren<T>(); }
	}

	public abstract class Behaviour : Component
	{
		[SerializeField] private bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (this is MonoBehaviour mb) EngineHost.Refresh(mb);
			}
		}
		public bool isActiveAndEnabled { get { return _enabled && _go.activeInHierarchy; } }
	}

	public sealed class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		private Vector3 _localPosition = Vector3.zero, _localScale = Vector3.one;
		private Quaternion _localRotation = Quaternion.identity;

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }

		public Quaternion rotation
		{
			get { return _parent is null ? _localRotation : _parent.rotation * _localRotation; }
			set { localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 lossyScale { get { return _parent is null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); } }
		public Vector3 position
		{
			get { return _parent is null ? _localPosition : _parent.position + _parent.rotation * Vector3.Scale(_parent.lossyScale, _localPosition); }
			set
			{
				if (_parent is null) { _localPosition = value; return; }
				Vector3 p = Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
				_localPosition = Vector3.Scale(p, Inverse(_parent.lossyScale));
			}
		}
		static Vector3 Inverse(Vector3 s) { return new Vector3(s.x == 0 ? 0 : 1 / s.x, s.y == 0 ? 0 : 1 / s.y, s.z == 0 ? 0 : 1 / s.z); }

		public Transform parent { get { return _parent; } set { SetParent(value, true); } }
		public Transform root { get { return _parent is null ? this : _parent.root; } }
		public int childCount { get { return _children.Count; } }
		public Transform GetChild(int index) { return _children[index]; }

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			if (ReferenceEquals(p, _parent)) return;
			for (Transform t = p; !(t is null); t = t._parent)
				if (ReferenceEquals(t, this)) throw new InvalidOperationException("a transform cannot be its own ancestor");
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (!(_parent is null)) _parent._children.Remove(this);
			_parent = p;
			if (!(p is null)) p._children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				_localScale = _parent is null ? scale : Vector3.Scale(scale, Inverse(_parent.lossyScale));
			}
			EngineHost.HierarchyChanged(_go);
		}

		/// <summary>A direct child by name, or a path "a/b" through the children; inactive ones included.</summary>
		public Transform Find(string n)
		{
			Transform cur = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in cur._children) if (!c._destroyed && c.name == part) { next = c; break; }
				if (next is null) return null;
				cur = next;
			}
			return cur;
		}


		public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }
	}
}
