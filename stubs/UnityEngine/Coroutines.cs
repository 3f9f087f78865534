// Stand-in for Unity's coroutine types (engine stand-in): YieldInstruction, WaitForSeconds, WaitForEndOfFrame, WaitUntil, CustomYieldInstruction, Coroutine, AsyncOperation; Coroutine also holds the stepping logic Engine runs each frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> pred;
		public WaitUntil(Func<bool> predicate) { pred = predicate; }
		public override bool keepWaiting => !pred();
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		internal float prog;
		public virtual bool isDone => done;
		public virtual float progress => done ? 1f : prog;
		public bool allowSceneActivation { get; set; } = true;
		public event Action<AsyncOperation> completed;
		internal void Finish() { if (done) return; done = true; prog = 1; completed?.Invoke(this); }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Next, Seconds, EndOfFrame, Routine, Async }
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal Wait wait;
		internal int frame;
		internal double until;
		internal Coroutine waitFor;
		internal AsyncOperation waitOp;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner; this.routine = routine; this.methodName = methodName;
			stack.Push(routine);
		}

		internal void Stop() { done = true; Engine.coroutines.Remove(this); }

		internal bool Ready()
		{
			switch (wait)
			{
				case Wait.Next: return Time.frameCount > frame;
				case Wait.Seconds: return Engine.time >= until - 1e-5;
				case Wait.Routine: return waitFor == null || waitFor.done;
				case Wait.Async: return waitOp == null || waitOp.isDone;
				default: return false;
			}
		}

		// Runs the routine until its next yield, handling what it yields.
		internal void Step()
		{
			while (!done)
			{
				if (stack.Count == 0) { Stop(); return; }
				var top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Stop(); return; }
				if (done) return;
				if (!more) { stack.Pop(); continue; }
				var y = top.Current;
				frame = Time.frameCount;
				switch (y)
				{
					case null: wait = Wait.Next; return;
					case WaitForSeconds w: wait = Wait.Seconds; until = Engine.time + w.seconds; return;
					case WaitForEndOfFrame _: wait = Wait.EndOfFrame; return;
					case Coroutine c: if (c.done) continue; wait = Wait.Routine; waitFor = c; return;
					case AsyncOperation op: wait = Wait.Async; waitOp = op; return;
					case IEnumerator e: stack.Push(e); continue;
					default: wait = Wait.Next; return;
				}
			}
		}
	}
}
