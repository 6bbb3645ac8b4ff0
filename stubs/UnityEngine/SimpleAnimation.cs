// Stands in for the SimpleAnimation component and UnityEngine's AnimationClip and AnimationEvent.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		readonly List<AnimationEvent> list = new List<AnimationEvent>();

		/// <summary>Seconds; settable here so a host can make clips.</summary>
		public float length { get; set; } = 1f;
		public AnimationEvent[] events => list.ToArray();
		public void AddEvent(AnimationEvent evt) { list.Add(evt); }
	}

	public class AnimationEvent
	{
		public string functionName;
		/// <summary>Seconds from the clip's start.</summary>
		public float time;
		public string stringParameter;
	}
}

/// <summary>
/// Plays one named state at a time. Time advances by Time.deltaTime * speed and keeps growing past
/// the clip's end; an event fires when the time crosses it, through gameObject.SendMessage.
/// </summary>
public class SimpleAnimation : MonoBehaviour
{
	public class State
	{
		internal State(string name, AnimationClip clip) { this.name = name; this.clip = clip; }

		public string name { get; }
		public AnimationClip clip { get; internal set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float length => clip != null ? clip.length : 1f;
		public float normalizedTime { get => time / length; set => time = value * length; }
	}

	string[] clipNames = new string[0];
	AnimationClip[] clips = new AnimationClip[0];
	[NonSerialized] Dictionary<string, State> states;
	[NonSerialized] State current;

	public void AddClip(AnimationClip clip, string newName)
	{
		int i = Array.IndexOf(clipNames, newName);
		if (i < 0)
		{
			clipNames = Append(clipNames, newName);
			clips = Append(clips, clip);
		}
		else
		{
			AnimationClip[] c = (AnimationClip[])clips.Clone();
			c[i] = clip;
			clips = c;
		}
		if (states != null && states.TryGetValue(newName, out State s)) s.clip = clip;
	}

	static T[] Append<T>(T[] a, T item)
	{
		T[] r = new T[a.Length + 1];
		a.CopyTo(r, 0);
		r[a.Length] = item;
		return r;
	}

	/// <summary>A name the object has no clip for gets a 1 s state with no events.</summary>
	public State GetState(string stateName)
	{
		if (states == null) states = new Dictionary<string, State>();
		if (!states.TryGetValue(stateName, out State s))
		{
			int i = Array.IndexOf(clipNames, stateName);
			states[stateName] = s = new State(stateName, i < 0 ? null : clips[i]);
		}
		return s;
	}

	/// <summary>Switches to the state; a state that is not playing starts from its current time (0 once stopped).</summary>
	public bool Play(string stateName)
	{
		State s = GetState(stateName);
		if (current != s)
		{
			if (current != null) current.time = 0f;
			current = s;
		}
		return true;
	}

	public void CrossFade(string stateName, float fadeLength) { Play(stateName); }

	public bool IsPlaying(string stateName) => current != null && current.name == stateName;
	public bool isPlaying => current != null;

	public void Stop()
	{
		if (current != null) current.time = 0f;
		current = null;
	}

	void Update()
	{
		State s = current;
		if (s == null) return;
		float from = s.time;
		s.time += Time.deltaTime * s.speed;
		if (s.clip == null || s.time <= from) return;
		float to = s.time;
		foreach (AnimationEvent e in s.clip.events)
		{
			if (current != s) break;
			if ((e.time > from || (e.time == 0f && from == 0f)) && e.time <= to)
				gameObject.SendMessage(e.functionName, e.stringParameter, SendMessageOptions.DontRequireReceiver);
		}
	}
}
