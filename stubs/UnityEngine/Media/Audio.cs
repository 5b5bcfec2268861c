// Stands in for the Unity engine's AudioClip and AudioSource: a source plays for its clip's length.
namespace UnityEngine
{
	/// <summary>
	/// Playback is only a timer advanced by Time.deltaTime and wrapped by clip length when looping.
	/// </summary>
	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;

		float time;
		bool playing;
		bool paused;

		public bool isPlaying
		{
			get { return playing; }
		}

		public void Play()
		{
			if (clip == null)
				return;
			if (!paused)
				time = 0f;
			paused = false;
			playing = true;
		}

		public void Pause()
		{
			if (playing)
				paused = true;
			playing = false;
		}

		public void Stop()
		{
			playing = false;
			paused = false;
			time = 0f;
		}

		internal override void EngineUpdate()
		{
			if (!playing)
				return;
			if (clip == null)
			{
				Stop();
				return;
			}
			time += Time.deltaTime;
			if (time < clip.length)
				return;
			if (loop)
				time = clip.length > 0f ? time % clip.length : 0f;
			else
				Stop();
		}
	}
}
