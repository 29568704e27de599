using UnityEngine;

/// <summary>
/// Component of each car prefab.
/// </summary>
public class Player : MonoBehaviour
{
	public Vector3 position
	{
		get{ return transform.position; }
	}

	public DestroyableObject destroyable
	{
		get{ return GetComponent<DestroyableObject>(); }
	}
}
