// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour): objects, components, their messages called by name, activation, destruction and copying.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute {}
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute {}

	public class Object
	{
		internal bool destroyed;
		string mName = string.Empty;
		public virtual string name { get { return mName; } set { mName = value; } }

		public static implicit operator bool(Object obj) { return !isNull(obj); }
		static bool isNull(Object obj) { return ReferenceEquals(obj, null) || obj.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = isNull(a), bn = isNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && isNull(this); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		/// <summary>
		/// This returns only the name, whereas Unity's ToString also appends the object's type in
		/// parentheses.
		/// </summary>
		public override string ToString() { return name; }

		/// <summary>
		/// The delay t is ignored in this stub, so the object goes at the same point as a plain
		/// Destroy; Unity waits t seconds first.
		/// </summary>
		public static void Destroy(Object obj, float t = 0f) { Engine.destroyLater(obj); }
		public static void DestroyImmediate(Object obj) { Engine.destroyNow(obj); }

		public static Object FindObjectOfType(Type type) { return Engine.findObjectsOfType(type).FirstOrDefault(); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.instantiate(original, null); }
	}

	public enum SendMessageOptions { RequireReceiver }

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool mActiveSelf = true;
		internal bool isAsset;
		/// <summary>
		/// This field accepts any string, unlike Unity, which throws when a tag that is not defined
		/// is set.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") {}
		public GameObject(string name) : this(name, new Type[0]) {}
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = new Transform();
			transform.attach(this);
			this.components.Add(transform);
			Engine.register(this);
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool asset) : this(name, new Type[0]) { isAsset = asset; if (asset) Engine.unregister(this); }

		public bool activeSelf { get { return mActiveSelf; } }
		public bool activeInHierarchy { get { return mActiveSelf && !destroyed && !isAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (mActiveSelf == value || destroyed) return;
			List<Behaviour> before = Engine.activeBehaviours(this);
			mActiveSelf = value;
			Engine.activationChanged(this, before);
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.attach(this);
			components.Add(c);
			Engine.componentAdded(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return (T)(object)components.FirstOrDefault(c => !c.destroyed && c is T); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return getInChildren(includeInactive).OfType<T>().ToArray(); }
		internal IEnumerable<Component> getInChildren(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy && !isAsset) yield break;
			if (!includeInactive && !mActiveSelf) yield break;
			foreach (Component c in components.ToArray()) if (!c.destroyed) yield return c;
			foreach (Transform child in transform.children.ToArray())
				foreach (Component c in child.gameObject.getInChildren(includeInactive)) yield return c;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && !c.destroyed && Engine.callMessage(mb, methodName, value, true)) received = true;
			// This stub logs a warning when no component received the message; Unity logs an error
			// in that case.
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogWarning("SendMessage " + methodName + " has no receiver on " + name);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.allObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (name.Contains("/"))
				{
					string path = name.TrimStart('/');
					int slash = path.IndexOf('/');
					if (go.transform.parent == null && go.name == path.Substring(0, slash))
					{
						Transform t = go.transform.Find(path.Substring(slash + 1));
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				}
				else if (go.name == name) return go;
			}
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag) { return Engine.allObjects().FirstOrDefault(go => go.activeInHierarchy && go.tag == tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.allObjects().Where(go => go.activeInHierarchy && go.tag == tag).ToArray(); }
	}

	public class Component : Object
	{
		GameObject mGameObject;
		internal void attach(GameObject go) { mGameObject = go; }
		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }
		public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }
		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return mGameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		internal bool mEnabled = true;
		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				bool wasActive = isActiveAndEnabled;
				mEnabled = value;
				Engine.enabledChanged(this, wasActive);
			}
		}
		public bool isActiveAndEnabled { get { return mEnabled && !destroyed && gameObject != null && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enableCalled;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.startCoroutine(this, routine); }
		public void StopAllCoroutines() { Engine.stopCoroutines(this); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.invoke(this, methodName, time, repeatRate); }
		public void CancelInvoke(string methodName) { Engine.cancelInvoke(this, methodName); }
		public static void print(object message) { Debug.Log(message); }
	}
}
