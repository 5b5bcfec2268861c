// Stands in for the Unity engine's Animator: it keeps the state played, its parameters and its speed.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public float speed = 1f;

		internal string state;
		internal bool inPlayback;
		internal readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void Play(string stateName)
		{
			state = stateName;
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
	}
}
