/*
 * Fades whatever blocks the view ahead. Each frame a capsule cast forward from this transform
 * looks for the first renderer with a MeshFilter on the obstacle layers, and that renderer's
 * shared material is swapped for fadeMaterial, which first copies the original's texture, offset
 * and scale. When the hit changes or disappears, the previous renderer gets its original material
 * back. Only one renderer is faded at a time, since a single renderer and material pair is
 * tracked.
 */
using UnityEngine;


public class ObstacleFader : MonoBehaviour
{
	public LayerMask obstacleLayers = -1;

	public float capsuleRadius = 1f;
	public float capsuleLength = 2f;
	public float maxDistance = 1000f;

	public Material fadeMaterial;

	private Transform selfTransform;
	private Renderer hitRenderer;
	private Material hitMaterial;

	private Transform followedTransform;

	void Start()
	{
		selfTransform = transform;
	}

	void Update()
	{
		if (!GameRoot.isInitalized) return;

		Renderer obstacleRenderer = RaycastObstacle();

		// Restoring runs before the new swap, so moving from obstacle A to obstacle B first
		// returns A's material and then the next block fades B in the same frame.
		if (obstacleRenderer == null || obstacleRenderer != hitRenderer)
		{
			if (hitRenderer != null)
			{
				hitRenderer.sharedMaterial = hitMaterial;
				hitRenderer = null;
				hitMaterial = null;
			}
		}

		if (obstacleRenderer != null && obstacleRenderer != hitRenderer)
		{
			hitRenderer = obstacleRenderer;
			hitMaterial = obstacleRenderer.sharedMaterial;

			// A renderer without a shared material is not tracked, so the next frame tries it
			// again.
			if (hitMaterial != null)
			{
				fadeMaterial.mainTexture = hitMaterial.mainTexture;
				fadeMaterial.mainTextureOffset = hitMaterial.mainTextureOffset;
				fadeMaterial.mainTextureScale = hitMaterial.mainTextureScale;
				hitRenderer.sharedMaterial = fadeMaterial;
			}
			else
			{
				hitRenderer = null;
				hitMaterial = null;
			}
		}
	}

	public Renderer RaycastObstacle()
	{
		RaycastHit raycastInfo;
		Vector3 direction = selfTransform.forward;

		// The capsule's two ends sit capsuleLength/2 to the left and right of this position, so
		// with the defaults a 2-unit-wide capsule of radius 1 is swept up to 1000 units forward.
		if (Physics.CapsuleCast(
			selfTransform.position + (selfTransform.rotation * Vector3.left * (capsuleLength / 2f)),
			selfTransform.position + (selfTransform.rotation * Vector3.right * (capsuleLength / 2f)),
			capsuleRadius, direction, out raycastInfo, maxDistance, obstacleLayers.value))
		{

			GameObject hitObject = raycastInfo.collider.gameObject;


			Renderer rendererRef = hitObject.GetComponentInChildren<Renderer>();

			if (rendererRef != null && rendererRef.GetComponent<MeshFilter>() != null)
			{
				return rendererRef;
			}
		}

		return null;
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.cyan;

		Vector3 start = Vector3.zero;
		Vector3 end = Vector3.zero;

		selfTransform = transform;

		//left sphere
		start = selfTransform.position + (selfTransform.rotation * Vector3.left * (capsuleLength / 2f));
		end = start + (selfTransform.rotation * Vector3.forward * maxDistance);


		Gizmos.DrawLine(start, end);

		Gizmos.DrawWireSphere(start, capsuleRadius);
		Gizmos.DrawWireSphere(end, capsuleRadius);

		//right sphere
		start = selfTransform.position + (selfTransform.rotation * Vector3.right * (capsuleLength / 2f));
		end = start + (selfTransform.rotation * Vector3.forward * maxDistance);




		Gizmos.DrawLine(start, end);

		Gizmos.DrawWireSphere(start, capsuleRadius);
		Gizmos.DrawWireSphere(end, capsuleRadius);

		Renderer rendererRef = RaycastObstacle();
		if (rendererRef != null)
		{
			Gizmos.DrawWireMesh(rendererRef.GetComponent<MeshFilter>().sharedMesh, rendererRef.transform.position, rendererRef.transform.rotation, rendererRef.transform.localScale);

		}
	}
}
