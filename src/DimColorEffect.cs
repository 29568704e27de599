/*
 * Greys out the first child renderer while enabled by swapping in a half-brightness clone of its
 * shared material; on disable it destroys the clone and restores the original.
 */
using UnityEngine;

public class DimColorEffect : MonoBehaviour
{
	private Material savedMaterial;
	private Renderer rendererRef;

	void OnEnable()
	{
		rendererRef = GetComponentInChildren<Renderer>();
		if (rendererRef != null)
		{
			savedMaterial = rendererRef.sharedMaterial;
			var clone = new Material(savedMaterial);
			clone.color = new Color(0.5f, 0.5f, 0.5f, 1f);
			rendererRef.sharedMaterial = clone;
		}
	}

	void OnDisable()
	{
		if (rendererRef != null && savedMaterial != null)
		{
			Destroy(rendererRef.sharedMaterial);
			rendererRef.sharedMaterial = savedMaterial;
			savedMaterial = null;
		}
	}
}
