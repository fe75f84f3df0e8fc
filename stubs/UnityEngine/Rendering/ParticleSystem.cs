// Stand-in for UnityEngine's ParticleSystem and its modules (Unity is not available here): no particles
// are made. A system plays from Play (or, with playOnAwake, from when its object becomes active) until
// main.duration has passed in game time scaled by simulationSpeed, or until Stop when it loops; when it
// stops, main.stopAction is carried out (Callback sends OnParticleSystemStopped to its object).
using System;

namespace UnityEngine
{
	public enum ParticleSystemStopAction { None, Disable, Destroy, Callback }

	public sealed class ParticleSystem : Component
	{
		[SerializeField] float m_Duration = 5f, m_SimulationSpeed = 1f, m_Radius = 1f;
		[SerializeField] bool m_Loop = true, m_PlayOnAwake = true;
		[SerializeField] MinMaxCurve m_StartRotation, m_StartFrame;
		[SerializeField] ParticleSystemStopAction m_StopAction;
		bool playing, stopPending, wasActive;
		float time;

		[Serializable]
		public struct MinMaxCurve
		{
			public float constant;
			public MinMaxCurve(float constant) { this.constant = constant; }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		/// <summary>Modules are structs as in Unity, but they write through to their system.</summary>
		public struct MainModule
		{
			readonly ParticleSystem s;
			internal MainModule(ParticleSystem system) { s = system; }
			public float duration { get { return s.m_Duration; } set { s.m_Duration = value; } }
			public bool loop { get { return s.m_Loop; } set { s.m_Loop = value; } }
			public bool playOnAwake { get { return s.m_PlayOnAwake; } set { s.m_PlayOnAwake = value; } }
			public float simulationSpeed { get { return s.m_SimulationSpeed; } set { s.m_SimulationSpeed = value; } }
			public MinMaxCurve startRotation { get { return s.m_StartRotation; } set { s.m_StartRotation = value; } }
			public ParticleSystemStopAction stopAction { get { return s.m_StopAction; } set { s.m_StopAction = value; } }
		}
		public struct ShapeModule
		{
			readonly ParticleSystem s;
			internal ShapeModule(ParticleSystem system) { s = system; }
			public float radius { get { return s.m_Radius; } set { s.m_Radius = value; } }
		}
		public struct TextureSheetAnimationModule
		{
			readonly ParticleSystem s;
			internal TextureSheetAnimationModule(ParticleSystem system) { s = system; }
			public MinMaxCurve startFrame { get { return s.m_StartFrame; } set { s.m_StartFrame = value; } }
		}

		public MainModule main { get { return new MainModule(this); } }
		public ShapeModule shape { get { return new ShapeModule(this); } }
		public TextureSheetAnimationModule textureSheetAnimation { get { return new TextureSheetAnimationModule(this); } }

		public bool isPlaying { get { return playing && gameObject.activeInHierarchy; } }

		/// <summary>Play, Stop and Clear act on this system and the systems under it, as far as they are active.</summary>
		public void Play()
		{
			foreach (var ps in GetComponentsInChildren<ParticleSystem>())
			{
				ps.playing = ps.wasActive = true;
				ps.stopPending = false;
				ps.time = 0f;
			}
		}
		public void Stop()
		{
			foreach (var ps in GetComponentsInChildren<ParticleSystem>())
			{
				ps.stopPending |= ps.playing;
				ps.playing = false;
				ps.wasActive = true;
			}
		}
		/// <summary>There are no particles to remove.</summary>
		public void Clear() { }

		/// <summary>Once a frame: starts on activation, runs the clock, and carries out the stop action.</summary>
		internal void Tick(float deltaTime)
		{
			bool active = gameObject.activeInHierarchy;
			if (active != wasActive)
			{
				wasActive = active;
				playing = active && m_PlayOnAwake;
				stopPending = false;
				time = 0f;
			}
			if (!active) return;
			if (playing)
			{
				time += deltaTime * m_SimulationSpeed;
				if (!m_Loop && time >= m_Duration) { playing = false; stopPending = true; }
			}
			if (!stopPending) return;
			stopPending = false;
			if (m_StopAction == ParticleSystemStopAction.Disable) gameObject.SetActive(false);
			else if (m_StopAction == ParticleSystemStopAction.Destroy) Destroy(gameObject);
			else if (m_StopAction == ParticleSystemStopAction.Callback)
				gameObject.SendMessage("OnParticleSystemStopped", SendMessageOptions.DontRequireReceiver);
		}
	}
}
