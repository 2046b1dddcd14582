using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Extensions on GameObject that the level scripts call.
/// </summary>
public static class GameObjectExtensions
{
	/// <summary>
	/// Gives the object and each of its children a component of the type (keeping one that is
	/// there) and hands them out, the object's own first.
	/// </summary>
	public static void AddComponents<T>(this GameObject go, out T[] components) where T : Component
	{
		List<T> list = new List<T>();
		list.Add(go.GetComponent<T>() ?? go.AddComponent<T>());
		foreach (Transform child in go.transform)
			list.Add(child.GetComponent<T>() ?? child.gameObject.AddComponent<T>());
		components = list.ToArray();
	}

	/// <summary>
	/// Removes every component of the type from the object itself.
	/// </summary>
	public static void RemoveComponents<T>(this GameObject go) where T : Component
	{
		foreach (T c in go.GetComponents<T>())
			Object.Destroy(c);
	}

	/// <summary>
	/// All game objects below the object, children and their children, without the object itself.
	/// </summary>
	public static GameObject[] GetAllChildGameObjects(this GameObject go)
	{
		Transform[] trs = go.GetComponentsInChildren<Transform>(true);
		List<GameObject> list = new List<GameObject>();
		foreach (Transform t in trs)
			if (t != go.transform) list.Add(t.gameObject);
		return list.ToArray();
	}
}
