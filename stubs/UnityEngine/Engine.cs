// Stand-in for the Unity engine's player loop. The engine itself is not on these machines: this
// class does its part. The start (play/), the tests and every try drive it: Engine.Step(dt) runs
// one frame (FixedUpdate and the physics step, Update, coroutines, Invoke, animation and
// particles, LateUpdate, visibility, OnGUI, end-of-frame coroutines and destroys, scene loads).
// Scenes are built in code by the builders that the start registers; Build defers Awake/OnEnable
// to the end of a builder as loading a scene file does, and Prefab makes an asset object that gets
// no messages until it is instantiated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		class Scene { public int index; public string name; public Action build; }
		class InvokeEntry { public MonoBehaviour owner; public string method; public float at; public float rate; }
		class PendingLoad { public Scene scene; public bool additive; public AsyncOperation op; public int frame; }
		class Deferred { public Object obj; public float at; }

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Scene> scenes = new List<Scene>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<Deferred> destroys = new List<Deferred>();
		static readonly List<PendingLoad> loads = new List<PendingLoad>();
		static readonly List<Component> deferredAwake = new List<Component>();
		static readonly Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
		static int buildDepth;
		static int tick;
		static float fixedAccumulator;

		/// <summary>Every line that the game logged, in order (errors and exceptions too).</summary>
		public static readonly List<string> Log = new List<string>();
		/// <summary>Exceptions thrown by the game's scripts; the engine logs them and goes on, as it does.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();
		/// <summary>Whether logged lines are also written to the console.</summary>
		public static bool Echo = true;

		/// <summary>Clears the whole engine state: objects, scenes, coroutines, time and input.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
			objects.Clear(); scenes.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); loads.Clear(); deferredAwake.Clear();
			Log.Clear(); Exceptions.Clear();
			buildDepth = 0; tick = 0; fixedAccumulator = 0;
			Time.ResetClock();
			Application.loadedLevel = -1;
			Application.loadedLevelName = "";
			Input.ResetState();
			Physics.ResetState();
		}

		public static void RegisterScene(int index, string name, Action build)
		{
			scenes.RemoveAll(s => s.index == index);
			scenes.Add(new Scene { index = index, name = name, build = build });
		}

		/// <summary>Loads a registered scene at once, as the player does with the first scene.</summary>
		public static void LoadNow(int index)
		{
			Scene s = scenes.Find(x => x.index == index);
			if (s == null) throw new ArgumentException("No scene registered under " + index);
			DoLoad(s, false);
		}

		/// <summary>Runs a builder with Awake/OnEnable deferred to its end, as a scene file's objects get theirs.</summary>
		public static void Build(Action build)
		{
			buildDepth++;
			try { build(); }
			finally { buildDepth--; }
			if (buildDepth == 0)
			{
				Component[] queued = deferredAwake.ToArray();
				deferredAwake.Clear();
				foreach (Component c in queued) Added(c);
			}
		}

		/// <summary>An asset object (what a prefab is): it is not in the scene and gets no messages; Instantiate makes a live copy.</summary>
		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name, true);
			go.assetRoot = true;
			objects.Add(go);
			return go;
		}

		public static void Step(float deltaTime)
		{
			Time.BeginFrame(deltaTime);
			RunStarts();
			fixedAccumulator += Time.deltaTime;
			int steps = 0;
			// At most 8 physics steps run per frame, and when that cap is hit the time still left
			// over is dropped rather than carried to the next frame; Unity instead limits this
			// catch-up through Time.maximumDeltaTime.
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && steps < 8)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				steps++;
				Time.inFixedStep = true;
				ForEachBehaviour("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				Time.inFixedStep = false;
				Resume(typeof(WaitForFixedUpdate));
			}
			if (steps == 8) fixedAccumulator = 0;
			RunStarts();
			ForEachBehaviour("Update");
			Resume(null);
			RunInvokes();
			foreach (GameObject go in SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					if (!(c is MonoBehaviour) && c.IsEnabled && !c.destroyed) Guard(() => c.EngineFrame(Time.deltaTime));
				}
			}
			ForEachBehaviour("LateUpdate");
			Renderer.CheckVisibility();
			GUI.BeginPass();
			// OnGUI is sent once per frame here, while Unity calls it at least twice per frame
			// (for the Layout and the Repaint events) and once more for each input event.
			ForEachBehaviour("OnGUI");
			GUI.EndPass();
			Resume(typeof(WaitForEndOfFrame));
			// Queued destroys are carried out only after OnGUI and the end-of-frame coroutines,
			// while Unity's docs place destruction after the Update loop and before rendering.
			foreach (Deferred d in destroys.ToArray())
			{
				if (d.at <= Time.time) { destroys.Remove(d); if (d.obj) d.obj.DestroyNow(); }
			}
			foreach (PendingLoad l in loads.ToArray())
			{
				if (l.frame > Time.frameCount) { l.op.progress = 0.9f; continue; }
				loads.Remove(l);
				DoLoad(l.scene, l.additive);
				if (l.op != null) { l.op.progress = 1f; l.op.isDone = true; }
			}
			Input.EndFrame();
		}

		/// <summary>Steps the given number of frames of the same length.</summary>
		public static void Run(int frames, float deltaTime = 1f / 60f)
		{
			for (int i = 0; i < frames; i++) Step(deltaTime);
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.started || !b.enabled) continue;
				b.started = true;
				Message(b, "Start");
			}
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components) if (c is MonoBehaviour b && b.awoken && !b.destroyed) list.Add(b);
			}
			return list;
		}

		static void ForEachBehaviour(string message)
		{
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy) continue;
				if (message != "Start" && !b.started) continue;
				Message(b, message);
			}
		}

		internal static List<GameObject> SceneObjects()
		{
			List<GameObject> list = new List<GameObject>(objects.Count);
			foreach (GameObject go in objects) if (!go.destroyed && !go.IsAsset) list.Add(go);
			return list;
		}

		internal static void Register(GameObject go) { if (!objects.Contains(go)) objects.Add(go); }
		internal static void Unregister(GameObject go) { objects.Remove(go); }

		// A component was added or its object became active: Awake then OnEnable, as the engine does.
		internal static void Added(Component c)
		{
			if (c.destroyed) return;
			GameObject go = c.gameObject;
			if (buildDepth > 0) { if (!deferredAwake.Contains(c)) deferredAwake.Add(c); return; }
			if (!go.activeInHierarchy) return;
			if (!c.awoken) c.DoAwake();
			if (c.IsEnabled && !c.destroyed && go.activeInHierarchy) c.DoEnable();
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			destroys.Add(new Deferred { obj = obj, at = Time.time + t });
		}

		internal static List<Object> FindAll(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			return found;
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t;
				try { t = a.GetTypes().FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x)); }
				catch (ReflectionTypeLoadException) { continue; }
				if (t != null) return t;
			}
			throw new ArgumentException("No component class named " + name);
		}

		// ---- scenes ----

		internal static AsyncOperation RequestLoad(int index, string name, bool additive, bool async)
		{
			Scene s = scenes.Find(x => name == null ? x.index == index : x.name == name);
			if (s == null)
			{
				Debug.LogError("Level '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings.");
				return null;
			}
			AsyncOperation op = new AsyncOperation();
			// An async load here always finishes at the end of the next frame, whatever the scene
			// holds, while in Unity the time depends on the actual loading work.
			loads.Add(new PendingLoad { scene = s, additive = additive, op = op, frame = Time.frameCount + (async ? 1 : 0) });
			return op;
		}

		static void DoLoad(Scene s, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject go in SceneObjects())
				{
					if (go.transform.parent == null && !go.keepOnLoad) go.DestroyNow();
				}
				destroys.RemoveAll(d => !d.obj);
			}
			Application.loadedLevel = s.index;
			Application.loadedLevelName = s.name;
			Debug.Log("[engine] scene " + s.index + " (" + s.name + ") loaded");
			Build(s.build);
			foreach (MonoBehaviour b in Behaviours()) Message(b, "OnLevelWasLoaded", s.index);
		}

		// ---- messages ----

		static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			if (methodCache.TryGetValue(key, out MethodInfo[] found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
				}
				if (list.Count > 0) break;
			}
			found = list.ToArray();
			methodCache[key] = found;
			return found;
		}

		/// <summary>Calls the named method on a script with zero or one argument; returns what it returned.</summary>
		internal static object Invoke(MonoBehaviour b, string name, object value, bool forCoroutine)
		{
			MethodInfo[] ms = Methods(b.GetType(), name);
			MethodInfo pick = null;
			object[] args = null;
			foreach (MethodInfo m in value == NoArgs ? new MethodInfo[0] : ms)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType || ps[0].HasDefaultValue : ps[0].ParameterType.IsInstanceOfType(value)))
				{
					pick = m; args = new[] { value ?? (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) }; break;
				}
			}
			if (pick == null) foreach (MethodInfo m in ms) if (m.GetParameters().Length == 0) { pick = m; args = new object[0]; break; }
			if (pick == null) return NoMethod;
			object result = null;
			Guard(() => result = pick.Invoke(b, args));
			if (!forCoroutine && result is IEnumerator e) return StartCoroutine(b, e, name);
			return result;
		}
		internal static readonly object NoMethod = new object(), NoArgs = new object();

		internal static void Message(MonoBehaviour b, string name, object value = null)
		{
			Invoke(b, name, value, false);
		}

		internal static bool SendToObject(GameObject go, string name, object value)
		{
			bool any = false;
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour b && !b.destroyed && Invoke(b, name, value, false) != NoMethod) any = true;
			}
			return any;
		}

		/// <summary>Runs a piece of the game's code; an exception is logged and kept, and the frame goes on.</summary>
		internal static void Guard(Action a)
		{
			try { a(); }
			catch (Exception ex)
			{
				Exception inner = ex is TargetInvocationException t && t.InnerException != null ? t.InnerException : ex;
				Exceptions.Add(inner);
				Debug.LogException(inner);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, methodName = methodName };
			c.stack.Push(routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more = false;
				try { more = top.MoveNext(); }
				catch (Exception ex) { Exceptions.Add(ex); Debug.LogException(ex); Finish(c); return; }
				if (c.done) return;
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) { Finish(c); return; }
					continue;
				}
				object cur = top.Current;
				if (cur is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.wait = cur;
				c.yieldTick = tick;
				c.yieldFrame = Time.frameCount;
				if (cur is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
		}

		static void Resume(Type phase)
		{
			tick++;
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || c.yieldTick >= tick) continue;
				object w = c.wait;
				bool due;
				if (w is Coroutine other) due = other.done;
				else if (w is AsyncOperation op) due = op.isDone;
				else if (phase == typeof(WaitForFixedUpdate)) due = w is WaitForFixedUpdate;
				else if (phase == typeof(WaitForEndOfFrame)) due = w is WaitForEndOfFrame;
				else if (w is WaitForSeconds) due = Time.time >= c.resumeAt && Time.frameCount > c.yieldFrame;
				else due = !(w is WaitForFixedUpdate) && !(w is WaitForEndOfFrame) && Time.frameCount > c.yieldFrame;
				if (due) Advance(c);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.owner == (object)owner && (which == null || which(c))) Finish(c);
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			invokes.Add(new InvokeEntry { owner = owner, method = method, at = Time.time + time, rate = rate });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return invokes.Exists(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry i in invokes.OrderBy(x => x.at).ToArray())
			{
				if (i.at > Time.time || !invokes.Contains(i)) continue;
				if (i.owner.destroyed) { invokes.Remove(i); continue; }
				if (i.rate > 0) i.at += i.rate; else invokes.Remove(i);
				if (Invoke(i.owner, i.method, NoArgs, false) == NoMethod) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
			}
		}
	}
}
