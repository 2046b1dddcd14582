using UnityEngine;

public static class TransformExtensions
{
	/// <summary>
	/// The first transform of that name below tr, at any depth (depth first), or null.
	/// </summary>
	public static Transform FindInChilds(this Transform tr, string name)
	{
		for(int i = 0; i < tr.childCount; i++)
		{
			Transform	child	=	tr.GetChild(i);
			if(child.name == name)	return child;
			
			Transform	found	=	child.FindInChilds(name);
			if(found != null)	return found;
		}
		return null;
	}
}
