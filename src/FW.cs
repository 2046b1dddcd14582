using UnityEngine;
using System.Collections;

/// <summary>
/// The game's small framework: FW.Get finds shared scene parts, FW.Script holds array and
/// hierarchy helpers.
/// </summary>
public static class FW
{
	public static class Get
	{
		public static class EmptyLoadingScene
		{
			/// <summary>
			/// The object that carries the scene's UI planes and runs the routines and callbacks
			/// handed to it; made at the origin when the scene has none.
			/// </summary>
			public static UiControllerScript UiController()
			{
				UiControllerScript	ui	=	(UiControllerScript)Object.FindObjectOfType(typeof(UiControllerScript));
				if(ui == null)	ui	=	new GameObject("UiController").AddComponent<UiControllerScript>();
				return ui;
			}
		}
	}
	
	public class UiControllerScript : MonoBehaviour
	{
		public void Call(IEnumerator routine)
		{
			StartCoroutine(routine);
		}
		
		/// <summary>
		/// Runs the callback on the next frame.
		/// </summary>
		public void Call(System.Action<GameObject, Transform> callback, GameObject obj, Transform parent)
		{
			StartCoroutine(CallNextFrame(callback, obj, parent));
		}
		
		IEnumerator CallNextFrame(System.Action<GameObject, Transform> callback, GameObject obj, Transform parent)
		{
			yield return null;
			callback(obj, parent);
		}
	}
	
	public static class Script
	{
		public static class Transform
		{
			public static bool hasInput<T>(T[] array)
			{
				return array != null && array.Length > 0;
			}
			
			/// <summary>
			/// A copy of the array one entry longer, with item at the end.
			/// </summary>
			public static T[] AddTo<T>(T[] array, T item)
			{
				int		length	=	array == null ? 0 : array.Length;
				T[]		result	=	new T[length + 1];
				if(length > 0)	System.Array.Copy(array, result, length);
				result[length]	=	item;
				return result;
			}
			
			/// <summary>
			/// A copy of the array without the first entry that is item.
			/// </summary>
			public static T[] RemoveFromList<T>(T[] array, T item) where T : Object
			{
				int		index	=	System.Array.IndexOf(array, item);
				if(index < 0)	return array;
				T[]		result	=	new T[array.Length - 1];
				System.Array.Copy(array, 0, result, 0, index);
				System.Array.Copy(array, index + 1, result, index, array.Length - index - 1);
				return result;
			}
			
			/// <summary>
			/// A copy of the array without its null (or destroyed) entries.
			/// </summary>
			public static T[] RemoveNullEntriesFomArray<T>(T[] array) where T : Object
			{
				System.Collections.Generic.List<T>	list	=	new System.Collections.Generic.List<T>();
				foreach(T entry in array)
				{
					if(entry != null)	list.Add(entry);
				}
				return list.ToArray();
			}
		}
		
		public static class GameObject
		{
			/// <summary>
			/// The first script on go or, going up, on its parents at most levelsUp levels above it.
			/// </summary>
			public static MonoBehaviour FindNextScript(UnityEngine.GameObject go, int levelsUp)
			{
				UnityEngine.Transform	tr	=	go.transform;
				for(int level = 0; tr != null && level <= levelsUp; level++)
				{
					MonoBehaviour	script	=	tr.GetComponent<MonoBehaviour>();
					if(script != null)	return script;
					tr	=	tr.parent;
				}
				return null;
			}
		}
	}
}
