// Stand-in for the Unity engine (UnityEngine): only the engine members the game's scripts call, plus the host's
// part that the engine plays: Host.Frame runs one frame (Update on every live component, then one step of every
// coroutine) and Host.Press holds a key down for the next frame. "__Internal" native calls go to the Game Center
// plugin stand-in (libgamecenter.so).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<MonoBehaviour> Live = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> Running = new List<Coroutine>();
		internal static readonly HashSet<string> Pressed = new HashSet<string>();

		[ModuleInitializer]
		internal static void MapInternalCalls()
		{
			AssemblyLoadContext.Default.ResolvingUnmanagedDll += (assembly, name) => name == "__Internal"
				? NativeLibrary.Load(Path.Combine(AppContext.BaseDirectory, "libgamecenter.so")) : IntPtr.Zero;
		}

		public static void Press(string key) => Pressed.Add(key);

		public static void Frame()
		{
			foreach (var component in Live.ToArray())
				if (Live.Contains(component)) component.Call("Update");
			Pressed.Clear();
			foreach (var coroutine in Running.ToArray()) coroutine.Step();
			Running.RemoveAll(c => c.Done);
		}
	}

	public class Object
	{
		public string name;

		public int GetInstanceID() => RuntimeHelpers.GetHashCode(this);

		public static void Destroy(Object obj)
		{
			if (obj is GameObject gameObject)
				gameObject.Components.ForEach(Destroy);
			if (obj is MonoBehaviour component)
			{
				Host.Live.Remove(component);
				component.StopAllCoroutines();
			}
		}
	}

	public class Coroutine
	{
		internal IEnumerator Routine;
		internal MonoBehaviour Owner;
		internal Coroutine Waiting;
		internal bool Done;

		internal void Step()
		{
			if (Done || Waiting != null && !Waiting.Done) return;
			if (Routine.MoveNext()) Waiting = Routine.Current as Coroutine;
			else Done = true;
		}
	}

	public class MonoBehaviour : Object
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var coroutine = new Coroutine { Routine = routine, Owner = this };
			Host.Running.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		public void StopAllCoroutines()
		{
			foreach (var coroutine in Host.Running)
				if (coroutine.Owner == this) coroutine.Done = true;
		}

		public static void print(object message) => Debug.Log(message);

		internal void Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
	}

	public class GameObject : Object
	{
		internal readonly List<MonoBehaviour> Components = new List<MonoBehaviour>();

		/// <summary>Adds a component as a scene does: its serialized fields set first, then Awake and OnEnable.</summary>
		public T AddComponent<T>(params (string field, object value)[] serialized) where T : MonoBehaviour, new()
		{
			var component = new T();
			foreach (var (field, value) in serialized)
				typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
			Host.Live.Add(component);
			Components.Add(component);
			component.Call("Awake");
			component.Call("OnEnable");
			return component;
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
	}

	public static class JsonUtility
	{
		static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };

		public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), Options);
		public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options);
	}

	public static class Input
	{
		public static bool GetKeyDown(string name) => Host.Pressed.Contains(name);
	}

	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

	public static class Application
	{
		/// <summary>The platform the game runs on; the host sets it.</summary>
		public static RuntimePlatform platform { get; set; }
	}

	public class Sprite : Object { }

	public class AudioClip : Object { }

	public class AudioSource : MonoBehaviour
	{
		public void PlayOneShot(AudioClip clip) => Debug.Log("audio: " + clip.name);
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public abstract class PropertyAttribute : Attribute { }
}

namespace UnityEngine.UI
{
	/// <summary>Named by the scripts' usings; the UI controls they use come from TMPro.</summary>
	public class Selectable : MonoBehaviour { }
}

namespace UnityEngine.Profiling
{
	/// <summary>Named by the scripts' usings; nothing is sampled.</summary>
	public static class Profiler { }
}
