// Stand-in for UnityEngine's AudioSource and AudioClip (Unity is not available here): nothing is heard;
// a source is playing from Play until its clip's length has passed in real time, or until Stop when it loops.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		float m_Length;
		AudioClip() { }
		public float length { get { return m_Length; } }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, m_Length = (float)lengthSamples / frequency };
		}
	}

	public sealed class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		[SerializeField] float m_Volume = 1f, m_Pitch = 1f;
		[SerializeField] bool m_Loop, m_PlayOnAwake = true;
		bool playing;
		float playStart, oneShotEnd = float.NegativeInfinity;

		public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = Mathf.Clamp(value, -3f, 3f); } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

		public bool isPlaying
		{
			get
			{
				if (!isActiveAndEnabled) return false;
				return playing && m_Clip != null && (m_Loop || Time.unscaledTime < playStart + m_Clip.length) || Time.unscaledTime < oneShotEnd;
			}
		}

		public void Play()
		{
			if (!isActiveAndEnabled || m_Clip == null) return;
			playing = true;
			playStart = Time.unscaledTime;
		}
		public void PlayOneShot(AudioClip clip)
		{
			if (!isActiveAndEnabled || clip == null) return;
			oneShotEnd = Mathf.Max(oneShotEnd, Time.unscaledTime + clip.length);
		}
		public void Stop()
		{
			playing = false;
			oneShotEnd = float.NegativeInfinity;
		}
	}
}
