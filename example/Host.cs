// The host's commands: screen, click, wait, key, aim, move, hit, touch and quit, and beyond them focus,
// swipe, press, network and peer.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
	public class Host
	{
		readonly TextWriter output;
		public Host(TextWriter output) { this.output = output; }

		/// <summary>Runs one command line; false on quit.</summary>
		public bool Execute(string line)
		{
			var parts = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0 || parts[0].StartsWith("#")) return true;
			try
			{
				switch (parts[0])
				{
					case "quit": return false;
					case "screen": Screen(); break;
					case "click": Click(Rest(parts, 1)); break;
					case "wait": PlayerLoop.RunSeconds(F(parts[1])); break;
					case "key": Input.HoldKey((KeyCode)Enum.Parse(typeof(KeyCode), parts[1], true), F(parts[2])); break;
					case "aim": Game.SetJoystick(false, new Vector2(F(parts[1]), F(parts[2]))); break;
					case "move": Game.SetJoystick(true, new Vector2(F(parts[1]), F(parts[2]))); break;
					case "hit": Deliver(parts, false); break;
					case "touch": Deliver(parts, true); break;
					case "focus": Focus(parts[1] == "on"); break;
					case "swipe": Swipe(parts[1], F(parts[2])); break;
					case "press": Press(parts[1], F(parts[2])); break;
					case "network": Application.internetReachability = parts[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; break;
					case "peer": Peer(parts); break;
					default: output.WriteLine("unknown command: " + parts[0]); break;
				}
			}
			catch (Exception ex) when (ex is IndexOutOfRangeException || ex is FormatException || ex is OverflowException || ex is ArgumentException || ex is InvalidCastException)
			{
				output.WriteLine("bad command: " + line.Trim());
			}
			return true;
		}

		static string Rest(string[] parts, int from) { return string.Join(" ", parts.Skip(from)); }
		static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		void Screen()
		{
			output.WriteLine("scene: " + SceneManager.GetActiveScene().name);
			foreach (var t in UnityEngine.Object.FindObjectsOfType<Text>())
				if (t.enabled && !string.IsNullOrEmpty(t.text) && Visible(t.transform)) output.WriteLine("text " + t.name + ": " + t.text.Replace("\n", " "));
			foreach (var b in UnityEngine.Object.FindObjectsOfType<Button>())
				if (Visible(b.transform)) output.WriteLine("button " + b.name + (b.interactable ? "" : " (not interactable)"));
		}

		/// <summary>An object scaled to nothing (a closed panel) is not on the screen.</summary>
		static bool Visible(Transform t)
		{
			for (; t; t = t.parent) if (t.localScale.x == 0f || t.localScale.y == 0f) return false;
			return true;
		}

		/// <summary>The game loses or regains focus (the phone's home button and back).</summary>
		static void Focus(bool focus)
		{
			foreach (var go in UnityEngine.Object.FindObjectsOfType<GameObject>())
				if (go.transform.parent == null) go.BroadcastMessage("OnApplicationFocus", focus, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>A finger swipes across the object named NAME by DX screen points (negative: to the left).</summary>
		void Swipe(string name, float dx)
		{
			var target = UnityEngine.Object.FindObjectsOfType<GameObject>().FirstOrDefault(g => g.name == name && g.GetComponent<UnityEngine.EventSystems.IDragHandler>() != null && Visible(g.transform));
			if (target == null) { output.WriteLine("nothing to swipe: " + name); return; }
			var data = new UnityEngine.EventSystems.PointerEventData(null) { delta = new Vector2(dx, 0f) };
			foreach (var h in target.GetComponents<UnityEngine.EventSystems.IBeginDragHandler>()) h.OnBeginDrag(data);
			foreach (var h in target.GetComponents<UnityEngine.EventSystems.IDragHandler>()) h.OnDrag(data);
			foreach (var h in target.GetComponents<UnityEngine.EventSystems.IEndDragHandler>()) h.OnEndDrag(data);
		}

		/// <summary>A finger presses the on-screen control named NAME (pointer down) and lifts it (pointer up) after SECONDS of real time.</summary>
		void Press(string name, float seconds)
		{
			var target = UnityEngine.Object.FindObjectsOfType<GameObject>().FirstOrDefault(g => g.name == name && g.GetComponent<IPointerDownHandler>() != null && Visible(g.transform));
			if (target == null) { output.WriteLine("nothing to press: " + name); return; }
			var data = new PointerEventData(EventSystem.current);
			foreach (var h in target.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
			target.GetComponent<MonoBehaviour>().StartCoroutine(Lift(target, data, seconds));
		}

		static IEnumerator Lift(GameObject target, PointerEventData data, float seconds)
		{
			yield return new WaitForSecondsRealtime(seconds);
			foreach (var h in target.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
		}

		/// <summary>The other player of an online match, over the network: joins this player's room, spawns its fighter PREFAB at the object named AT, sends an RPC from its copy of the object named NAME, raises an event, leaves.</summary>
		void Peer(string[] parts)
		{
			bool sent;
			switch (parts[1])
			{
				case "join": sent = PhotonNetwork.OtherJoins(parts.Length > 2 ? parts[2] : "Peer"); break;
				case "spawn":
					var at = GameObject.Find(parts[3]);
					sent = at != null && PhotonNetwork.OtherInstantiates(parts[2], at.transform.position);
					break;
				case "leave": sent = PhotonNetwork.OtherLeaves(); break;
				case "event": sent = PhotonNetwork.OtherRaisesEvent(byte.Parse(parts[2]), parts.Skip(3).Select(Content).ToArray()); break;
				case "rpc":
					var go = GameObject.Find(parts[2]);
					var view = go != null ? PhotonView.Get(go) : null;
					sent = view != null && view.FromOther(parts[3], parts.Skip(4).ToArray());
					break;
				default: throw new ArgumentException(parts[1]);
			}
			if (!sent) output.WriteLine("not sent: " + Rest(parts, 1));
		}

		/// <summary>An event's content as sent: whole numbers are ints, other texts strings.</summary>
		static object Content(string text) { return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : (object)text; }

		void Click(string name)
		{
			var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name && b.interactable && b.enabled && Visible(b.transform));
			if (button == null) { output.WriteLine("no active button: " + name); return; }
			button.onClick.Invoke();
		}

		/// <summary>The two keep touching: the trigger's stay message at each fixed step for that much game time.</summary>
		static IEnumerator Stay(Collider2D a, Collider2D b, float seconds)
		{
			for (float t = 0f; t < seconds; t += Time.fixedDeltaTime)
			{
				yield return new WaitForFixedUpdate();
				Physics2D.SendTrigger(a, b, "OnTriggerStay2D");
			}
		}

		void Deliver(string[] parts, bool trigger)
		{
			var a = Game.FindCollider(parts[1]);
			var b = Game.FindCollider(parts[2]);
			if (a == null || b == null) { output.WriteLine("no object: " + (a == null ? parts[1] : parts[2])); return; }
			// Two bodies touch through a trigger of the first one (a fighter's melee reach).
			if (trigger && !a.isTrigger && !b.isTrigger) a = a.GetComponents<Collider2D>().FirstOrDefault(c => c.isTrigger && c.enabled) ?? a;
			if (trigger) Physics2D.SendTrigger(a, b);
			else Physics2D.SendCollision(a, b, b.attachedRigidbody ? b.attachedRigidbody.velocity - (a.attachedRigidbody ? a.attachedRigidbody.velocity : Vector2.zero) : Vector2.zero);
			if (trigger && parts.Length > 3) (a.GetComponentInParent<MonoBehaviour>() ?? b.GetComponentInParent<MonoBehaviour>()).StartCoroutine(Stay(a, b, F(parts[3])));
		}
	}
}
