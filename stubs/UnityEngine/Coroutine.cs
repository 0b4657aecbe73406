// Stand-in of UnityEngine.Coroutine and the yield instructions (WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	// Base of the requests a coroutine can wait for.
	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Only isDone is kept, with no progress, priority, allowSceneActivation or completed event
		/// as in Unity.
		/// </summary>
		internal bool m_IsDone;
		public bool isDone { get { return m_IsDone; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Root;
		internal readonly string m_MethodName;
		readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Wait;
		float m_WaitUntil;
		internal int m_LastFrame;
		internal bool m_Done;
		List<Coroutine> m_Waiters;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner;
			m_Root = routine;
			m_MethodName = methodName;
			m_Stack.Push(routine);
		}

		internal bool Ready()
		{
			if (m_Done) return false;
			object w = m_Wait;
			if (w == null) return true;
			WaitForSeconds ws = w as WaitForSeconds;
			if (ws != null) return Time.time >= m_WaitUntil;
			Coroutine c = w as Coroutine;
			if (c != null) return c.m_Done;
			AsyncOperation op = w as AsyncOperation;
			if (op != null) return op.isDone;
			// WaitForEndOfFrame, WaitForFixedUpdate and any other yielded object count as ready at
			// the next check, while Unity waits for the end of the frame or the next physics step.
			return true;
		}

		// Runs the routine to its next wait (a yielded IEnumerator runs nested, first step at once).
		internal void Resume()
		{
			if (m_Done) return;
			m_LastFrame = Time.frameCount;
			while (true)
			{
				IEnumerator top = m_Stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish();
					return;
				}
				if (m_Done) return;
				if (!more)
				{
					m_Stack.Pop();
					if (m_Stack.Count == 0) { Finish(); return; }
					continue;
				}
				object y = top.Current;
				IEnumerator nested = y as IEnumerator;
				if (nested != null)
				{
					m_Stack.Push(nested);
					continue;
				}
				m_Wait = y;
				WaitForSeconds ws = y as WaitForSeconds;
				if (ws != null) m_WaitUntil = Time.time + ws.m_Seconds;
				Coroutine c = y as Coroutine;
				if (c != null && !c.m_Done)
				{
					if (c.m_Waiters == null) c.m_Waiters = new List<Coroutine>();
					c.m_Waiters.Add(this);
				}
				return;
			}
		}

		internal void Stop()
		{
			if (m_Done) return;
			m_Done = true;
			Host.RemoveCoroutine(this);
		}

		void Finish()
		{
			Stop();
			if (m_Waiters == null) return;
			List<Coroutine> w = m_Waiters;
			m_Waiters = null;
			foreach (Coroutine c in w)
				if (!c.m_Done && c.m_Wait == this) c.Resume();
		}
	}
}
