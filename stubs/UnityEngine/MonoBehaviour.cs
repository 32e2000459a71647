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

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartRoutine(this, routine); }

		/// <summary>Starts the named method of this script (any access) as a coroutine.</summary>
		public Coroutine StartCoroutine(string methodName)
		{
			System.Reflection.MethodInfo m = EngineHost.FindNamedMethod(GetType(), methodName);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name);
				return null;
			}
			IEnumerator routine = EngineHost.Call(this, m) as IEnumerator;
			return EngineHost.StartRoutine(this, routine);
		}

		public void StopCoroutine(Coroutine routine) { EngineHost.StopRoutines(this, c => ReferenceEquals(c, routine)); }
		public void StopAllCoroutines() { EngineHost.StopRoutines(this, c => true); }

		/// <summary>Calls the named method (any access, no arguments) after time seconds of game time.</summary>
		public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time); }
		public void CancelInvoke() { EngineHost.CancelInvokes(this, null); }
		public void CancelInvoke(string methodName) { EngineHost.CancelInvokes(this, methodName); }
	}
}
