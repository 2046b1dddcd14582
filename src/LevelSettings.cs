using UnityEngine;

/// <summary>
/// Settings of the loaded level, read through SystemInit.levelSettings.
/// </summary>
public class LevelSettings : MonoBehaviour
{
	public bool isMainLevel = true;
	public string levelName;
	public PlaneTechnology activePlaneTechnology = new PlaneTechnology();

	[System.Serializable]
	public class PlaneTechnology
	{
		public plane[] planes;

		/// <summary>
		/// The plane whose area holds the position in x and z, the nearest in height if several do;
		/// the local position is tried when the world position lies on none. Null if none.
		/// </summary>
		public plane GetPlane(Vector3 position, Vector3 localPosition)
		{
			if (planes == null || planes.Length == 0)
				planes = (plane[]) Object.FindObjectsOfType(typeof(plane));

			plane found = FindPlane(position);
			if (found == null)
				found = FindPlane(localPosition);
			return found;
		}

		plane FindPlane(Vector3 pos)
		{
			plane nearest = null;
			float nearestHeight = float.MaxValue;
			foreach (plane p in planes)
			{
				if (p == null) continue;
				Bounds b = p.collider != null ? p.collider.bounds : (p.renderer != null ? p.renderer.bounds : new Bounds(p.transform.position, Vector3.zero));
				if (pos.x < b.min.x || pos.x > b.max.x || pos.z < b.min.z || pos.z > b.max.z) continue;
				float height = Mathf.Abs(pos.y - b.center.y);
				if (height < nearestHeight)
				{
					nearestHeight = height;
					nearest = p;
				}
			}
			return nearest;
		}
	}
}
