using UnityEngine;

/// <summary>
/// Lays its children out in a row from its own origin, CellWidth apart, in child order.
/// </summary>
public class AUIGrid : MonoBehaviour
{
	public float CellWidth = 20;

	public void Reposition()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).localPosition = new Vector3(CellWidth * i, 0, 0);
		}
	}
}
