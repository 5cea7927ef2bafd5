// Stand-in for Unity's player loop: messages, coroutines, the frame, scenes, Time, Application and Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>What the host (the player or a test) drives: scene builders and frames.</summary>
	public static partial class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Behaviour> behaviours = new List<Behaviour>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static readonly string[] BuildOrder = { "Logo", "Loading", "UI", "Shooting2D" };
		internal static bool BuildingAsset;
		internal static string ActiveScene = "";
		internal static AsyncOperation PendingLoad;
		static string pendingScene;

		/// <summary>Exceptions thrown by the game's messages and coroutines, logged as Unity logs them.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		public static bool QuitRequested { get; internal set; }

		public static void RegisterScene(string name, Action build)
		{
			builders[name] = build;
		}

		/// <summary>Loads a scene now: destroys the scene's objects and runs its builder.</summary>
		public static void LoadScene(string name)
		{
			foreach (var go in objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToList())
				DestroyNow(go);
			ActiveScene = name;
			Time.timeSinceLevelLoad = 0f;
			if (builders.TryGetValue(name, out var build))
				build();
			else
				Debug.LogError("Scene '" + name + "' has no builder");
		}

		internal static void RequestScene(string name)
		{
			pendingScene = name;
		}

		/// <summary>Runs one frame of dt seconds (unscaled).</summary>
		public static void Frame(float dt = 1f / 30f)
		{
			Time.unscaledDeltaTime = dt;
			Time.deltaTime = dt * Time.timeScale;
			// fixedDeltaTime is overwritten every frame with the scaled frame time, so FixedUpdate
			// runs exactly once per Frame and a value set by game code lasts only until the next
			// Frame. Unity keeps fixedDeltaTime as a fixed step and runs FixedUpdate zero or more
			// times per frame to catch up.
			Time.fixedDeltaTime = Time.deltaTime;
			Time.time += Time.deltaTime;
			// Unity's realtimeSinceStartup follows the wall clock; here it is only the sum of the
			// dt values passed to Frame.
			Time.realtimeSinceStartup += dt;
			Time.timeSinceLevelLoad += Time.deltaTime;
			Time.frameCount++;

			// Behaviours added during this frame start on the next one, as Unity's do.
			var live = Snapshot();
			foreach (var b in live)
				if (!b.started && b.isActiveAndEnabled && !b.destroyed)
				{
					b.started = true;
					Messages.CallStart(b);
				}
			foreach (var b in live)
				if (b.started && b.isActiveAndEnabled && !b.destroyed)
					Messages.Call(b, "FixedUpdate", null, false);
			Physics.Step(Time.deltaTime);
			WWW.WaitPending();
			Coroutines.Resume(Coroutines.Phase.Fixed);
			foreach (var b in live)
				if (b.started && b.isActiveAndEnabled && !b.destroyed)
					Messages.Call(b, "Update", null, false);
			Coroutines.Resume(Coroutines.Phase.Update);
			foreach (var b in live)
				if (b.started && b.isActiveAndEnabled && !b.destroyed)
					Messages.Call(b, "LateUpdate", null, false);
			Coroutines.Resume(Coroutines.Phase.EndOfFrame);

			foreach (var pair in destroyQueue.ToList())
				if (pair.Value <= Time.time)
				{
					destroyQueue.Remove(pair);
					DestroyNow(pair.Key);
				}
			if (pendingScene != null)
			{
				var name = pendingScene;
				pendingScene = null;
				LoadScene(name);
			}
			PendingLoad?.Advance();
			Input.EndFrame();
		}

		/// <summary>Sends OnApplicationQuit to every live behaviour, as Unity does when the player closes.</summary>
		public static void Quit()
		{
			foreach (var b in Snapshot())
				Messages.Call(b, "OnApplicationQuit", null, false);
			QuitRequested = true;
		}

		/// <summary>Drops every object and resets time: a fresh start for a test.</summary>
		public static void Reset()
		{
			foreach (var go in objects.Where(o => o.transform.parent == null).ToList())
				DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			destroyQueue.Clear();
			Coroutines.Clear();
			Resources.ClearCache();
			pendingScene = null;
			PendingLoad = null;
			ActiveScene = "";
			Exceptions.Clear();
			Input.ResetAll();
			QuitRequested = false;
			Time.time = Time.realtimeSinceStartup = Time.timeSinceLevelLoad = 0f;
			Time.timeScale = 1f;
			Time.frameCount = 0;
		}

		static List<Behaviour> Snapshot()
		{
			behaviours.RemoveAll(b => b.destroyed);
			return behaviours.ToList();
		}

		internal static IEnumerable<GameObject> LiveObjects()
		{
			return objects.Where(o => !o.destroyed).ToList();
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		/// <summary>A prefab-built object that joins the scene: it and its children become scene objects.</summary>
		internal static void Adopt(GameObject go)
		{
			foreach (var t in go.GetComponentsInChildren<Transform>(true))
			{
				if (!t.gameObject.isAsset)
					continue;
				t.gameObject.isAsset = false;
				objects.Add(t.gameObject);
				foreach (var b in t.gameObject.components.OfType<Behaviour>())
					behaviours.Add(b);
			}
		}

		internal static void Attach(Behaviour b)
		{
			behaviours.Add(b);
			Refresh(b);
		}

		/// <summary>Sends Awake, OnEnable and OnDisable as the behaviour's object and flag now say.</summary>
		internal static void Refresh(Behaviour b)
		{
			var go = b.gameObject;
			if (go == null || go.isAsset || b.destroyed)
				return;
			bool active = go.activeInHierarchy;
			if (active && !b.awoken)
			{
				b.awoken = true;
				Messages.Call(b, "Awake", null, false);
			}
			bool on = active && b.enabled && b.awoken && !b.destroyed;
			if (on && !b.enabledState)
			{
				b.enabledState = true;
				Messages.Call(b, "OnEnable", null, false);
			}
			else if (!on && b.enabledState)
			{
				b.enabledState = false;
				Messages.Call(b, "OnDisable", null, false);
			}
			if (!active && b is MonoBehaviour mb)
				Coroutines.StopAll(mb);
		}

		internal static void RefreshTree(GameObject go)
		{
			if (go.isAsset)
				return;
			foreach (var c in go.components.ToList())
				if (c is Behaviour b)
					Refresh(b);
			foreach (Transform child in go.transform)
				RefreshTree(child.gameObject);
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform)
					DestroyNow(child.gameObject);
				foreach (var c in go.components.ToList())
					DestroyComponent(c);
				go.transform.parentTransform?.children.Remove(go.transform);
				go.transform.parentTransform = null;
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (obj is Component c)
			{
				if (c is Transform)
					DestroyNow(c.gameObject);
				else
				{
					DestroyComponent(c);
					c.gameObject.components.Remove(c);
				}
			}
			else
				obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c is Behaviour b && !b.gameObject.isAsset)
			{
				if (b.enabledState)
				{
					b.enabledState = false;
					Messages.Call(b, "OnDisable", null, false);
				}
				if (b.awoken)
					Messages.Call(b, "OnDestroy", null, false);
				if (b is MonoBehaviour mb)
					Coroutines.StopAll(mb);
			}
			c.destroyed = true;
		}

		internal static void Report(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			Exceptions.Add(e);
			Debug.LogException(e);
		}
	}

	/// <summary>Calls Unity's messages by name, by reflection, as Unity does.</summary>
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out var found))
				return found;
			for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod)
					.OrderBy(m => m.GetParameters().Length).FirstOrDefault();
				if (found != null)
					break;
			}
			cache[(type, name)] = found;
			return found;
		}

		/// <summary>Calls the method; returns whether the object has one.</summary>
		internal static bool Call(Behaviour target, string name, object arg, bool withArg)
		{
			var m = Find(target.GetType(), name);
			if (m == null)
				return false;
			var ps = m.GetParameters();
			try
			{
				var result = m.Invoke(target, ps.Length == 0 ? null : new[] { withArg ? arg : null });
				if (result is IEnumerator routine && target is MonoBehaviour mb)
					Coroutines.Start(mb, routine);
			}
			catch (Exception e)
			{
				Engine.Report(e);
			}
			return true;
		}

		internal static void CallStart(Behaviour target)
		{
			Call(target, "Start", null, false);
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal object waitingOn;
		internal float resumeTime;
		internal int yieldFrame;
	}

	internal static class Coroutines
	{
		internal enum Phase { Fixed, Update, EndOfFrame }

		static readonly List<Coroutine> running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner, routine = routine };
			if (routine == null)
			{
				co.done = true;
				return co;
			}
			running.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			bool more;
			try
			{
				more = co.routine.MoveNext();
			}
			catch (Exception e)
			{
				Engine.Report(e);
				more = false;
			}
			if (!more)
			{
				Finish(co);
				return;
			}
			var current = co.routine.Current;
			co.yieldFrame = Time.frameCount;
			if (current is IEnumerator nested && !(current is CustomYieldInstruction))
				current = Start(co.owner, nested);
			if (current is WaitForSeconds wait)
				co.resumeTime = Time.time + wait.seconds;
			co.waitingOn = current;
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			running.Remove(co);
		}

		static bool Ready(Coroutine co, Phase phase)
		{
			switch (co.waitingOn)
			{
				case WaitForEndOfFrame _:
					return phase == Phase.EndOfFrame;
				case WaitForFixedUpdate _:
					return phase == Phase.Fixed && co.yieldFrame < Time.frameCount;
				case WaitForSeconds _:
					return phase == Phase.Update && Time.time >= co.resumeTime;
				case Coroutine inner:
					return phase == Phase.Update && inner.done;
				case CustomYieldInstruction custom:
					return phase == Phase.Update && !custom.keepWaiting;
				case AsyncOperation op:
					return phase == Phase.Update && op.isDone;
				default:
					return phase == Phase.Update && co.yieldFrame < Time.frameCount;
			}
		}

		internal static void Resume(Phase phase)
		{
			foreach (var co in running.ToList())
			{
				if (co.done)
					continue;
				if (co.owner == null || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
				{
					Finish(co);
					continue;
				}
				if (Ready(co, phase))
					Step(co);
			}
		}

		internal static void Stop(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (var co in running.Where(c => c.owner == owner && c.routine == routine).ToList())
				Finish(co);
		}

		internal static void Stop(MonoBehaviour owner, Coroutine routine)
		{
			if (routine != null)
				Finish(routine);
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (var co in running.Where(c => c.owner == owner).ToList())
				Finish(co);
		}

		internal static void Clear()
		{
			running.Clear();
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string scene;
		bool allowActivation = true;

		public float progress { get; internal set; }
		public bool isDone { get; internal set; }

		public bool allowSceneActivation
		{
			get { return allowActivation; }
			set { allowActivation = value; }
		}

		/// <summary>Loading runs over a few frames up to 0.9, then waits for activation, as Unity's does.</summary>
		internal void Advance()
		{
			if (isDone)
				return;
			// Progress rises by a fixed 0.3 per Frame, capped at 0.9, whatever the scene holds.
			// When activation is allowed, isDone is set and the scene is only queued; LoadScene
			// runs at the end of the following Frame. A coroutine waiting on this operation
			// therefore resumes before the new scene exists, whereas in Unity isDone follows
			// activation.
			progress = Math.Min(0.9f, progress + 0.3f);
			if (progress >= 0.9f && allowActivation)
			{
				progress = 1f;
				isDone = true;
				Engine.PendingLoad = null;
				Engine.RequestScene(scene);
			}
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		internal static string Beside(string folder)
		{
			return Path.Combine(AppContext.BaseDirectory, folder);
		}

		public static string persistentDataPath
		{
			get
			{
				// Unity derives this path from the platform and product settings. Here it comes
				// from the PERSISTENT_DATA_PATH environment variable, or a PersistentData folder
				// beside the executable. The folder is created on each read.
				var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Beside("PersistentData");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static NetworkReachability internetReachability
		{
			// This stub always reports LAN reachability. Unity reports the device's actual network
			// state.
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		public static int loadedLevel
		{
			get { return SceneManagement.SceneManager.GetActiveScene().buildIndex; }
		}

		public static void LoadLevel(string name)
		{
			SceneManagement.SceneManager.LoadScene(name);
		}

		public static void LoadLevel(int index)
		{
			SceneManagement.SceneManager.LoadScene(index);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			return SceneManagement.SceneManager.LoadSceneAsync(name);
		}

		public static AsyncOperation LoadLevelAsync(int index)
		{
			return SceneManagement.SceneManager.LoadSceneAsync(index);
		}

		public static void Quit()
		{
			Engine.Quit();
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
		/// <summary>
		/// Both DrawLine overloads do nothing here. Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		/// <summary>
		/// The bounds are discarded here, whereas Unity's RangeAttribute keeps them in its min and
		/// max fields.
		/// </summary>
		public RangeAttribute(float min, float max) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string tooltip) { }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class SpaceAttribute : Attribute
	{
		public SpaceAttribute(float height = 8f) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;

		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}

		/// <summary>
		/// Unity also has a three-type constructor. This stub lacks one, so m_Type2 always stays
		/// null.
		/// </summary>
		public RequireComponent(Type requiredComponent, Type requiredComponent2)
		{
			m_Type0 = requiredComponent;
			m_Type1 = requiredComponent2;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene()
		{
			return new Scene { name = Engine.ActiveScene, buildIndex = Array.IndexOf(Engine.BuildOrder, Engine.ActiveScene) };
		}

		static string NameOf(int index)
		{
			return Engine.BuildOrder[index];
		}

		public static void LoadScene(string name)
		{
			Engine.RequestScene(name);
		}

		public static void LoadScene(int index)
		{
			LoadScene(NameOf(index));
		}

		public static AsyncOperation LoadSceneAsync(string name)
		{
			var op = new AsyncOperation { scene = name };
			Engine.PendingLoad = op;
			return op;
		}

		public static AsyncOperation LoadSceneAsync(int index)
		{
			return LoadSceneAsync(NameOf(index));
		}
	}
}
