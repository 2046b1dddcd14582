// Stand-in for the Unity engine: Resources, TextAsset and ScriptableObject. There are no asset
// files: Resources.Load/LoadAll give what the start registered under a path (Resources.Register),
// else null or an empty array. Paths are relative to a Resources folder, without extension, and
// compared without regard to case, as in the engine.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static partial class Resources
	{
		class Entry { public string path; public Object asset; }
		static readonly List<Entry> entries = new List<Entry>();

		/// <summary>Host call: puts an asset under a path ("materials/spark", "Audio/Jail/open"); an asset of the same type there is replaced. A nameless asset is named after the last part of the path.</summary>
		public static void Register(string path, Object asset)
		{
			string p = Normalize(path);
			entries.RemoveAll(e => e.path == p && e.asset.GetType() == asset.GetType());
			if (string.IsNullOrEmpty(asset.name)) asset.name = p.Substring(p.LastIndexOf('/') + 1);
			entries.Add(new Entry { path = p, asset = asset });
		}

		/// <summary>Host call for tests: forgets every registered asset.</summary>
		public static void ResetState() { entries.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			string p = Normalize(path);
			foreach (Entry e in entries) if (e.path == p && e.asset && systemTypeInstance.IsInstanceOfType(e.asset)) return e.asset;
			return null;
		}
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		// Every asset in the folder and its subfolders (or the asset the path names), of the type asked.
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			return Collect(path, systemTypeInstance).ToArray();
		}
		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<Object> found = Collect(path, typeof(T));
			T[] result = new T[found.Count];
			for (int i = 0; i < found.Count; i++) result[i] = (T)found[i];
			return result;
		}

		static List<Object> Collect(string path, Type type)
		{
			string p = Normalize(path);
			List<Object> found = new List<Object>();
			foreach (Entry e in entries)
			{
				bool inside = p == "" || e.path == p || e.path.StartsWith(p + "/", StringComparison.Ordinal);
				if (inside && e.asset && type.IsInstanceOfType(e.asset)) found.Add(e.asset);
			}
			return found;
		}

		static string Normalize(string path)
		{
			return (path ?? "").Replace('\\', '/').Trim('/').ToLowerInvariant();
		}
	}

	public partial class TextAsset : Object
	{
		readonly string content;

		/// <summary>Host side: the engine makes text assets from files; the start makes them from a string.</summary>
		public TextAsset(string text) { content = text ?? ""; }

		public string text { get { return content; } }
		public byte[] bytes { get { return Encoding.UTF8.GetBytes(content); } }
		public override string ToString() { return content; }
	}

	public partial class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.Message("OnEnable");
			return so;
		}
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		internal override void DestroyNow()
		{
			if (destroyed) return;
			Message("OnDisable");
			Message("OnDestroy");
			base.DestroyNow();
		}

		// Engine messages reach the asset's own methods, private ones too, as for scripts.
		void Message(string name)
		{
			for (Type t = GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m == null) continue;
				Engine.Guard(() => m.Invoke(this, null));
				return;
			}
		}
	}
}
