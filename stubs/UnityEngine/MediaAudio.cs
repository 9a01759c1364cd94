// Stand-in for the Unity engine (UnityEngine): AudioSource, AudioClip, AudioListener. Plain: nothing is heard;
// a source plays its clip's length in real time (isPlaying, time, loop, delays, one-shots).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length = 1f;  // art is not shipped: a clip lasts 1 s unless a view says otherwise
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute, playOnAwake = true;
		public float volume = 1f, pitch = 1f, spatialBlend;
		bool playing, paused;
		float t, delay, oneShot;

		public bool isPlaying { get { return (playing && !paused) || oneShot > 0f; } }
		public float time { get { return t; } set { t = value; } }

		void OnEnable() { if (playOnAwake && clip != null) Play(); }
		void OnDisable() { Stop(); oneShot = 0f; }

		public void Play() { PlayDelayed(0f); }
		public void PlayDelayed(float seconds)
		{
			if (clip == null) return;
			playing = true;
			paused = false;
			t = 0f;
			delay = seconds;
		}

		public void PlayOneShot(AudioClip oneShotClip) { PlayOneShot(oneShotClip, 1f); }
		public void PlayOneShot(AudioClip oneShotClip, float volumeScale)
		{
			if (oneShotClip != null && oneShotClip.length > oneShot) oneShot = oneShotClip.length;
		}

		public void Stop() { playing = false; paused = false; t = 0f; delay = 0f; }
		public void Pause() { if (playing) paused = true; }
		public void UnPause() { paused = false; }

		void Update()
		{
			float dt = Time.unscaledDeltaTime * pitch;  // audio runs in real time, not game time
			if (oneShot > 0f) oneShot -= dt;
			if (!playing || paused) return;
			if (delay > 0f) { delay -= dt; if (delay > 0f) return; dt = -delay; delay = 0f; }
			if (clip == null) { Stop(); return; }
			t += dt;
			if (t < clip.length) return;
			if (loop && clip.length > 0f) t %= clip.length;
			else Stop();
		}
	}
}
