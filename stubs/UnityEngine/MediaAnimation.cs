// Stand-in for the Unity engine (UnityEngine): Animator, AnimationClip, AnimationEvent. Plain: a state is the
// clip of that name; playback advances each frame and a clip's events are sent as messages when passed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

	public class AnimationEvent
	{
		public float time;
		public string functionName;
		public string stringParameter;
		public int intParameter;
		public float floatParameter;
	}

	public class AnimationClip : Object
	{
		public float length = 1f;
		public bool loop;
		public bool isLooping { get { return loop; } set { loop = value; } }
		public List<AnimationEvent> events = new List<AnimationEvent>();
	}

	public struct AnimatorStateInfo
	{
		internal string name;
		public float normalizedTime, length;
		public bool loop;
		public bool IsName(string n) { return name == n; }
	}

	public class Animator : Behaviour
	{
		public List<AnimationClip> clips = new List<AnimationClip>();  // from the view; the first is the default state
		public float speed = 1f;
		public AnimatorUpdateMode updateMode;
		Dictionary<string, bool> param = new Dictionary<string, bool>();
		string state;
		AnimationClip clip;
		float t;           // seconds into the state, not wrapped
		bool fresh, done;  // fresh: events at the start time not sent yet
		int playId;

		// enabling (or activating the object) starts again from the default state, as Unity does
		void OnEnable()
		{
			if (clips != null && clips.Count > 0 && clips[0] != null) Begin(clips[0].name, 0f);
		}

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			// without a time, playing the current state again lets it go on
			if (float.IsNegativeInfinity(normalizedTime))
			{
				if (stateName == state) return;
				normalizedTime = 0f;
			}
			Begin(stateName, normalizedTime);
		}

		void Begin(string stateName, float normalizedTime)
		{
			state = stateName;
			clip = clips == null ? null : clips.Find(c => c != null && c.name == stateName);
			t = clip == null ? 0f : normalizedTime * clip.length;
			fresh = true;
			done = false;
			playId++;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			float len = clip == null ? 0f : clip.length;
			return new AnimatorStateInfo { name = state, length = len, loop = clip != null && clip.loop, normalizedTime = len > 0 ? t / len : 1f };
		}

		public void SetBool(string name, bool value) { param[name] = value; }
		public bool GetBool(string name) { return param.TryGetValue(name, out bool b) && b; }

		void Update()
		{
			if (clip == null || done) return;
			float dt = (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
			if (dt <= 0f && !fresh) return;
			float len = clip.length, from = t, to = t + Math.Max(dt, 0f);
			if (!clip.loop && to >= len) { to = len; done = true; }
			bool first = fresh;
			fresh = false;
			t = to;
			int id = playId;
			if (clip.events == null || clip.events.Count == 0) return;
			// every event whose time falls in (from, to], cycle by cycle for a looping clip
			long k0 = 0, k1 = 0;
			if (clip.loop && len > 1e-4f) { k0 = (long)Math.Floor(from / len); k1 = Math.Min((long)Math.Floor(to / len), k0 + 1000); }
			for (long k = k0; k <= k1; k++)
				foreach (var e in clip.events.ToArray())
				{
					float et = k * len + e.time;
					if ((et > from || (first && et == from)) && et <= to)
					{
						Send(e);
						if (id != playId || this == null || !enabled) return;  // the receiver played another state or stopped us
					}
				}
		}

		void Send(AnimationEvent e)
		{
			object arg = !string.IsNullOrEmpty(e.stringParameter) ? e.stringParameter
				: e.intParameter != 0 ? e.intParameter
				: e.floatParameter != 0f ? (object)e.floatParameter : null;
			if (arg == null) gameObject.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
			else gameObject.SendMessage(e.functionName, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
