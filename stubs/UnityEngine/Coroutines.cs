// Part of the engine stand-in: coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;

		public bool isDone { get { return done; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool finished;
		internal object waitingOn;
		internal float resumeTime;
		internal int suspendedFrame;
		internal bool suspendedAtEndOfFrame;
	}

	internal static class Coroutines
	{
		static readonly List<Coroutine> running = new List<Coroutine>();
		static bool inEndOfFramePhase;

		internal static void Clear()
		{
			running.Clear();
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (owner.isDestroyed || !owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			running.Add(c);
			Advance(c);
			return c;
		}

		internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in running.ToArray())
			{
				if ((object)c.owner == (object)owner && match(c)) Finish(c);
			}
		}

		static void Finish(Coroutine c)
		{
			c.finished = true;
			running.Remove(c);
		}

		/// <summary>Runs the routine to its next yield and notes what it waits on.</summary>
		static void Advance(Coroutine c)
		{
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more || c.finished)
			{
				Finish(c);
				return;
			}
			object current = c.routine.Current;
			IEnumerator nested = current as IEnumerator;
			if (nested != null)
			{
				current = Start(c.owner, nested, null);
			}
			c.waitingOn = current;
			c.suspendedFrame = Time.frameCount;
			c.suspendedAtEndOfFrame = inEndOfFramePhase;
			WaitForSeconds wait = current as WaitForSeconds;
			if (wait != null) c.resumeTime = Time.time + wait.seconds;
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object w = c.waitingOn;
			if (w is WaitForEndOfFrame) return endOfFrame && (!c.suspendedAtEndOfFrame || c.suspendedFrame < Time.frameCount);
			if (endOfFrame || c.suspendedFrame >= Time.frameCount) return false;
			if (w is WaitForSeconds) return Time.time >= c.resumeTime;
			if (w is WWW) return ((WWW)w).isDone;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is Coroutine) return ((Coroutine)w).finished;
			return true;
		}

		/// <summary>Resumes every coroutine whose wait is over: after Update, or at the end of the frame.</summary>
		internal static void Pump(bool endOfFrame)
		{
			inEndOfFramePhase = endOfFrame;
			try
			{
				foreach (Coroutine c in running.ToArray())
				{
					if (c.finished || !running.Contains(c)) continue;
					if (c.owner.isDestroyed)
					{
						Finish(c);
						continue;
					}
					if (Ready(c, endOfFrame)) Advance(c);
				}
			}
			finally
			{
				inEndOfFramePhase = false;
			}
		}
	}
}
