// Stand-in for the Unity engine: coroutines. A coroutine runs to its first yield when it starts, then
// resumes after Update: next frame on null or a number, after WaitForSeconds of game time, when a nested
// coroutine or a WWW is done.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
		internal virtual bool keepWaiting { get { return false; } }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		readonly float until;
		public WaitForSeconds(float seconds) { until = Time.time + seconds; }
		internal override bool keepWaiting { get { return Time.time < until; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator root;
		internal readonly string methodName;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitingFor;
		internal int startFrame;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			root = routine;
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal override bool keepWaiting { get { return !done; } }

		internal bool Ready()
		{
			var y = waitingFor as YieldInstruction;
			return y == null || !y.keepWaiting;
		}

		internal void Resume()
		{
			startFrame = Time.frameCount;
			while (!done)
			{
				bool moved;
				try { moved = stack.Peek().MoveNext(); }
				catch (System.Exception e) { Debug.LogException(e); Finish(); return; }
				if (!moved)
				{
					stack.Pop();
					if (stack.Count == 0) Finish();
					continue;
				}
				var current = stack.Peek().Current;
				if (current is IEnumerator nested) { stack.Push(nested); continue; }
				waitingFor = current;
				return;
			}
		}

		internal void Finish()
		{
			done = true;
			Engine.Finished(this);
		}
	}
}
