// Helpers that put the game's objects together in code, as the editor's scenes and prefabs did.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
	public static class Build
	{
		/// <summary>
		/// Binding flags for instance fields of any access. Set, Get and Blanks add DeclaredOnly
		/// and look at each class of the hierarchy in turn, which is how private fields declared in
		/// a base class are reached.
		/// </summary>
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>
		/// The components are attached by the constructor. The parent is set with
		/// worldPositionStays false, so the new object keeps its local position and scale under the
		/// parent. A null or destroyed parent fails Unity's bool test and leaves the object at the
		/// scene root.
		/// </summary>
		public static GameObject Go(string name, Transform parent = null, params Type[] components)
		{
			var go = new GameObject(name, components);
			if (parent) go.transform.SetParent(parent, false);
			return go;
		}

		public static T Add<T>(string name, Transform parent = null) where T : Component
		{
			return Go(name, parent).AddComponent<T>();
		}

		/// <summary>Sets a field (public or not) of the object or its base classes, as the inspector does.</summary>
		public static T Set<T>(T target, string field, object value)
		{
			// Walks from the runtime type up to object. The first class that declares a field of
			// that name wins, so a derived field hides a base field of the same name. Returns the
			// target so calls can be chained.
			for (var t = target.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(field, Fields | BindingFlags.DeclaredOnly);
				if (f == null) continue;
				f.SetValue(target, value);
				return target;
			}
			// Reached only when no class in the hierarchy declares the field.
			throw new MissingFieldException(target.GetType().Name, field);
		}

		public static object Get(object target, string field)
		{
			// Same hierarchy walk as Set. It returns the field's value, boxed for value types.
			for (var t = target.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(field, Fields | BindingFlags.DeclaredOnly);
				if (f != null) return f.GetValue(target);
			}
			throw new MissingFieldException(target.GetType().Name, field);
		}

		public static Canvas Canvas(string name, Transform parent = null)
		{
			// The RectTransform is passed at creation so it is in place before the Canvas is
			// added. The GraphicRaycaster lets the canvas's UI receive pointer events.
			var c = Go(name, parent, typeof(RectTransform)).AddComponent<Canvas>();
			c.gameObject.AddComponent<GraphicRaycaster>();
			return c;
		}

		public static Text Text(string name, Transform parent, string text = "")
		{
			var t = Go(name, parent, typeof(RectTransform)).AddComponent<Text>();
			t.text = text;
			return t;
		}

		public static Image Image(string name, Transform parent)
		{
			var i = Go(name, parent, typeof(RectTransform)).AddComponent<Image>();
			// Gives the Image a blank sprite in place of art.
			i.sprite = Blank<Sprite>();
			return i;
		}

		public static Button Button(string name, Transform parent, UnityAction onClick = null)
		{
			var go = Go(name, parent, typeof(RectTransform));
			go.AddComponent<Image>().sprite = Blank<Sprite>();
			var b = go.AddComponent<Button>();
			// Without a listener, onClick stays empty.
			if (onClick != null) b.onClick.AddListener(onClick);
			return b;
		}

		/// <summary>A blank placeholder for art and sound that is not in this project.</summary>
		public static T Blank<T>() where T : UnityEngine.Object
		{
			// 44100 samples on one channel at 44100 Hz is one second of mono sound, not streamed.
			if (typeof(T) == typeof(AudioClip)) return AudioClip.Create("blank", 44100, 1, 44100, false) as T;
			// A new 4×4 texture, with the rect covering all of it and the pivot at its centre.
			if (typeof(T) == typeof(Sprite)) return Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f)) as T;
			// Any other type is made through its parameterless constructor, public or not.
			return (T)Activator.CreateInstance(typeof(T), true);
		}

		/// <summary>Fills the empty art and sound fields (clips, sprites, textures, materials, curves) of an object with blanks.</summary>
		public static T Blanks<T>(T target) where T : class
		{
			// Stops before MonoBehaviour, ScriptableObject and object, so only the target's own
			// classes are scanned.
			for (var t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
				{
					// Art fields that are null or hold a destroyed object get a blank of the
					// field's type. Blank is called by reflection because the type is only known
					// at runtime; a Texture field gets a Texture2D. A null AnimationCurve becomes
					// a straight line from (0,0) to (1,1). Each element of an array of
					// serializable non-Unity types is blanked, as is each nested serializable
					// value that is not a collection. Each is written back, which matters for
					// structs, since GetValue returns a boxed copy.
					var v = f.GetValue(target);
					var ft = f.FieldType;
					if (ft == typeof(AudioClip) || ft == typeof(Sprite) || ft == typeof(Texture2D) || ft == typeof(Texture) || ft == typeof(Material))
					{
						if (v == null || !(UnityEngine.Object)v) f.SetValue(target, typeof(Build).GetMethod("Blank").MakeGenericMethod(ft == typeof(Texture) ? typeof(Texture2D) : ft).Invoke(null, null));
					}
					else if (ft == typeof(AnimationCurve) && v == null) f.SetValue(target, new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1)));
					else if (ft.IsArray && v is Array a && !typeof(UnityEngine.Object).IsAssignableFrom(ft.GetElementType()) && ft.GetElementType().IsDefined(typeof(SerializableAttribute), false))
						for (int i = 0; i < a.Length; i++) { var e = a.GetValue(i); if (e != null) a.SetValue(Blanks(e), i); }
					else if (v != null && !ft.IsPrimitive && !ft.IsEnum && ft.Assembly != typeof(UnityEngine.Object).Assembly && ft.IsDefined(typeof(SerializableAttribute), false) && !(v is IEnumerable))
						f.SetValue(target, Blanks(v));
				}
			return target;
		}

		/// <summary>Loads a settings asset from Assets/Resources (as the editor's asset references did).</summary>
		public static T Asset<T>(string name) where T : ScriptableObject
		{
			// Throws instead of returning null, then fills the loaded asset's empty art fields
			// before returning it.
			var a = Resources.Load<T>(name);
			if (a == null) throw new InvalidOperationException("No asset Assets/Resources/" + name + ".json");
			return Blanks(a);
		}
	}
}
