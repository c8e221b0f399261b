// Stand-in for the Unity engine: Animation with named clips, their states and animation events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	/// <summary>A clip of a given length whose events fire by time (host side: built in code).</summary>
	public sealed class AnimationClip : Object
	{
		private readonly float _length;
		internal readonly AnimationEvent[] _events;

		public AnimationClip(float length, params AnimationEvent[] events)
		{
			_length = length;
			_events = events;
		}

		public float length
		{
			get { return _length; }
		}
	}

	[Serializable]
	public sealed class AnimationState
	{
		public string name;
		public float speed = 1;
		public float time;
		public bool enabled;
		public float weight = 1;
		internal AnimationClip _clip;
	}

	/// <summary>
	/// Each frame a playing state advances by deltaTime * speed, sends the events it passes to its object and
	/// stops (time back to 0) at the clip's end. Blends and fades are immediate; a weight of 0 stops the state.
	/// </summary>
	public sealed class Animation : Behaviour
	{
		private List<AnimationState> _states = new List<AnimationState>();
		private AnimationClip _clip;
		private string _queued;

		/// <summary>The default clip; the first one added unless set.</summary>
		public AnimationClip clip
		{
			get { return _clip; }
			set { _clip = value; }
		}

		/// <summary>Adds a state of that name; the clip takes the name when it has none.</summary>
		public void AddClip(AnimationClip clip, string newName)
		{
			if (string.IsNullOrEmpty(clip.name))
			{
				clip.name = newName;
			}
			if (_clip == null)
			{
				_clip = clip;
			}
			_states.Add(new AnimationState { name = newName, _clip = clip });
		}

		public AnimationState this[string name]
		{
			get { return _states.Find(s => s.name == name); }
		}

		public bool isPlaying
		{
			get { return _states.Exists(s => s.enabled); }
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = this[name];
			return state != null && state.enabled;
		}

		public bool Play()
		{
			return _clip != null && Play(_clip.name);
		}

		/// <summary>Stops the other states; a state already playing goes on from where it is.</summary>
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				return false;
			}
			foreach (var other in _states)
			{
				if (other != state)
				{
					End(other);
				}
			}
			state.enabled = true;
			state.weight = 1;
			return true;
		}

		public void CrossFade(string animation)
		{
			Play(animation);
		}

		/// <summary>Plays once nothing else is playing.</summary>
		public AnimationState CrossFadeQueued(string animation, float fadeLength)
		{
			if (isPlaying)
			{
				_queued = animation;
			}
			else
			{
				Play(animation);
			}
			return this[animation];
		}

		public void Blend(string animation)
		{
			Blend(animation, 1, 0.3f);
		}

		public void Blend(string animation, float targetWeight)
		{
			Blend(animation, targetWeight, 0.3f);
		}

		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				return;
			}
			if (targetWeight <= 0)
			{
				End(state);
				return;
			}
			state.enabled = true;
			state.weight = targetWeight;
		}

		public void Stop()
		{
			_queued = null;
			_states.ForEach(End);
		}

		public void Stop(string name)
		{
			AnimationState state = this[name];
			if (state != null)
			{
				End(state);
			}
		}

		public void Rewind()
		{
			foreach (var state in _states)
			{
				state.time = 0;
			}
		}

		private static void End(AnimationState state)
		{
			state.enabled = false;
			state.time = 0;
		}

		internal void Advance(float deltaTime)
		{
			foreach (var state in _states.ToArray())
			{
				if (!state.enabled)
				{
					continue;
				}
				float from = state.time;
				state.time += deltaTime * state.speed;
				bool ended = state.time >= state._clip.length;
				if (ended)
				{
					End(state);
				}
				foreach (var e in state._clip._events)
				{
					if (e.time >= from && (e.time < from + deltaTime * state.speed || ended))
					{
						gameObject.SendMessage(e.functionName);
					}
				}
			}
			if (_queued != null && !isPlaying)
			{
				string next = _queued;
				_queued = null;
				Play(next);
			}
		}
	}
}
