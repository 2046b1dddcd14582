// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object, with the
// engine's null semantics (a destroyed object compares equal to null), Destroy at the end of the
// frame, Instantiate that clones a hierarchy and FindObjectsOfType over the loaded scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// This stub lacks the engine's DontSaveInBuild (16) and DontUnloadUnusedAsset (32) flags; the
	/// values it does list match Unity's.
	/// </summary>
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSave = 52, HideAndDontSave = 61 }

	public partial class Object
	{
		static int nextId = 1;
		internal int id = nextId++;
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public HideFlags hideFlags { get; set; }

		public override int GetHashCode() { return id; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (Dead(a) || Dead(b)) return Dead(a) && Dead(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }

		internal Object ShallowCopy() { Object o = (Object)MemberwiseClone(); o.id = nextId++; return o; }

		// Called on a fresh copy made by Instantiate, so that a type can copy the collections it owns.
		internal virtual void OnCloned() { }

		internal virtual void DestroyNow() { destroyed = true; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (Dead(obj)) return;
			Engine.QueueDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		/// <summary>
		/// allowDestroyingAssets is ignored in this stub, so an asset is destroyed like any scene
		/// object; Unity refuses to destroy an asset unless the flag is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (Dead(obj)) return;
			obj.DestroyNow();
		}
		public static void DestroyObject(Object obj) { Destroy(obj); }
		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object Instantiate(Object original)
		{
			if (original is GameObject go) return Clone(go, null, null, out _);
			if (original is Component c) { Clone(c.gameObject, null, null, out var map); return map[c]; }
			// A null original gets here and fails with a NullReferenceException in this stub,
			// where Unity throws an ArgumentException.
			Object copy = original.ShallowCopy();
			copy.name = original.name + "(Clone)";
			copy.OnCloned();
			return copy;
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (original is GameObject go) return Clone(go, position, rotation, out _);
			if (original is Component c) { Clone(c.gameObject, position, rotation, out var map); return map[c]; }
			return Instantiate(original);
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		static GameObject Clone(GameObject original, Vector3? position, Quaternion? rotation, out Dictionary<Object, Object> map)
		{
			map = new Dictionary<Object, Object>();
			List<Component> newComponents = new List<Component>();
			GameObject root = CloneTree(original, null, map, newComponents);
			root.name = original.name + "(Clone)";
			if (position.HasValue) root.transform.position = position.Value;
			else root.transform.position = original.transform.position;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			else root.transform.rotation = original.transform.rotation;
			foreach (Component c in newComponents) Remap(c, map);
			Engine.Register(root);
			foreach (Component c in newComponents) Engine.Added(c);
			return root;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> newComponents)
		{
			GameObject dst = new GameObject(src.name, true);
			map[src] = dst;
			Engine.Register(dst);
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.activeSelfValue = src.activeSelfValue;
			dst.isStatic = src.isStatic;
			Transform t = dst.transform;
			map[src.transform] = t;
			t.localPositionValue = src.transform.localPositionValue;
			t.localRotationValue = src.transform.localRotationValue;
			t.localScaleValue = src.transform.localScaleValue;
			if (parent != null) t.AttachTo(parent);
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				// MemberwiseClone copies every field, private and non-serialized ones included, so
				// the copy keeps that state; Unity's Instantiate carries over only serialized
				// fields and leaves the rest at their initial values.
				Component copy = (Component)c.ShallowCopy();
				copy.ResetForClone(dst);
				copy.OnCloned();
				dst.components.Add(copy);
				map[c] = copy;
				newComponents.Add(copy);
			}
			foreach (Transform child in src.transform.children.ToArray())
			{
				CloneTree(child.gameObject, t, map, newComponents);
			}
			return dst;
		}

		// References into the original hierarchy are pointed at the clone's parts, as the engine does.
		static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				if (t.Namespace == "UnityEngine") continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(c);
					object nv = RemapValue(v, map, 0);
					if (!ReferenceEquals(v, nv)) f.SetValue(c, nv);
				}
			}
		}

		static object RemapValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || depth > 6) return v;
			if (v is Object o) return map.TryGetValue(o, out Object m) ? m : v;
			Type t = v.GetType();
			if (v is Array arr)
			{
				Type et = t.GetElementType();
				if (et.IsPrimitive || et == typeof(string)) return arr.Clone();
				Array copy = (Array)arr.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(RemapValue(copy.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList src = (IList)v;
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object e in src) copy.Add(RemapValue(e, map, depth + 1));
				return copy;
			}
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.Namespace == "UnityEngine" || t.Namespace != null && t.Namespace.StartsWith("System")) return v;
			if (!t.IsValueType && !t.IsDefined(typeof(SerializableAttribute), false)) return v;
			object copyObj = t.IsValueType ? v : typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
			bool changed = !t.IsValueType;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				object fv = f.GetValue(copyObj);
				object nv = RemapValue(fv, map, depth + 1);
				if (!ReferenceEquals(fv, nv)) { f.SetValue(copyObj, nv); changed = true; }
			}
			return changed ? copyObj : v;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = Engine.FindAll(type);
			Array arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return (Object[])arr;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			List<Object> found = Engine.FindAll(type);
			return found.Count > 0 ? found[0] : null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
	}
}
