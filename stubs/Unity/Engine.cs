// Stand-in for the Unity engine's player loop: the frame loop the start and the tests drive, the
// messages it calls by name (Awake, OnEnable, Start, Update, OnGUI, OnDisable, OnDestroy ...),
// coroutines, Invoke, destruction and Instantiate's copy of a whole tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static bool inFrame, inEndOfFrame;

		class InvokeEntry { public MonoBehaviour owner; public string method; public float next; public float rate; }

		/// <summary>Runs one frame of deltaTime seconds: Start, Update, Invoke, coroutines, LateUpdate, OnGUI, end of frame.</summary>
		public static void Step(float deltaTime)
		{
			inFrame = true;
			Time.advance(deltaTime);
			SceneManagement.SceneManager.update();
			callStarts();
			foreach (MonoBehaviour mb in behaviours()) if (mb.isActiveAndEnabled && mb.started) callMessage(mb, "Update", null, false);
			runInvokes();
			runCoroutines(false);
			foreach (MonoBehaviour mb in behaviours()) if (mb.isActiveAndEnabled && mb.started) callMessage(mb, "LateUpdate", null, false);
			foreach (MonoBehaviour mb in behaviours()) if (mb.isActiveAndEnabled && mb.started) callMessage(mb, "OnGUI", null, false);
			runCoroutines(true);
			inFrame = false;
			foreach (Object obj in toDestroy.ToArray()) destroyNow(obj);
			toDestroy.Clear();
			Input.endFrame();
			GUI.endFrame();
		}

		/// <summary>Runs frames of deltaTime until the game time has moved on by seconds.</summary>
		public static void run(float seconds, float deltaTime = 1f / 30f)
		{
			float end = Time.time + seconds - 0.0001f;
			do Step(deltaTime); while (Time.time < end);
		}

		/// <summary>Sends OnApplicationPause(paused) to every active behaviour, as the engine does when the app goes to the background and back.</summary>
		public static void pause(bool paused)
		{
			foreach (MonoBehaviour mb in behaviours()) if (mb.isActiveAndEnabled) callMessage(mb, "OnApplicationPause", paused, false);
		}

		/// <summary>Sends OnApplicationQuit to every active behaviour, as the engine does when the app ends.</summary>
		public static void quit()
		{
			foreach (MonoBehaviour mb in behaviours()) if (mb.isActiveAndEnabled) callMessage(mb, "OnApplicationQuit", null, false);
		}

		/// <summary>Destroys every object and clears the engine's time, input, scenes and coroutines.</summary>
		public static void Reset()
		{
			// Again while teardown made new objects (a singleton looked up in OnDisable), so none outlives the reset.
			while (roots.Count > 0) foreach (GameObject go in roots.ToArray()) destroyNow(go);
			roots.Clear(); coroutines.Clear(); invokes.Clear(); toDestroy.Clear();
			Time.reset(); Input.reset(); GUI.endFrame();
			SceneManagement.SceneManager.reset();
		}

		internal static void register(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
		internal static void unregister(GameObject go) { roots.Remove(go); }

		internal static IEnumerable<GameObject> allObjects()
		{
			foreach (GameObject root in roots.ToArray())
				foreach (GameObject go in tree(root)) yield return go;
		}
		static IEnumerable<GameObject> tree(GameObject go)
		{
			if (go.destroyed) yield break;
			yield return go;
			foreach (Transform child in go.transform.children.ToArray())
				foreach (GameObject g in tree(child.gameObject)) yield return g;
		}
		static List<MonoBehaviour> behaviours() { return allObjects().SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(mb => !mb.destroyed).ToList(); }

		internal static IEnumerable<Object> findObjectsOfType(Type type)
		{
			foreach (GameObject go in allObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (Component c in go.components.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		// --- messages ---
		internal static MethodInfo findMethod(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
					.OrderBy(m => m.GetParameters().Length).FirstOrDefault();
				if (found != null) break;
			}
			methods[(type, name)] = found;
			return found;
		}

		/// <summary>Calls the most derived method of that name; a method returning IEnumerator runs as a coroutine.</summary>
		internal static bool callMessage(MonoBehaviour mb, string name, object arg, bool withArg)
		{
			MethodInfo m = findMethod(mb.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { withArg || arg != null ? arg : (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			object result;
			try { result = m.Invoke(mb, args); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
			if (result is IEnumerator routine) startCoroutine(mb, routine);
			return true;
		}

		// --- lifecycle ---
		internal static List<Behaviour> activeBehaviours(GameObject go)
		{
			return tree(go).SelectMany(g => g.components.OfType<Behaviour>()).Where(b => b.isActiveAndEnabled).ToList();
		}

		internal static void activationChanged(GameObject go, List<Behaviour> before)
		{
			if (go.isAsset) return;
			// Awake for behaviours that are now active in hierarchy for the first time
			foreach (GameObject g in tree(go).ToList())
			{
				if (!g.activeInHierarchy) continue;
				foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
				{
					if (!mb.awoken && !mb.destroyed) { mb.awoken = true; callMessage(mb, "Awake", null, false); }
					if (mb.isActiveAndEnabled && !before.Contains(mb)) { mb.enableCalled = true; callMessage(mb, "OnEnable", null, false); }
				}
			}
			foreach (Behaviour b in before)
			{
				if (b.isActiveAndEnabled) continue;
				if (b is MonoBehaviour mb)
				{
					stopCoroutines(mb);
					callMessage(mb, "OnDisable", null, false);
				}
			}
		}

		internal static void componentAdded(Component c)
		{
			if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy)
			{
				mb.awoken = true;
				callMessage(mb, "Awake", null, false);
				if (mb.isActiveAndEnabled) callMessage(mb, "OnEnable", null, false);
			}
		}

		internal static void enabledChanged(Behaviour b, bool wasActive)
		{
			if (!(b is MonoBehaviour mb) || wasActive == b.isActiveAndEnabled) return;
			callMessage(mb, wasActive ? "OnDisable" : "OnEnable", null, false);
		}

		static void callStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				List<MonoBehaviour> pending = behaviours().Where(mb => !mb.started && mb.isActiveAndEnabled).ToList();
				if (pending.Count == 0) return;
				foreach (MonoBehaviour mb in pending)
				{
					if (mb.started || !mb.isActiveAndEnabled) continue;
					mb.started = true;
					callMessage(mb, "Start", null, false);
				}
			}
		}

		// --- destruction ---
		internal static void destroyLater(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (!toDestroy.Contains(obj)) toDestroy.Add(obj);
			// Destroying a GameObject or Component is queued here and carried out at the end of
			// the current Step, or at the end of the next Step when called between frames, while
			// other objects are destroyed at once outside a frame; Unity carries out every Destroy
			// after the current Update loop, without any test-driven stepping.
			if (!inFrame && !(obj is GameObject) && !(obj is Component)) destroyNow(obj);
		}

		internal static void destroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) destroyNow(child.gameObject);
				bool active = go.activeInHierarchy;
				foreach (Component c in go.components.ToArray()) destroyComponent(c, active);
				go.transform.detach();
				roots.Remove(go);
				go.destroyed = true;
			}
			else if (obj is Transform t) destroyNow(t.gameObject);
			else if (obj is Component c)
			{
				destroyComponent(c, c.gameObject.activeInHierarchy);
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void destroyComponent(Component c, bool active)
		{
			if (c is MonoBehaviour mb)
			{
				stopCoroutines(mb);
				cancelInvoke(mb, null);
				if (active && mb.enabled) callMessage(mb, "OnDisable", null, false);
				if (mb.awoken) callMessage(mb, "OnDestroy", null, false);
			}
			c.destroyed = true;
		}

		// --- Instantiate: copies the whole tree; references inside the tree point at the copies ---
		internal static Object instantiate(Object original, Transform parent)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) throw new ArgumentException("Instantiate needs a GameObject or Component");
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = copyTree(source, map);
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
				if (pair.Key is Component src && !(src is Transform)) copyFields(src, (Component)pair.Value, map);
			copy.name = source.name + "(Clone)";
			foreach (GameObject g in tree(copy)) g.isAsset = false;
			if (parent != null) copy.transform.setParentRaw(parent);
			else register(copy);
			activationChanged(copy, new List<Behaviour>());
			return original is GameObject ? copy : map[original];
		}

		static GameObject copyTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject dst = new GameObject(src.name, true);
			dst.tag = src.tag; dst.layer = src.layer; dst.mActiveSelf = src.mActiveSelf;
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localScale = src.transform.localScale;
			map[src] = dst; map[src.transform] = dst.transform;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.attach(dst);
				dst.components.Add(n);
				if (c is Behaviour b) ((Behaviour)n).mEnabled = b.mEnabled;
				map[c] = n;
			}
			foreach (Transform child in src.transform.children)
			{
				GameObject cc = copyTree(child.gameObject, map);
				cc.transform.setParentRaw(dst.transform);
			}
			return dst;
		}

		static void copyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					f.SetValue(dst, remap(f.GetValue(src), map));
				}
			}
		}

		static object remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
			if (value is Array arr)
			{
				Array n = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) n.SetValue(remap(arr.GetValue(i), map), i);
				return n;
			}
			if (value is IList list && value.GetType().IsGenericType && !(value is string))
			{
				IList n = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) n.Add(remap(item, map));
				return n;
			}
			// Any other value, including an instance of a plain class, is returned as it is, so
			// the original and the copy share it; Unity serializes such fields and gives the copy
			// its own instance.
			return value;
		}

		// --- coroutines ---
		internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (owner.destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(owner, routine);
			coroutines.Add(co);
			advance(co);
			return co;
		}

		static void advance(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogError(e.ToString()); co.finish(); throw; }
				if (co.done) return;
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) co.finish();
					continue;
				}
				object cur = top.Current;
				if (cur is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.waitFor = cur;
				co.frame = Time.frameCount;
				if (cur is WaitForSeconds w) co.until = Time.time + w.seconds;
				co.endOfFrameOk = inFrame && !inEndOfFrame;
				return;
			}
		}

		static bool ready(Coroutine co, bool endOfFrame)
		{
			object w = co.waitFor;
			if (w is WaitForEndOfFrame) return endOfFrame && (co.endOfFrameOk || co.frame < Time.frameCount);
			if (endOfFrame) return false;
			if (w is WaitForSeconds) return Time.time >= co.until - 0.00001f;
			if (w is Coroutine other) return other.done;
			if (w is AsyncOperation op) return op.isDone;
			if (w is CustomYieldInstruction cy) return !cy.keepWaiting;
			return co.frame < Time.frameCount;
		}

		static void runCoroutines(bool endOfFrame)
		{
			inEndOfFrame = endOfFrame;
			try { runCoroutinePasses(endOfFrame); } finally { inEndOfFrame = false; }
		}

		static void runCoroutinePasses(bool endOfFrame)
		{
			for (int pass = 0; pass < 20; pass++)
			{
				bool any = false;
				foreach (Coroutine co in coroutines.ToArray())
				{
					if (co.done || !ready(co, endOfFrame)) continue;
					any = true;
					co.endOfFrameOk = false;
					advance(co);
				}
				coroutines.RemoveAll(c => c.done);
				if (!any) return;
			}
		}

		internal static void stopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines.Where(c => ReferenceEquals(c.owner, owner)).ToList()) co.finish();
		}

		// --- Invoke ---
		internal static void invoke(MonoBehaviour owner, string method, float delay, float rate)
		{
			invokes.Add(new InvokeEntry { owner = owner, method = method, next = Time.time + delay, rate = rate });
		}
		internal static void cancelInvoke(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(e => ReferenceEquals(e.owner, owner) && (method == null || e.method == method));
		}

		static void runInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (!invokes.Contains(e)) continue;
				if (e.owner.destroyed) { invokes.Remove(e); continue; }
				while (Time.time >= e.next - 0.00001f && invokes.Contains(e))
				{
					if (e.rate <= 0) invokes.Remove(e);
					else e.next += e.rate;
					callMessage(e.owner, e.method, null, false);
					if (e.rate <= 0) break;
				}
			}
		}
	}

	public class YieldInstruction {}
	/// <summary>
	/// keepWaiting is virtual and false here, so a subclass that does not override it ends its wait
	/// at the first check; in Unity this property is abstract.
	/// </summary>
	public class CustomYieldInstruction : YieldInstruction { public virtual bool keepWaiting { get { return false; } } }
	public sealed class WaitForEndOfFrame : YieldInstruction {}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal float until;
		internal int frame;
		internal bool done, endOfFrameOk;
		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
		internal void finish() { done = true; stack.Clear(); }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		/// <summary>
		/// This advances only by each Step's deltaTime, so it is game frame time, unlike Unity,
		/// where it follows the real clock.
		/// </summary>
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale = 1f;
		public static int frameCount { get; private set; }
		internal static void advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			unscaledTime += dt;
			realtimeSinceStartup += dt;
		}
		internal static void reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = 0f; timeScale = 1f; frameCount = 0; }
	}
}
