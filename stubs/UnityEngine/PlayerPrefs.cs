// Stands in for UnityEngine.PlayerPrefs (an append-only journal file under persistentDataPath) and JsonUtility.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using StandIn;

namespace UnityEngine
{
	/// <summary>Values live in memory; changes are appended to DataPath/PlayerPrefs.txt by Save() (at the end of
	/// the frame when called inside one), at the end of each frame, and at process exit.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> data;
		static readonly List<string> changed = new List<string>();
		static bool rewrite;
		static string file;

		static PlayerPrefs() => AppDomain.CurrentDomain.ProcessExit += (s, e) => Flush();

		static Dictionary<string, object> D
		{
			get
			{
				if (data != null) return data;
				data = new Dictionary<string, object>();
				file = Path.Combine(Engine.DataPath, "PlayerPrefs.txt");
				int lines = 0;
				if (File.Exists(file))
					foreach (var line in File.ReadLines(file))
					{
						var a = JsonSerializer.Deserialize<string[]>(line);
						lines++;
						if (a.Length == 1) data.Remove(a[0]);
						else data[a[0]] = a[1] == "i" ? int.Parse(a[2], CultureInfo.InvariantCulture) : a[2];
					}
				rewrite = lines > 2 * data.Count + 1000;	// compact a long journal
				return data;
			}
		}

		static void Set(string key, object value) { D[key] = value; changed.Add(key); }

		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static int GetInt(string key, int defaultValue = 0) => D.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static string GetString(string key, string defaultValue = "") => D.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => D.ContainsKey(key);
		public static void DeleteKey(string key) { if (D.Remove(key)) changed.Add(key); }
		public static void DeleteAll() { D.Clear(); changed.Clear(); rewrite = true; }
		public static void Save() { if (!Engine.inStep) Flush(); }

		internal static void Flush()
		{
			if (data == null || (!rewrite && changed.Count == 0)) return;
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			if (rewrite) File.WriteAllLines(file, data.Keys.Select(Line));
			else File.AppendAllLines(file, changed.Distinct().Select(Line));
			changed.Clear();
			rewrite = false;
		}

		static string Line(string key) => JsonSerializer.Serialize(!data.TryGetValue(key, out var v) ? new[] { key }
			: v is int i ? new[] { key, "i", i.ToString(CultureInfo.InvariantCulture) } : new[] { key, "s", (string)v });

		// Called when DataPath changes.
		internal static void Reset()
		{
			Flush();
			data = null;
			changed.Clear();
			rewrite = false;
		}
	}

	/// <summary>Public fields only (no properties), as Unity's serializer does.</summary>
	public static class JsonUtility
	{
		/// <summary>
		/// Unlike Unity's serializer, public fields marked [NonSerialized] are still written and
		/// read here, since System.Text.Json does not honour that attribute, and private fields
		/// marked [SerializeField], which Unity keeps, are left out.
		/// </summary>
		static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			IncludeFields = true,
			NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
			TypeInfoResolver = new DefaultJsonTypeInfoResolver
			{
				Modifiers =
				{
					ti =>
					{
						if (ti.Kind != JsonTypeInfoKind.Object) return;
						for (int i = ti.Properties.Count - 1; i >= 0; i--)
							if (!(ti.Properties[i].AttributeProvider is FieldInfo)) ti.Properties.RemoveAt(i);
					}
				}
			}
		};

		public static string ToJson(object obj) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options);
		public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
	}
}
