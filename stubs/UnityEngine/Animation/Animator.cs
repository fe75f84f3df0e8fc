// Stand-in for UnityEngine's Animator, RuntimeAnimatorController, AnimationClip, AnimatorStateInfo and
// AnimatorClipInfo (Unity is not available here): parameters are kept by name hash, and the current
// state's normalized time runs with game time, the animator's speed and its clip's length; the clip's
// animation events call the method of that name on the animator's object as their time is passed (on the
// clip's first pass only). The state machine is the controller's transitions from any state on a trigger;
// other triggers and bools are only stored. A clip that animates its object's scale holds it there.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		/// <summary>Seconds of one pass of the clip (Unity reads it from the clip's curves).</summary>
		internal float m_Length = 1f;
		/// <summary>Animation events: the time in the clip and the method the event calls.</summary>
		internal readonly List<(float time, string function)> m_Events = new List<(float, string)>();
		/// <summary>The local scale the clip holds its object at, if it animates the scale.</summary>
		internal Vector3? m_LocalScale;
		public float length { get { return m_Length; } }
	}

	public class RuntimeAnimatorController : Object
	{
		/// <summary>The clips of the controller; the first one is its default state.</summary>
		internal AnimationClip[] m_Clips = new AnimationClip[0];
		/// <summary>Transitions from any state: a trigger's name hash and the clip whose state it goes to.</summary>
		internal readonly Dictionary<int, AnimationClip> m_Transitions = new Dictionary<int, AnimationClip>();
		protected RuntimeAnimatorController() { }
	}

	public struct AnimatorStateInfo
	{
		internal float m_NormalizedTime;
		public float normalizedTime { get { return m_NormalizedTime; } }
	}

	public struct AnimatorClipInfo
	{
		internal AnimationClip m_Clip;
		public AnimationClip clip { get { return m_Clip; } }
	}

	public class Animator : Behaviour
	{
		[SerializeField] RuntimeAnimatorController m_Controller;
		[SerializeField] float m_Speed = 1f;
		Dictionary<int, bool> bools = new Dictionary<int, bool>();
		HashSet<int> triggers = new HashSet<int>();
		int? stateHash;
		float normalizedTime;

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set { if (m_Controller != value) { m_Controller = value; Rebind(); } }
		}
		public float speed { get { return m_Speed; } set { m_Speed = value; } }

		/// <summary>Unity's name hash: the CRC-32 of the name.</summary>
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return (int)~crc;
		}

		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void SetTrigger(int id)
		{
			if (m_Controller != null && m_Controller.m_Transitions.TryGetValue(id, out var to)) Play(StringToHash(to.name), 0, 0f);
			else triggers.Add(id);
		}
		public void SetBool(string name, bool value) { bools[StringToHash(name)] = value; }

		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
			stateHash = stateNameHash;
			this.normalizedTime = normalizedTime;
		}

		/// <summary>Back to the controller's default state with cleared parameters.</summary>
		public void Rebind()
		{
			bools.Clear();
			triggers.Clear();
			stateHash = null;
			normalizedTime = 0f;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { m_NormalizedTime = normalizedTime };
		}

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			var clip = CurrentClip();
			return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { m_Clip = clip } };
		}

		AnimationClip CurrentClip()
		{
			if (m_Controller == null || m_Controller.m_Clips.Length == 0) return null;
			if (stateHash == null) return m_Controller.m_Clips[0];
			foreach (var clip in m_Controller.m_Clips)
				if (clip != null && StringToHash(clip.name) == stateHash) return clip;
			return null;
		}

		/// <summary>One frame of game time for an enabled animator on an active object.</summary>
		internal void Advance(float deltaTime)
		{
			var clip = CurrentClip();
			if (clip != null && clip.m_LocalScale.HasValue) transform.localScale = clip.m_LocalScale.Value;
			if (clip == null || clip.length <= 0f) return;
			float from = normalizedTime * clip.length;
			normalizedTime += deltaTime * m_Speed / clip.length;
			foreach (var e in clip.m_Events.ToArray())
				if (e.time >= from && e.time < normalizedTime * clip.length && isActiveAndEnabled)
					gameObject.SendMessage(e.function, SendMessageOptions.DontRequireReceiver);
		}
	}
}
