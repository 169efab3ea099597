// Stand-in for the Unity player loop: messages, coroutines, Invoke, Destroy, scenes, Time, PlayerPrefs,
// Application, Screen, Debug. StandInHost is the host's hook and exists only in this stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// RunFrame advances Time, then calls Start once for each awoken, enabled behaviour. It runs
	/// FixedUpdate and a physics step for each whole 0.02 s of scaled time, then Update, coroutine
	/// steps, due Invoke calls, LateUpdate, due Destroy calls and any pending scene load. Messages
	/// reach MonoBehaviours through cached reflection lookups. Objects built during a scene load or
	/// clone are held until it ends, and only then get Awake and OnEnable.
	/// </summary>
	public static class StandInHost
	{
		class Routine : Coroutine
		{
			public MonoBehaviour owner;
			public Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public float wakeAt;
			public int frame;
			public Routine waitFor;
			public bool done;
		}

		class Delayed
		{
			public Object target;
			public string method;
			public float at;
			public int frame;
		}

		internal static List<GameObject> objects = new List<GameObject>();
		static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static List<Component> held = new List<Component>();
		static int holding;
		static List<Routine> routines = new List<Routine>();
		static List<Delayed> invokes = new List<Delayed>(), destroys = new List<Delayed>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static List<(string name, Action build)> scenes = new List<(string, Action)>();
		static int frame, pendingScene = -1;
		static float fixedTime;
		internal static int loadedScene = -1;
		internal static int sceneCount { get { return scenes.Count; } }

		/// <summary>Registers a scene, in build order, with the code that builds its objects.</summary>
		public static void AddScene(string name, Action build) { scenes.Add((name, build)); }

		public static void LoadFirstScene() { load(0); }

		/// <summary>Runs one frame of the given real length.</summary>
		public static void RunFrame(float seconds)
		{
			frame++;
			Time.udt = seconds;
			Time.dt = seconds * Time.timeScale;
			Time.t += Time.dt;
			Time.ut += seconds;
			foreach (MonoBehaviour m in behaviours.ToArray())
				if (!m.started && m.awoken && m.isEnabled && m.go.activeInHierarchy)
				{
					m.started = true;
					send(m, "Start", null);
				}
			float frameDelta = Time.dt;
			// There is no limit on fixed steps per frame here, unlike Unity, where
			// Time.maximumDeltaTime caps the delta so a long frame runs fewer FixedUpdate calls.
			for (fixedTime += frameDelta; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
			{
				Time.dt = Time.fixedDeltaTime;
				message("FixedUpdate");
				Physics.step(Time.fixedDeltaTime);
			}
			Time.dt = frameDelta;
			message("Update");
			foreach (Routine r in routines.ToArray())
				if (r.owner.destroyed || !r.owner.go.activeInHierarchy) r.done = true;
				else if (!r.done && frame > r.frame && Time.t >= r.wakeAt && (r.waitFor == null || r.waitFor.done)) step(r);
			routines.RemoveAll(r => r.done);
			foreach (Delayed d in due(invokes)) send((Component)d.target, d.method, null);
			message("LateUpdate");
			foreach (Delayed d in due(destroys)) destroyNow(d.target);
			if (pendingScene >= 0) load(pendingScene);
		}

		/// <summary>Forgets every object, scene, save, timer and random draw, as at a new start.</summary>
		public static void Reset()
		{
			foreach (GameObject g in objects) g.destroyed = true;
			foreach (MonoBehaviour m in behaviours) m.destroyed = true;
			objects.Clear(); behaviours.Clear(); held.Clear(); routines.Clear(); invokes.Clear(); destroys.Clear(); scenes.Clear();
			holding = 0; frame = 0; pendingScene = -1; loadedScene = -1; fixedTime = 0;
			Time.t = Time.ut = Time.dt = Time.udt = 0; Time.timeScale = 1;
			PlayerPrefs.values.Clear();
			Random.rng = new System.Random(1);
			Physics.contacts.Clear();
		}

		static List<Delayed> due(List<Delayed> list)
		{
			List<Delayed> now = list.FindAll(d => frame > d.frame && Time.t >= d.at);
			list.RemoveAll(now.Contains);
			return now;
		}


		static void message(string name)
		{
			foreach (MonoBehaviour m in behaviours.ToArray())
				if (m.started && m.isEnabled && m.go.activeInHierarchy) send(m, name, null);
		}

		internal static void loadScene(string name)
		{
			pendingScene = scenes.FindIndex(s => s.name == name);
			if (pendingScene < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
		}

		static void load(int index)
		{
			pendingScene = -1;
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && g.transform.parent == null && !g.keep) destroyNow(g);
			loadedScene = index;
			holding++;
			scenes[index].build();
			release();
			foreach (MonoBehaviour m in behaviours.ToArray())
				if (m.go.activeInHierarchy) send(m, "OnLevelWasLoaded", index);
		}

		static MethodInfo find(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
				found = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), m => m.Name == name);
			return methods[(type, name)] = found;
		}

		internal static void log(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static void send(Component c, string name, object value)
		{
			MethodInfo m = c is MonoBehaviour ? find(c.GetType(), name) : null;
			if (m == null) return;
			try
			{
				object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
				if (result is IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e);
			}
			catch (Exception e) { log(e); }
		}

		internal static void sendAll(GameObject g, string name, object value)
		{
			foreach (Component c in g.components.ToArray())
				if (!c.destroyed) send(c, name, value);
		}

		internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator e)
		{
			if (!owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Routine r = new Routine { owner = owner };
			r.stack.Push(e);
			routines.Add(r);
			step(r);
			return r;
		}

		static void step(Routine r)
		{
			while (true)
			{
				IEnumerator top = r.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { log(e); r.done = true; return; }
				if (!more)
				{
					r.stack.Pop();
					if (r.stack.Count == 0) { r.done = true; return; }
					continue;
				}
				if (top.Current is IEnumerator nested) { r.stack.Push(nested); continue; }
				r.frame = frame;
				r.wakeAt = top.Current is WaitForSeconds w ? Time.t + w.seconds : 0f;
				r.waitFor = top.Current as Routine;
				return;
			}
		}

		internal static void invoke(MonoBehaviour owner, string method, float time)
		{
			invokes.Add(new Delayed { target = owner, method = method, at = Time.t + time, frame = frame });
		}

		internal static void destroyLater(Object target, float time)
		{
			destroys.Add(new Delayed { target = target, at = Time.t + time, frame = frame - 1 });
		}

		static void destroyNow(Object target)
		{
			if (target == null) return;
			if (target is GameObject g)
			{
				foreach (Transform child in g.transform.children.ToArray()) destroyNow(child.gameObject);
				foreach (Component c in g.components.ToArray()) destroyNow(c);
				g.transform.SetParent(null, false);
				g.destroyed = true;
				objects.Remove(g);
				return;
			}
			if (target is MonoBehaviour m)
			{
				if (m.awoken) send(m, "OnDestroy", null);
				behaviours.Remove(m);
				routines.RemoveAll(r => r.owner == m);
				invokes.RemoveAll(d => d.target == m);
			}
			target.destroyed = true;
			if (target is Component comp && !(target is Transform)) comp.go.components.Remove(comp);
		}

		internal static void created(Component c)
		{
			if (c is MonoBehaviour m) behaviours.Add(m);
			if (holding > 0) held.Add(c);
			else if (c.go.activeInHierarchy) wake(c);
		}

		static void wake(Component c)
		{
			if (!(c is MonoBehaviour m) || m.destroyed || !m.go.activeInHierarchy) return;
			if (!m.awoken)
			{
				m.awoken = true;
				send(m, "Awake", null);
			}
			if (m.isEnabled && m.go.activeInHierarchy) send(m, "OnEnable", null);
		}

		static void release()
		{
			if (--holding > 0) return;
			List<Component> now = new List<Component>(held);
			held.Clear();
			foreach (Component c in now) wake(c);
		}

		static void each(GameObject g, Action<Component> action)
		{
			foreach (Component c in g.components.ToArray()) action(c);
			foreach (Transform child in g.transform.children.ToArray())
				if (child.gameObject.active) each(child.gameObject, action);
		}

		internal static void activated(GameObject g)
		{
			if (holding == 0) each(g, wake);
		}

		internal static void deactivated(GameObject g)
		{
			each(g, c => routines.RemoveAll(r => r.owner == c));
		}

		internal static GameObject clone(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			holding++;
			GameObject copy = copyTree(original, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component c && !(c is Transform)) copyFields(c, (Component)pair.Value, map);
			copy.name = original.name + "(Clone)";
			release();
			return copy;
		}

		static GameObject copyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject g = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
			g.tag = source.tag;
			g.layer = source.layer;
			g.active = source.active;
			map[source] = g;
			map[source.transform] = g.transform;
			g.transform.localPosition = source.transform.localPosition;
			g.transform.localRotation = source.transform.localRotation;
			g.transform.localScale = source.transform.localScale;
			for (int i = 1; i < source.components.Count; i++)
				map[source.components[i]] = g.AddComponent(source.components[i].GetType());
			foreach (Transform child in source.transform.children)
				copyTree(child.gameObject, map).transform.SetParent(g.transform, false);
			return g;
		}

		static void copyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour b) ((Behaviour)to).isEnabled = b.isEnabled;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
					{
						object value = f.GetValue(from);
						if (value is Object o && map.TryGetValue(o, out Object mapped)) value = mapped;
						// The value is assigned as it is, so a list or array ends up shared by
						// original and copy, unlike Unity's Instantiate, which gives the copy its
						// own serialized collections.
						f.SetValue(to, value);
					}
		}
	}

	public static class Time
	{
		internal static float t, ut, dt, udt, scale = 1f;
		public static float time { get { return t; } }
		public static float unscaledTime { get { return ut; } }
		public static float deltaTime { get { return dt; } }
		public static float unscaledDeltaTime { get { return udt; } }
		/// <summary>
		/// Fixed at 0.02 s and read-only here, unlike Unity, where fixedDeltaTime can be set.
		/// </summary>
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory for the run, unlike Unity, which writes them to persistent
		/// storage.
		/// </summary>
		internal static Dictionary<string, object> values = new Dictionary<string, object>();
		static T get<T>(string key, T fallback) { return values.TryGetValue(key, out object v) && v is T t ? t : fallback; }
		public static int GetInt(string key, int defaultValue = 0) { return get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return get(key, defaultValue); }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }
	}

	public static class Application
	{
		public static bool isMobilePlatform { get { return false; } }
		public static int loadedLevel { get { return StandInHost.loadedScene; } }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 here, whereas Unity reports the real screen or window size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
		/// <summary>
		/// Draws nothing here; Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	public static class Gizmos
	{
		public static void DrawSphere(Vector3 center, float radius) { }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static int sceneCountInBuildSettings { get { return StandInHost.sceneCount; } }
		public static void LoadScene(string sceneName) { StandInHost.loadScene(sceneName); }
	}
}
