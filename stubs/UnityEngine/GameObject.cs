// Stand-in for the Unity engine: GameObject, a named holder of components in the transform
// hierarchy, with activation that sends OnEnable/OnDisable down the hierarchy, tags and layers,
// Find by name or path, SendMessage/BroadcastMessage and the engine's component shortcuts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4, Quad = 5 }
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool keepOnLoad;
		internal bool assetRoot;
		Transform trans;

		/// <summary>
		/// A plain field in this stub, so any string can be stored; Unity's tag setter throws when
		/// the tag is not defined in the project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public bool isStatic;

		internal GameObject(string name, bool bare)
		{
			this.name = name;
			trans = new Transform();
			trans.SetOwner(this);
			components.Add(trans);
		}

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true)
		{
			Engine.Register(this);
		}
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return trans; } }

		internal bool IsAsset { get { return trans.root.gameObject.assetRoot; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get { return activeSelfValue && (trans.parent == null ? !assetRoot : trans.parent.gameObject.activeInHierarchy); }
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			bool before = activeInHierarchy;
			activeSelfValue = value;
			if (before != activeInHierarchy) ActivationChanged(!before);
		}
		public void SetActiveRecursively(bool state)
		{
			foreach (Transform t in trans.children.ToArray()) t.gameObject.SetActiveRecursively(state);
			SetActive(state);
		}

		// Sends Awake/OnEnable or OnDisable to this object and its children whose state changed.
		internal void ActivationChanged(bool nowActive)
		{
			if (destroyed) return;
			if (nowActive)
			{
				foreach (Component c in components.ToArray()) Engine.Added(c);
			}
			else
			{
				foreach (Component c in components.ToArray())
				{
					if (c.awoken && c.IsEnabled) c.DoDisable();
					if (c is MonoBehaviour mb) Engine.StopCoroutines(mb, null);
				}
			}
			foreach (Transform child in trans.children.ToArray())
			{
				if (child.gameObject.activeSelfValue) child.gameObject.ActivationChanged(nowActive);
			}
		}

		/// <summary>
		/// This stub only compares strings, so a tag that is not defined simply gives false; Unity
		/// reports an error for a tag that is not defined.
		/// </summary>
		public bool CompareTag(string tag) { return this.tag == tag; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className) { return AddComponent(Engine.FindType(className)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
				{
					if (req != null && GetComponent(req) == null) AddComponent(req);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.SetOwner(this);
			components.Add(c);
			Engine.Added(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (!c.destroyed && c.GetType().Name == type) return c;
			return null;
		}
		public T[] GetComponents<T>() { return Convert<T>(GetComponents(typeof(T))); }
		public Component[] GetComponents(Type type)
		{
			return components.FindAll(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
		}

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component GetComponentInChildren(Type type)
		{
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform child in trans.children)
			{
				if (!child.gameObject.activeSelfValue) continue;
				c = child.gameObject.GetComponentInChildren(type);
				if (c != null) return c;
			}
			return null;
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Convert<T>(GetComponentsInChildren(typeof(T), includeInactive)); }
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			Collect(type, includeInactive, found);
			return found.ToArray();
		}
		void Collect(Type type, bool includeInactive, List<Component> found)
		{
			found.AddRange(GetComponents(type));
			foreach (Transform child in trans.children)
			{
				if (includeInactive || child.gameObject.activeSelfValue) child.gameObject.Collect(type, includeInactive, found);
			}
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = trans; t != null; t = t.parent)
			{
				Component c = t.gameObject.GetComponent(typeof(T));
				if (c != null) return (T)(object)c;
			}
			return default(T);
		}
		static T[] Convert<T>(Component[] found)
		{
			T[] arr = new T[found.Length];
			for (int i = 0; i < found.Length; i++) arr[i] = (T)(object)found[i];
			return arr;
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string first = path.Substring(0, slash);
				foreach (GameObject go in Engine.SceneObjects())
				{
					if (go.transform.parent != null || go.name != first || !go.activeInHierarchy) continue;
					Transform t = go.transform.Find(path.Substring(slash + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}
		/// <summary>
		/// This stub has no list of defined tags, so an unknown tag finds nothing and gives null;
		/// Unity throws when the tag is not defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.SceneObjects()) if (go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.SendToObject(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool any = Broadcast(methodName, parameter);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		bool Broadcast(string methodName, object parameter)
		{
			bool any = Engine.SendToObject(this, methodName, parameter);
			foreach (Transform child in trans.children.ToArray())
			{
				if (child.gameObject.activeInHierarchy) any |= child.gameObject.Broadcast(methodName, parameter);
			}
			return any;
		}
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			for (Transform t = trans; t != null; t = t.parent) any |= Engine.SendToObject(t.gameObject, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			bool wasActive = activeInHierarchy;
			foreach (Transform child in trans.children.ToArray()) child.gameObject.DestroyNow();
			foreach (Component c in components.ToArray())
			{
				if (wasActive && c.awoken && c.IsEnabled) c.DoDisable();
				if (c is MonoBehaviour mb) Engine.StopCoroutines(mb, null);
			}
			foreach (Component c in components.ToArray())
			{
				if (c.awoken) c.DoDestroy();
				c.destroyed = true;
			}
			if (trans.parent != null) trans.parent.children.Remove(trans);
			destroyed = true;
			Engine.Unregister(this);
		}

		// The engine's shortcuts to the first component of a kind.
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
	}
}
