// Stand-in for Unity's player loop and Time (Unity is not available here): one frame is 1/60 s of game time
// scaled by Time.timeScale, with fixed steps, Start, Update, coroutines, Invoke, LateUpdate and destruction; a
// scene load asked for during a frame takes effect at the start of the next, once what was added in that frame
// has started, and before the new scene's Start, Update and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		internal static bool inFixedStep;
		internal static float m_DeltaTime;
		public static float time { get; internal set; }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : m_DeltaTime; } }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float until;
		public WaitForSecondsRealtime(float time) { until = Time.unscaledTime + time; }
		public override bool keepWaiting { get { return Time.unscaledTime < until; } }
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}

	/// <summary>
	/// Unlike Unity's AsyncOperation, there is no allowSceneActivation, priority or completed
	/// event. An operation is only done once Complete is called.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		public bool isDone { get { return done; } }
		/// <summary>
		/// Progress jumps straight from 0 to 1. Unity reports values in between while loading, and
		/// stops at 0.9 while scene activation is held back.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }
		internal void Complete() { done = true; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingOn;
		internal float resumeTime;
		internal int resumeFrame;
		internal bool done;
	}

	/// <summary>The host's entry to the engine: one call runs one frame.</summary>
	public static class PlayerLoop
	{
		public const float FrameTime = 1f / 60f;
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<MonoBehaviour> pendingActivation = new List<MonoBehaviour>();
		internal static int deferDepth;
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
		sealed class Invocation { public MonoBehaviour target; public string method; public float time, repeat; }
		static readonly List<Invocation> invokes = new List<Invocation>();
		static float fixedAccumulator;

		internal static void Register(MonoBehaviour mb, bool activate = true)
		{
			behaviours.Add(mb);
			if (activate && mb.gameObject.activeInHierarchy) mb.Activate();
		}

		/// <summary>Defers Awake/OnEnable of components added inside the action until the action is done, as a scene load or Instantiate does.</summary>
		public static void Deferred(Action build)
		{
			deferDepth++;
			try { build(); }
			finally
			{
				if (--deferDepth == 0)
				{
					while (pendingActivation.Count > 0)
					{
						var list = pendingActivation.ToArray();
						pendingActivation.Clear();
						foreach (var mb in list) mb.Activate();
					}
				}
			}
		}

		public static void RunFrames(int frames) { for (int i = 0; i < frames; i++) RunFrame(); }
		public static void RunSeconds(float seconds) { RunFrames(Mathf.CeilToInt(seconds / FrameTime - 0.001f)); }

		public static void RunFrame()
		{
			RunDestroys(); // what the host destroyed between frames goes at the end of that frame, as a click's does in Unity
			Time.frameCount++;
			// Every frame counts exactly 1/60 s of unscaled time, whatever real time has passed.
			// Unity measures the real time between frames, so here unscaledTime after 60 frames is
			// 1 s no matter how fast the host runs them.
			Time.unscaledDeltaTime = FrameTime;
			Time.unscaledTime += FrameTime;
			Time.m_DeltaTime = Mathf.Min(FrameTime * Time.timeScale, Time.maximumDeltaTime);
			Time.time += Time.m_DeltaTime;

			RunStarts();
			SceneManagement.SceneManager.ApplyPending();
			RunStarts();
			fixedAccumulator += Time.m_DeltaTime;
			while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				try
				{
					foreach (var mb in Live()) if (mb.started) Messages.Call(mb, mb.messages.FixedUpdate);
					Physics2D.Simulate(Time.fixedDeltaTime);
					ResumeCoroutines(y => y is WaitForFixedUpdate);
				}
				finally { Time.inFixedStep = false; }
			}
			RunStarts();
			foreach (var mb in Live()) if (mb.started) Messages.Call(mb, mb.messages.Update);
			ResumeCoroutines(Ready);
			RunInvokes();
			foreach (var mb in Live()) if (mb.started) Messages.Call(mb, mb.messages.LateUpdate);
			FrameUpdate.Run();
			// Unity resumes WaitForEndOfFrame after the frame has been rendered. There is no
			// rendering here, so these coroutines resume after LateUpdate and FrameUpdate, in the
			// same frame they yielded.
			ResumeCoroutines(y => y is WaitForEndOfFrame);
			RunDestroys();
			behaviours.RemoveAll(b => b.destroyed);
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			foreach (var mb in behaviours.ToArray())
				if (mb && mb.m_Enabled && mb.enableCalled && mb.gameObject.activeInHierarchy) yield return mb;
		}

		static void RunStarts()
		{
			foreach (var mb in Live())
				if (!mb.started)
				{
					mb.started = true;
					Messages.Call(mb, mb.messages.Start);
				}
		}

		static bool Ready(object y)
		{
			return !(y is WaitForFixedUpdate) && !(y is WaitForEndOfFrame);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, methodName = methodName };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				var top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); Finish(co); return; }
				if (co.done) return;
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { Finish(co); return; }
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.waitingOn = y;
				co.resumeFrame = Time.frameCount + 1;
				if (y is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
				if (y is WaitForEndOfFrame) co.resumeFrame = Time.frameCount;
				return;
			}
		}

		static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }

		static void ResumeCoroutines(Func<object, bool> phase)
		{
			foreach (var co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (!co.owner || !co.owner.gameObject.activeInHierarchy) { Finish(co); continue; }
				var y = co.waitingOn;
				if (!phase(y) || Time.frameCount < co.resumeFrame && !(y is WaitForFixedUpdate)) continue;
				if (y is WaitForSeconds && Time.time < co.resumeTime - 1e-5f) continue;
				if (y is Coroutine other && !other.done) continue;
				if (y is AsyncOperation op && !op.isDone) continue;
				Step(co);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var co in coroutines.ToArray())
				if (co.owner == (object)owner && (which == null || which(co))) Finish(co);
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
		{
			invokes.Add(new Invocation { target = target, method = method, time = Time.time + time, repeat = repeat });
		}
		internal static void CancelInvokes(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
		}
		static void RunInvokes()
		{
			foreach (var inv in invokes.ToArray())
			{
				if (!inv.target) { invokes.Remove(inv); continue; }
				if (Time.time < inv.time - 1e-5f || !invokes.Contains(inv)) continue;
				if (inv.repeat > 0f) inv.time += inv.repeat; else invokes.Remove(inv);
				if (inv.target.gameObject.activeInHierarchy || inv.repeat <= 0f)
				{
					var m = Messages.Find(inv.target.GetType(), inv.method);
					if (m != null) Messages.Call(inv.target, m);
				}
			}
		}

		internal static void QueueDestroy(Object obj, float delay)
		{
			if (obj.destroyQueued && delay <= 0f) return;
			obj.destroyQueued = true;
			destroyQueue.Add((obj, Time.time + delay));
		}
		static void RunDestroys()
		{
			foreach (var d in destroyQueue.ToArray())
				if (Time.time >= d.time - 1e-5f)
				{
					destroyQueue.Remove(d);
					if (d.obj) d.obj.DestroyNow();
				}
		}

		/// <summary>Destroys everything and resets time: a new start of the player, for the tests.</summary>
		public static void Reset()
		{
			foreach (var go in GameObject.all.ToArray()) if (go && go.transform.parent == null) go.DestroyNow();
			foreach (var so in ScriptableObject.all.ToArray()) so.DestroyNow();
			GameObject.all.Clear(); ScriptableObject.all.Clear();
			behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); pendingActivation.Clear();
			deferDepth = 0; fixedAccumulator = 0f;
			Time.time = Time.unscaledTime = 0f; Time.frameCount = 0; Time.timeScale = 1f; Time.fixedDeltaTime = 0.02f;
			ResetHooks?.Invoke();
		}
		/// <summary>Static state of other stand-ins that a new start clears.</summary>
		public static event Action ResetHooks;
	}
}
