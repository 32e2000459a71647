// Stand-in for the engine's script base class, MonoBehaviour, with its coroutines and timed invokes.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	/// <summary>Resumes the coroutine once this much game time has passed.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>Resumes the coroutine on the next frame.</summary>
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	/// <summary>Resumes the coroutine at the end of the frame, after LateUpdate.</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>A running coroutine; yielding it waits until it ends.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Time, Routine, EndOfFrame }

		internal MonoBehaviour owner;
		internal string methodName;
		internal IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal Wait wait;
		internal int resumeFrame;
		internal double resumeTime;
		internal Coroutine waitFor;
		internal bool done;
	}

	public abstract class MonoBehaviour : Behaviour
	{
		internal bool _awoken, _started, _live;

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartRoutine(this, routine, null); }

		/// <summary>Starts the named method of this script (any access) as a coroutine; StopCoroutine(name) stops it.</summary>
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			System.Reflection.MethodInfo m = EngineHost.FindNamedMethod(GetType(), methodName, value != null);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name);
				return null;
			}
			IEnumerator routine = EngineHost.Call(this, m, value != null ? new object[] { value } : null) as IEnumerator;
			return EngineHost.StartRoutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName) { EngineHost.StopRoutines(this, c => c.methodName == methodName); }
		public void StopCoroutine(IEnumerator routine) { EngineHost.StopRoutines(this, c => ReferenceEquals(c.root, routine)); }
		public void StopCoroutine(Coroutine routine) { EngineHost.StopRoutines(this, c => ReferenceEquals(c, routine)); }
		public void StopAllCoroutines() { EngineHost.StopRoutines(this, c => true); }

		/// <summary>Calls the named method (any access, no arguments) after time seconds of game time.</summary>
		public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, 0f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { EngineHost.CancelInvokes(this, null); }
		public void CancelInvoke(string methodName) { EngineHost.CancelInvokes(this, methodName); }
		public bool IsInvoking() { return EngineHost.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return EngineHost.IsInvoking(this, methodName); }
	}
}
