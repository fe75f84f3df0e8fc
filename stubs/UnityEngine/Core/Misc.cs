// Stand-ins for UnityEngine's WWW, ScreenCapture, the Android bridge classes and UnityEngine.Android.Permission
// (Unity and Android are not available here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Reads file:// addresses and plain paths for real; other addresses fail, as there is no network here.</summary>
	public class WWW : CustomYieldInstruction
	{
		public WWW(string url)
		{
			try
			{
				string path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
				if (!url.Contains("://") || url.StartsWith("file://")) bytes = File.ReadAllBytes(path);
				else error = "Cannot connect to destination host";
			}
			catch (Exception ex) { error = ex.Message; }
		}
		public byte[] bytes { get; } = new byte[0];
		public string error { get; }
		public bool isDone { get { return true; } }
		public override bool keepWaiting { get { return false; } }
	}

	public static class ScreenCapture
	{
		public static Texture2D CaptureScreenshotAsTexture() { return new Texture2D(Screen.width, Screen.height); }
	}

	/// <summary>A Java object on the other side of the Android bridge: a plain .NET object here.</summary>
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) { }
	}

	/// <summary>Names the Java class that a stand-in class plays on the Android bridge.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AndroidJavaClassName : Attribute { public readonly string name; public AndroidJavaClassName(string name) { this.name = name; } }

	/// <summary>The Android bridge: a Java class is looked up among the stand-in classes marked with
	/// AndroidJavaClassName, whose static methods of the same name are called.</summary>
	public class AndroidJavaClass : AndroidJavaObject
	{
		static readonly Dictionary<string, Type> bridges = typeof(AndroidJavaClass).Assembly.GetTypes()
			.Where(t => t.IsDefined(typeof(AndroidJavaClassName), false))
			.ToDictionary(t => t.GetCustomAttribute<AndroidJavaClassName>().name);
		readonly Type type;
		public AndroidJavaClass(string className) : base(className) { bridges.TryGetValue(className, out type); }

		MethodInfo Method(string name, object[] args)
		{
			return type?.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)
				.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
		}
		public void CallStatic(string methodName, params object[] args) { Method(methodName, args)?.Invoke(null, args); }
		public T CallStatic<T>(string methodName, params object[] args)
		{
			var m = Method(methodName, args);
			return m == null ? default(T) : (T)m.Invoke(null, args);
		}
		public T GetStatic<T>(string fieldName)
		{
			var f = type?.GetField(fieldName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
			if (f != null) return (T)f.GetValue(null);
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(fieldName);
			return default(T);
		}
	}
}

namespace UnityEngine.Android
{
	public static class Permission
	{
		static readonly HashSet<string> granted = new HashSet<string>();
		public static bool HasUserAuthorizedPermission(string permission) { return granted.Contains(permission); }
		/// <summary>The user grants every permission asked for.</summary>
		public static void RequestUserPermission(string permission) { granted.Add(permission); }
	}
}
