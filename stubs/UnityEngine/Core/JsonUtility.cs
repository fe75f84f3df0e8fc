// Stand-in for UnityEngine.JsonUtility (Unity is not available here), through Newtonsoft.Json with Unity's
// rules: public and [SerializeField] fields of serializable types, no properties, no dictionaries.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		sealed class UnityContract : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				var list = new List<MemberInfo>();
				for (var t = objectType; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && !f.IsInitOnly && Serializable(f.FieldType))
							list.Add(f);
				return list;
			}
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				var p = base.CreateProperty(member, memberSerialization);
				p.Readable = p.Writable = true;
				return p;
			}
			protected override JsonObjectContract CreateObjectContract(Type objectType)
			{
				var c = base.CreateObjectContract(objectType);
				if (!objectType.IsValueType && objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
					c.DefaultCreator = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType);
				return c;
			}
			protected override JsonContract CreateContract(Type objectType)
			{
				if (typeof(Object).IsAssignableFrom(objectType) && objectType != root)
				{
					var c = CreateObjectContract(objectType);
					c.Converter = new ObjectReferenceConverter();
					return c;
				}
				return base.CreateContract(objectType);
			}
			internal Type root;
		}

		sealed class ObjectReferenceConverter : JsonConverter
		{
			public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }
			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				writer.WriteStartObject(); writer.WritePropertyName("instanceID"); writer.WriteValue(value is Object o && o ? o.GetInstanceID() : 0); writer.WriteEndObject();
			}
			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				var token = JToken.Load(reader);
				int id = token.Type == JTokenType.Object ? (int?)token["instanceID"] ?? 0 : 0;
				if (id == 0) return null;
				return Object.FindObjectsOfType(objectType).FirstOrDefault(o => o.GetInstanceID() == id);
			}
		}

		internal static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !IsCollection(t.GetElementType()) && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return !IsCollection(t.GetGenericArguments()[0]) && Serializable(t.GetGenericArguments()[0]);
			if (t.Namespace == "UnityEngine" && (t.IsValueType || t == typeof(AnimationCurve) || t == typeof(Gradient))) return true;
			if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t) || t == typeof(object) || t == typeof(decimal)) return false;
			if (t.Assembly == typeof(object).Assembly) return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}
		static bool IsCollection(Type t) { return t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		static JsonSerializerSettings Settings(Type root, bool pretty)
		{
			// Null strings and null fields of serializable classes are written as JSON null here,
			// where Unity's serializer has no null for them and writes an empty string or an
			// object with default values.
			return new JsonSerializerSettings
			{
				ContractResolver = new UnityContract { root = root },
				ObjectCreationHandling = ObjectCreationHandling.Replace,
				Formatting = pretty ? Formatting.Indented : Formatting.None,
				ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
				NullValueHandling = NullValueHandling.Include,
				Culture = System.Globalization.CultureInfo.InvariantCulture,
			};
		}

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			return JsonConvert.SerializeObject(obj, obj.GetType(), Settings(obj.GetType(), prettyPrint));
		}
		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
			JsonConvert.PopulateObject(json, objectToOverwrite, Settings(objectToOverwrite.GetType(), false));
		}
	}
}
