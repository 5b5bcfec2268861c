// Stands in for the Unity engine's Animator, its controller's clips and their events: a state plays its clip
// (the first clip is the default state), and each event is sent as a message when the clip's time reaches it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2 }

	public sealed class AnimationEvent
	{
		public string functionName;
		public float time;
	}

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode = WrapMode.Once;
		public AnimationEvent[] events = new AnimationEvent[0];

		public void AddEvent(AnimationEvent evt)
		{
			events = events.Concat(new[] { evt }).ToArray();
		}
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips = new AnimationClip[0];
	}

	public class Animator : Behaviour
	{
		public float speed = 1f;
		public RuntimeAnimatorController runtimeAnimatorController;

		internal string state;
		internal float stateTime;
		internal bool inPlayback;
		internal readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void Play(string stateName)
		{
			state = stateName;
			stateTime = 0f;
		}

		public void SetBool(string name, bool value)
		{
			bools[name] = value;
		}

		public void StartPlayback()
		{
			inPlayback = true;
		}

		public void StopPlayback()
		{
			inPlayback = false;
		}

		internal override void EngineUpdate()
		{
			if (runtimeAnimatorController == null || inPlayback)
				return;
			AnimationClip[] clips = runtimeAnimatorController.animationClips;
			if (state == null && clips.Length > 0)
				Play(clips[0].name);
			AnimationClip clip = clips.FirstOrDefault(c => c.name == state);
			if (clip == null)
				return;
			float from = stateTime;
			stateTime += Time.deltaTime * speed;
			foreach (AnimationEvent evt in clip.events)
				if (evt.time >= from && evt.time < stateTime)
					gameObject.SendMessage(evt.functionName);
			if (clip.wrapMode == WrapMode.Loop && clip.length > 0f && stateTime >= clip.length)
				stateTime -= clip.length;
		}
	}
}
