/*
 * Drives a wandering pedestrian through a coroutine state machine on top of an AstarAI restricted
 * to one graph. Seek picks a random point and requests a path, Seeking waits for the result, and a
 * valid path leads to Idle or Move. Move steps the path manually, halts when any of three forward
 * rays finds an obstacle, resumes once clear, and returns to Seek on timeout or when the path
 * completes. The loop ticks every physics step while the renderer is inside the camera frustum and
 * every 0.2 s otherwise; destruction ends it and greys the model.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class PedestrianAI : MonoBehaviour
{
	private enum States
	{
		Seek,
		Seeking,
		Idle,
		Move,
		Die
	}

	/// <summary>
	/// Zero selects WaitForFixedUpdate instead of a timed wait in UpdateRoutine.
	/// </summary>
	private const float VisibleUpdateRate = 0f;
	private const float InvisibleUpdateRate = 0.2f;

	public bool debugOutput;

	public int graphIndex;

	public float travelDistanceMin = 30f;
	public float travelDistnaceMax = 100f;

	public float idletimeMin = 2f;
	public float idleTimeMax = 5f;

	public float maxMoveTime = 10f;
	public float obstacleStopTime = 3f;

	public int idleAnimationCount;

	private States currentState = States.Idle;

	/// <summary>
	/// stateEndTime is a deadline whose meaning depends on state: the end of idling, the end of
	/// moving, or the end of an obstacle stop.
	/// </summary>
	private float stateStartTime;
	private float stateEndTime;

	private bool aiEnabled = false;
	private bool isStopped = false;

	[SerializeField]
	protected Renderer cachedRenderer;
	private DestroyableObject cachedDestroyable;
	private AstarAI cachedAstar;
	[SerializeField]
	protected Animator cachedAnimator;


	public float obstaclePeekDistance = 2f;
	public float obstacleStopDistance = 1f;
	public LayerMask obstacleLayers = -1;
	public Vector3 peekPointOffset = new Vector3(0f, 0.5f, 0f);
	public float sidePeekAngle = 20f;

	public LayerMask endPointLayers = -1;

	public Renderer rendererRef
	{
		get
		{
			if (cachedRenderer == null) cachedRenderer = GetComponentInChildren<Renderer>();
			return cachedRenderer;
		}
	}

	public DestroyableObject destroyableRef
	{
		get
		{
			if (cachedDestroyable == null) cachedDestroyable = GetComponent<DestroyableObject>();
			return cachedDestroyable;
		}
	}

	public AstarAI astarRef
	{
		get
		{
			if (cachedAstar == null) cachedAstar = GetComponent<AstarAI>();
			return cachedAstar;
		}
	}

	public Animator animatorRef
	{
		get
		{
			if (cachedAnimator == null) cachedAnimator = GetComponent<Animator>();
			return cachedAnimator;
		}
	}

	void OnEnable()
	{
		if (astarRef == null)
		{
			gameObject.SetActive(false);
			aiEnabled = false;
			Debug.LogError("PedestrianAI > astar AI not found");
			return;
		}

		// A mask with only graphIndex's bit set, for example index 2 gives 4, so paths use that
		// one graph.
		astarRef.graphMask = 1 << graphIndex;

		aiEnabled = true;
		isStopped = false;

		if (destroyableRef != null)
		{
			destroyableRef.onObjectDestroyed += HandleonObjectDestroyed;
		}

		ChangeState(States.Seek);
		// Started by name so OnDisable can stop it by the same string.
		StartCoroutine("UpdateRoutine");

		Rigidbody rigidbodyRef = GetComponent<Rigidbody>();
		if (rigidbodyRef != null) rigidbodyRef.Sleep();
	}



	private void ChangeState(States newState)
	{
		// Re-entering the current state does nothing, so stateStartTime and the animator
		// parameters keep their values.
		if (newState != currentState)
		{
			if (debugOutput)
			{
				Debug.Log("PedestrianAI > change state [" + currentState + "] => [" + newState + "]");
			}

			currentState = newState;

			stateStartTime = Time.time;

			//update animation state
			if (animatorRef != null)
			{
				switch (currentState)
				{
					case States.Idle:
						animatorRef.SetFloat("speed", 0f);
						animatorRef.SetInteger("idle", 0);
						break;
					case States.Move:
						animatorRef.SetFloat("speed", 0.5f);
						break;
				}
			}
		}
	}

	float updateRate = 0f;
	float lastUpdateTime;

	IEnumerator UpdateRoutine()
	{
		lastUpdateTime = Time.time;

		yield return new WaitForSeconds(0.1f);

		while (aiEnabled)
		{
			if (rendererRef != null)
			{
				bool isVisible = GeometryUtility.TestPlanesAABB(CameraFollow.FrustrumPlanes, rendererRef.bounds);

				updateRate = isVisible ? VisibleUpdateRate : InvisibleUpdateRate;
			}

			// Real time since the previous tick, so at the 0.2 s invisible rate the path follower
			// advances about 0.2 s in one step.
			float deltaTime = Time.time - lastUpdateTime;

			lastUpdateTime += deltaTime;

			switch (currentState)
			{
				case States.Idle:
					if (Time.time >= stateEndTime)
					{
						ChangeState(States.Move);
						stateEndTime = Time.time + maxMoveTime;

						animatorRef.SetInteger("idle", 0);

					}
					else if (Random.value > 0.9f)
					{
						// The integer overload excludes the upper bound, so an idleAnimationCount
						// of 4 picks 1, 2 or 3; about one idle tick in ten changes the variant.
						animatorRef.SetInteger("idle", Random.Range(1, idleAnimationCount));
					}
					break;
				case States.Seeking:
					//wait till pathfind complete
					if (!astarRef.isSeeking)
					{
						if (debugOutput)
						{
							Debug.Log("PedestrianAI > pathfind complete: " + (astarRef.isPathValid ? "valid" : "invalid"));
						}

						if (astarRef.isPathValid)
						{
							// About 40% of valid paths begin with an idle pause; the rest start
							// moving at once.
							if (Random.value > 0.6f)
							{
								ChangeState(States.Idle);
								stateEndTime = Time.time + Random.Range(idletimeMin, idleTimeMax);
							}
							else
							{
								ChangeState(States.Move);
								stateEndTime = Time.time + maxMoveTime;
							}
						}
						else
						{
							ChangeState(States.Seek);
						}
					}

					break;
				case States.Seek:
					//create target point
					Vector3 randomPoint = Vector3.zero;

					// A rejected point leaves the state at Seek, so the next tick tries a new one.
					if (GetRandomTarget(out randomPoint))
					{
						astarRef.CalculatePathToTarget(randomPoint);
						ChangeState(States.Seeking);
					}

					break;
				case States.Move:

					if (Time.time >= stateEndTime || astarRef.pathfindComplete)
					{
						isStopped = false;

						ChangeState(States.Seek);

					}
					else
					{
						//check obstacle
						float foreDistance;
						float obstacleDistance;

						obstacleDistance = GetObstacleDistance();

						foreDistance = GetObstacleDistance(sidePeekAngle);
						// Keeps the nearest of the straight and both angled rays; a ray that hits
						// nothing reports float.MaxValue.
						obstacleDistance = (foreDistance < obstacleDistance) ? foreDistance : obstacleDistance;

						foreDistance = GetObstacleDistance(-sidePeekAngle);
						obstacleDistance = (foreDistance < obstacleDistance) ? foreDistance : obstacleDistance;

						// While stopped, stateEndTime holds the obstacle-stop deadline, so a path
						// that stays blocked past obstacleStopTime is dropped by the timeout check
						// above and the pedestrian seeks again.
						if (isStopped)
						{
							//update turn
							astarRef.UpdateTurn(deltaTime);


							//wait obstacle move
							if (obstacleDistance >= obstaclePeekDistance)
							{
								// Reached only when the nearest hit is at least
								// obstaclePeekDistance away; the move deadline is rebuilt from
								// when Move began, because stateStartTime does not change while
								// stopped.
								isStopped = false;

								animatorRef.SetFloat("speed", 0.5f);

								stateEndTime = stateStartTime + maxMoveTime;
							}

						}
						else
						{
							//detect obstacle
							if (obstacleDistance <= obstacleStopDistance && !isStopped)
							{
								// Reuses stateEndTime as the obstacle-stop deadline; the move
								// timeout is restored on resume.
								isStopped = true;

								stateEndTime = Time.time + obstacleStopTime;

								animatorRef.SetFloat("speed", 0f);


							}
							else
							{
								astarRef.UpdateManual(deltaTime);

							}
						}
					}

					break;
				case States.Die:
					isStopped = true;
					break;
			}

			if (updateRate == 0f)
			{
				yield return new WaitForFixedUpdate();
			}
			else
			{
				yield return new WaitForSeconds(updateRate);
			}

		}
	}

	float GetObstacleDistance(float angle = 0)
	{
		// Rays start at peekPointOffset in local space, half a unit above the pivot with the
		// default, and reach at most obstaclePeekDistance.
		Vector3 peekPoint = transform.position + (transform.rotation * peekPointOffset);

		float distance = float.MaxValue;

		RaycastHit raycastHit;

		Vector3 direction = transform.forward;
		if (angle != 0)
		{
			// Positive angles turn right around the local up axis and negative ones left, matching
			// the gizmo rays drawn below.
			direction = Quaternion.AngleAxis(angle, transform.up) * direction;
		}

		if (Physics.Raycast(peekPoint, direction, out raycastHit, obstaclePeekDistance, obstacleLayers.value))
		{
			distance = raycastHit.distance;
		}

		return distance;
	}

	bool GetRandomTarget(out Vector3 point)
	{
		float angle = Random.Range(0f, 360f);

		float distance = Random.Range(travelDistanceMin, travelDistnaceMax);

		angle = angle * Mathf.Deg2Rad;

		// A polar offset in the XZ plane: an angle of 90 degrees and a distance of 50 give about
		// (0, 0, 50), added to the current position.
		Vector3 randomPoint = new Vector3(Mathf.Cos(angle) * distance, 0f, Mathf.Sin(angle) * distance);

		randomPoint += transform.position;

		point = randomPoint;

		// Unless endPointLayers is Everything (-1), the point is kept only if a downward ray
		// starting 100 units above it, 105 long, first hits a collider on those layers; a miss
		// also rejects it.
		if (endPointLayers.value != -1)
		{
			RaycastHit hit;
			if (Physics.Raycast(randomPoint + (Vector3.up * 100f), Vector3.down, out hit, 105f))
			{
				//check end points
				if (((1 << hit.collider.gameObject.layer) & endPointLayers.value) == 0)
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		if (debugOutput)
		{
			Debug.Log("PedestrianAI > generate new target: " + randomPoint.ToString("F3"));
		}

		return true;

	}

	void HandleonObjectDestroyed(DestroyableObject obj, GameObject source)
	{
		DisableAI();

		// The added DimColorEffect greys the renderer as soon as it enables; the AI loop ends at
		// its next check of aiEnabled.
		gameObject.AddComponent<DimColorEffect>();
	}

	void DisableAI()
	{
		aiEnabled = false;
		astarRef.ClearPath();
	}

	void OnDisable()
	{
		if (destroyableRef != null)
		{
			destroyableRef.onObjectDestroyed -= HandleonObjectDestroyed;
		}

		StopCoroutine("UpdateRoutine");
	}

	void OnDrawGizmos()
	{
		Vector3 peekPoint = transform.position + (transform.rotation * peekPointOffset);


		//forward
		float distance = GetObstacleDistance(0f);

		Gizmos.color = (distance > obstaclePeekDistance) ? Color.green : ((distance > obstacleStopDistance) ? Color.yellow : Color.red);

		Gizmos.DrawLine(peekPoint, peekPoint + (transform.forward * obstaclePeekDistance));


		//right
		distance = GetObstacleDistance(sidePeekAngle);

		Gizmos.color = (distance > obstaclePeekDistance) ? Color.green : ((distance > obstacleStopDistance) ? Color.yellow : Color.red);

		Gizmos.DrawLine(peekPoint, peekPoint + (Quaternion.AngleAxis(sidePeekAngle, transform.up) * transform.forward * obstaclePeekDistance));

		//left
		distance = GetObstacleDistance(-sidePeekAngle);

		Gizmos.color = (distance > obstaclePeekDistance) ? Color.green : ((distance > obstacleStopDistance) ? Color.yellow : Color.red);

		Gizmos.DrawLine(peekPoint, peekPoint + (Quaternion.AngleAxis(-sidePeekAngle, transform.up) * transform.forward * obstaclePeekDistance));

	}
}
