using System;
using System.Collections;
using UnityEngine;

namespace Independent
{
	/// <summary>
	/// A routine that runs on the persistent Ease object, not on its creator, once Start() is called.
	/// </summary>
	public class CoroutineInstance
	{
		private readonly IEnumerator _routine;
		private bool _started;
		private bool _stopped;

		/// <summary>Calls action once, delay seconds after Start().</summary>
		public CoroutineInstance(Action action, float delay) : this(Delayed(action, delay))
		{
		}

		internal CoroutineInstance(IEnumerator routine)
		{
			_routine = routine;
		}

		/// <summary>Starts the routine; a second call does nothing.</summary>
		public void Start()
		{
			if (_started)
			{
				return;
			}
			_started = true;
			MonoSingletonPersistent<Ease>.Instance.StartCoroutine(Run());
		}

		/// <summary>Ends the routine before its next step, so nothing more of it runs.</summary>
		public void Stop()
		{
			_stopped = true;
		}

		private IEnumerator Run()
		{
			while (!_stopped && _routine.MoveNext())
			{
				yield return _routine.Current;
			}
		}

		private static IEnumerator Delayed(Action action, float delay)
		{
			yield return new WaitForSeconds(delay);
			action();
		}
	}
}
