// Stand-in for the Unity engine (coroutines and what they can wait for), written for this project's build.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		internal readonly IEnumerator m_root;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_wait;
		internal double m_waitUntil;
		internal int m_yieldFrame;
		internal bool m_done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_owner = owner; m_root = routine; m_stack.Push(routine); }

		internal void Stop()
		{
			if (m_done) return;
			m_done = true;
			m_stack.Clear();
			m_owner.m_coroutines.Remove(this);
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal float m_progress;
		internal bool m_isDone;
		public bool isDone { get { return m_isDone; } }
		public float progress { get { return m_progress; } }
		public bool allowSceneActivation { get; set; } = true;
	}
}

namespace UnityEngine.StandIn
{
	internal static class Coroutines
	{
		static readonly List<Coroutine> s_running = new List<Coroutine>();

		internal static void Start(Coroutine co)
		{
			s_running.Add(co);
			Advance(co);
		}

		internal static void Clear() { foreach (Coroutine co in s_running.ToArray()) co.Stop(); s_running.Clear(); }

		// Runs the coroutine until it yields something to wait for, or ends.
		static void Advance(Coroutine co)
		{
			while (!co.m_done)
			{
				IEnumerator top = co.m_stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.Stop(); return; }
				if (co.m_done) return;
				if (!moved)
				{
					co.m_stack.Pop();
					if (co.m_stack.Count == 0) { co.Stop(); ResumeWaiting(co); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { co.m_stack.Push((IEnumerator)y); continue; }
				co.m_wait = y;
				co.m_yieldFrame = Time.frameCount;
				if (y is WaitForSeconds) co.m_waitUntil = Time.s_time + ((WaitForSeconds)y).m_Seconds;
				return;
			}
		}

		// A coroutine waiting on one that just ended goes on in the same frame.
		static void ResumeWaiting(Coroutine ended)
		{
			foreach (Coroutine co in s_running.ToArray())
				if (!co.m_done && co.m_wait == ended && co.m_yieldFrame < Time.frameCount) Advance(co);
		}

		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object w = co.m_wait;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || co.m_yieldFrame >= Time.frameCount) return false;
			// Seconds count on the stepped clock, not the wall clock: at the default
			// Engine.deltaTime of 1/60, WaitForSeconds(1) ends after 60 Steps, however fast they
			// run.
			if (w is WaitForSeconds) return Time.s_time >= co.m_waitUntil - 1e-6;
			if (w is Coroutine) return ((Coroutine)w).m_done;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is WWW) return ((WWW)w).isDone;
			return true;
		}

		// Called by the frame loop: after Update (endOfFrame false) and after LateUpdate (true).
		internal static void Resume(bool endOfFrame)
		{
			foreach (Coroutine co in s_running.ToArray())
				if (!co.m_done && Ready(co, endOfFrame)) Advance(co);
			s_running.RemoveAll(c => c.m_done);
		}
	}
}
