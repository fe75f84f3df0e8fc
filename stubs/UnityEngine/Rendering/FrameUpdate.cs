// Stand-in for the work Unity's native engine does once a frame for particles, animators and renderer
// visibility (Unity is not available here).
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class FrameUpdate
	{
		/// <summary>The player loop calls this once a frame, after LateUpdate.</summary>
		internal static void Run()
		{
			float deltaTime = Time.deltaTime;
			var cameras = new List<Camera>();
			foreach (var cam in Object.FindObjectsOfType<Camera>()) if (cam.enabled) cameras.Add(cam);
			foreach (var go in GameObject.all.ToArray())
			{
				if (!go) continue;
				foreach (var c in go.components.ToArray())
				{
					if (!c || !go) continue;
					if (c is ParticleSystem ps) ps.Tick(deltaTime);
					else if (c is Animator animator && animator.isActiveAndEnabled) animator.Advance(deltaTime);
					else if (c is Renderer renderer) renderer.UpdateVisibility(cameras);
				}
			}
		}
	}
}
