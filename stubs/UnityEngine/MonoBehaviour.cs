// Stand-in for the Unity engine: MonoBehaviour with its messages and coroutines.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken;
		internal bool _started;
		private bool _onEnabled;

		/// <summary>Runs the routine to its first yield now; the engine resumes it in later frames.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject._live)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var coroutine = new Coroutine(this, routine);
			Engine.Coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		internal override void Sync()
		{
			if (_destroyed)
			{
				return;
			}
			if (gameObject._live && !_awoken)
			{
				_awoken = true;
				Engine.Send(this, "Awake", null, false);
			}
			bool on = gameObject._live && _enabled;
			if (on && !_onEnabled)
			{
				_onEnabled = true;
				Engine.Send(this, "OnEnable", null, false);
			}
			else if (!on && _onEnabled)
			{
				_onEnabled = false;
				Engine.Send(this, "OnDisable", null, false);
			}
			if (!gameObject._live)
			{
				Engine.StopCoroutines(this);
			}
		}

		/// <summary>OnDisable when enabled, OnDestroy when awoken; its coroutines end.</summary>
		internal void Die()
		{
			if (_onEnabled)
			{
				_onEnabled = false;
				Engine.Send(this, "OnDisable", null, false);
			}
			if (_awoken)
			{
				Engine.Send(this, "OnDestroy", null, false);
			}
			Engine.StopCoroutines(this);
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour _owner;
		internal bool _done;
		private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		private object _wait;
		private int _frame;
		private double _wakeTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			_owner = owner;
			_stack.Push(routine);
		}

		/// <summary>Whether what it last yielded lets it go on in this phase of the frame.</summary>
		internal bool Ready(bool endOfFrame)
		{
			if (_wait is WaitForEndOfFrame)
			{
				return endOfFrame && Time.frameCount >= _frame;
			}
			if (endOfFrame || Time.frameCount <= _frame)
			{
				return false;
			}
			var other = _wait as Coroutine;
			if (other != null)
			{
				return other._done;
			}
			return !(_wait is WaitForSeconds) || Engine.Now >= _wakeTime - 1e-6;
		}

		/// <summary>Ends it; a coroutine that yielded this one goes on at once.</summary>
		private void Finish()
		{
			_done = true;
			Engine.Coroutines.Remove(this);
			foreach (var waiting in Engine.Coroutines.ToArray())
			{
				if (waiting._wait == this)
				{
					waiting.Step();
				}
			}
		}

		/// <summary>Advances to the next yield; nested IEnumerators run inside it.</summary>
		internal void Step()
		{
			while (true)
			{
				IEnumerator top = _stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (System.Exception e)
				{
					Debug.LogError(e);
					Finish();
					return;
				}
				if (!more)
				{
					_stack.Pop();
					if (_stack.Count == 0)
					{
						Finish();
						return;
					}
					continue;
				}
				var nested = top.Current as IEnumerator;
				if (nested != null)
				{
					_stack.Push(nested);
					continue;
				}
				_wait = top.Current;
				_frame = _wait is WaitForEndOfFrame && !Engine.InFrame ? Time.frameCount + 1 : Time.frameCount;
				var seconds = _wait as WaitForSeconds;
				if (seconds != null)
				{
					_wakeTime = Engine.Now + seconds._seconds;
				}
				return;
			}
		}
	}
}
