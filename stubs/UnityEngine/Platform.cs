// Stands in for Unity's platform services: Debug, Resources, Application, Screen, SceneManager and the Android bridge.
using System;
using System.Collections.Generic;
using System.IO;
using StandIn;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) => Engine.Out(message == null ? "Null" : message.ToString());
		public static void LogError(object message) => Log(message);
	}

	public static class Resources
	{
		static readonly Dictionary<(Type, string), Object> blanks = new Dictionary<(Type, string), Object>();

		/// <summary>A registered asset; else for Texture, Sprite and AudioClip a blank one named after the last part of path; else null.</summary>
		public static T Load<T>(string path) where T : Object
		{
			if (Engine.resources.TryGetValue(path, out var o)) return o as T;
			if (typeof(T) != typeof(Texture) && typeof(T) != typeof(Sprite) && typeof(T) != typeof(AudioClip)) return null;
			if (!blanks.TryGetValue((typeof(T), path), out o))
			{
				blanks[(typeof(T), path)] = o = Activator.CreateInstance<T>();
				o.name = path.Substring(path.LastIndexOf('/') + 1);
			}
			return (T)o;
		}

		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
	}

	public static class Application
	{
		public static string persistentDataPath { get { Directory.CreateDirectory(Engine.DataPath); return Engine.DataPath; } }
		public static void OpenURL(string url) => Engine.Out("open url: " + url);
		public static void Quit() { PlayerPrefs.Flush(); Engine.Out("quit"); }
	}

	public static class Screen
	{
		public static int width => Engine.ScreenWidth;
		public static int height => Engine.ScreenHeight;
	}

	public struct LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Glow" };
		public int value;
		/// <summary>Default 0, TransparentFX 1, Ignore Raycast 2, Water 4, UI 5, Glow 8; -1 when unknown.</summary>
		public static int NameToLayer(string layerName) => layerName == null ? -1 : Array.IndexOf(names, layerName);
	}

	public class AndroidJavaObject : IDisposable
	{
		readonly string path;
		public AndroidJavaObject(string className, params object[] args) { path = className; }
		public FieldType GetStatic<FieldType>(string fieldName) =>
			typeof(FieldType) == typeof(AndroidJavaObject) ? (FieldType)(object)new AndroidJavaObject(path + "." + fieldName) : default;
		/// <summary>On the UnityPlayer's currentActivity prints "android: NAME" (see Engine); otherwise nothing.</summary>
		public void Call(string methodName, params object[] args)
		{
			if (path == "com.unity3d.player.UnityPlayer.currentActivity") Engine.Android(methodName);
		}
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Loads at the end of the frame, by build index or name (StandIn.Engine.RegisterScene).</summary>
		public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex.ToString();
		public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
	}
}
