using System.Collections.Generic;

/// <summary>
/// Points of grass eaten at level start, stored per row (the grass' whole local z) and slot.
/// </summary>
public class storedPoints
{
	public static readonly storedPoints instance = new storedPoints();

	public Dictionary<int, int[]> points = new Dictionary<int, int[]>();

	public void UpdatePointsInArray(int pointsToStore, int row, int slot)
	{
		int[] slots;
		if (!points.TryGetValue(row, out slots) || slots.Length <= slot)
		{
			int[] grown = new int[slot + 1];
			if (slots != null) slots.CopyTo(grown, 0);
			slots = grown;
			points[row] = slots;
		}
		slots[slot] = pointsToStore;
	}
}
