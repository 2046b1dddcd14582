// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour. Engine messages
// (Awake, OnEnable, Start, Update, ...) reach a script's private methods by reflection through
// the frame loop in Engine.cs; coroutines and Invoke run on that loop.
using System;
using System.Collections;

namespace UnityEngine
{
	public partial class Component : Object
	{
		GameObject owner;
		internal bool awoken;

		internal void SetOwner(GameObject go) { owner = go; }
		internal virtual void ResetForClone(GameObject go) { owner = go; awoken = false; destroyed = false; }

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		internal virtual bool IsEnabled { get { return true; } }
		// Hooks of the frame loop; engine components override the ones they need.
		internal virtual void DoAwake() { awoken = true; }
		internal virtual void DoEnable() { }
		internal virtual void DoDisable() { }
		internal virtual void DoDestroy() { }
		internal virtual void EngineFrame(float deltaTime) { }

		internal override void DestroyNow()
		{
			if (destroyed) return;
			// Destroying a Transform here destroys its whole GameObject, while Unity refuses to
			// destroy a Transform component and logs an error that says to destroy the game object
			// instead.
			if (this is Transform) { owner.DestroyNow(); return; }
			if (awoken && IsEnabled && owner.activeInHierarchy) DoDisable();
			if (this is MonoBehaviour mb) Engine.StopCoroutines(mb, null);
			if (awoken) DoDestroy();
			destroyed = true;
			owner.components.Remove(this);
		}

		public bool CompareTag(string tag) { return owner.tag == tag; }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public Component GetComponent(string type) { return owner.GetComponent(type); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return owner.GetComponents(type); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public Component GetComponentInChildren(Type type) { return owner.GetComponentInChildren(type); }
		public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type) { return owner.GetComponentsInChildren(type); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return owner.GetComponentsInChildren(type, includeInactive); }
		public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { owner.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, options); }
		public void BroadcastMessage(string methodName) { owner.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { owner.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { owner.BroadcastMessage(methodName, parameter, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { owner.BroadcastMessage(methodName, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { owner.SendMessageUpwards(methodName, value, options); }

		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public Collider collider { get { return owner.collider; } }
		public Renderer renderer { get { return owner.renderer; } }
		public AudioSource audio { get { return owner.audio; } }
		public Animation animation { get { return owner.animation; } }
		public Camera camera { get { return owner.camera; } }
		public Light light { get { return owner.light; } }
		public ParticleSystem particleSystem { get { return owner.particleSystem; } }
		public ParticleEmitter particleEmitter { get { return owner.particleEmitter; } }
	}

	public partial class Behaviour : Component
	{
		bool enabledValue = true;

		internal override bool IsEnabled { get { return enabledValue; } }
		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value) return;
				enabledValue = value;
				if (!awoken || destroyed || !gameObject.activeInHierarchy) return;
				if (value) DoEnable(); else DoDisable();
			}
		}
	}

	public partial class MonoBehaviour : Behaviour
	{
		internal bool started;

		internal override void ResetForClone(GameObject go) { base.ResetForClone(go); started = false; }
		internal override void DoAwake() { base.DoAwake(); Engine.Message(this, "Awake"); }
		internal override void DoEnable() { Engine.Message(this, "OnEnable"); }
		internal override void DoDisable() { Engine.Message(this, "OnDisable"); }
		internal override void DoDestroy() { Engine.Message(this, "OnDestroy"); Engine.CancelInvokes(this, null); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			object result = Engine.Invoke(this, methodName, value, true);
			if (!(result is IEnumerator e))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Engine.StartCoroutine(this, e, methodName);
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.methodName == methodName); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.Runs(routine)); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Engine.CancelInvokes(this, null); }
		public void CancelInvoke(string methodName) { Engine.CancelInvokes(this, methodName); }
		public bool IsInvoking() { return Engine.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}
}
