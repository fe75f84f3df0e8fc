// Stand-in for UnityEngine.Input (Unity is not available here): keys are held by the host's input; no touch arrives.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, LeftShift = 304, Mouse0 = 323, Mouse1 = 324,
	}
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static readonly Dictionary<KeyCode, float> held = new Dictionary<KeyCode, float>();
		static readonly Dictionary<KeyCode, int> downFrame = new Dictionary<KeyCode, int>();
		static readonly Dictionary<KeyCode, int> upFrame = new Dictionary<KeyCode, int>();
		static readonly Touch[] touchList = new Touch[0];

		/// <summary>Host: holds a key for that many seconds of real time, as a finger does (from the next frame on).</summary>
		public static void HoldKey(KeyCode key, float seconds)
		{
			if (!held.ContainsKey(key)) downFrame[key] = Time.frameCount + 1;
			held[key] = Time.unscaledTime + seconds;
		}
		static void Refresh()
		{
			foreach (var k in held.Keys.ToArray())
				if (Time.unscaledTime >= held[k]) { held.Remove(k); upFrame[k] = Time.frameCount; }
		}
		public static bool GetKey(KeyCode key) { Refresh(); return held.ContainsKey(key) && Time.frameCount >= downFrame[key]; }
		public static bool GetKeyDown(KeyCode key) { Refresh(); return held.ContainsKey(key) && downFrame[key] == Time.frameCount; }
		public static bool GetKeyUp(KeyCode key) { Refresh(); return upFrame.TryGetValue(key, out var f) && f == Time.frameCount; }
		public static Touch[] touches { get { return touchList; } }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch GetTouch(int index) { return touchList[index]; }
	}

	public struct LayerMask
	{
		/// <summary>
		/// Layer names come from this fixed table here, not from project settings as in Unity, so
		/// NameToLayer and GetMask know only these names.
		/// </summary>
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Ground", "Obstacle", "Gun", "Teleport", "SecurityPoint", "Bullet", "EnemyBullet", "SecondBullet", "SecondEnemyBullet", "NodeTrigger", "TurretBullet", "Shield", "RouletteCell", "Pickup", "Trap", "", "", "", "", "", "secondEnemyBody", "playerBody", "enemyBody", "body" };
		[SerializeField] int m_Mask;
		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }
		public static int NameToLayer(string layerName) { return System.Array.IndexOf(names, layerName) is int i && i >= 0 && layerName != "" ? i : -1; }
		public static int GetMask(params string[] layerNames) { int m = 0; foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
	}
}
