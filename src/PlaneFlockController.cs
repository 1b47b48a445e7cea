/*
 * Flies the flock's parent object forward at a constant speed while easing its rotation toward a
 * random point in a box around its start position, re-picked every physics step. It also publishes
 * itself as the static Instance and holds the tuning values and shared rotation timers that each
 * Flock child reads.
 */
using System;
using UnityEngine;
 
public class PlaneFlockController : MonoBehaviour
{ 
	public float speed = 100f; 
	public float minSpeed = 100f; 
	public float turnSpeed = 20f;
	public float randomFreq = 20f;
	public float randomForce = 20f;
	public float toOriginForce = 20f; 
	public float toOriginRange = 100f;
	public float gravity = 2.0f;
	public float avoidanceRadius = 400f; 
	public float avoidanceForce = 20f;
	public float followVelocity = 4.0f;
	public float followRadius = 40f;

	public float updateXFrequency = 1f;
	public float updateYFrequency = 1f;
	public float updateZFrequency = 1f;

	public float rotateAngleX = 10f;
	public float rotateAngleY = 10f;
	public float rotateAngleZ = 10f;
	public Vector3 bound;
 
	private Vector3 initialPosition;
	private Vector3 nextMovementPoint; 
	public static PlaneFlockController Instance;
	[HideInInspector]
	public float rotateXNextUpdate = 0;
	[HideInInspector]
	public float rotateYNextUpdate = 0;
	[HideInInspector]
	public float rotateZNextUpdate = 0;

	void Awake()
	{
		Instance = this;
		// Stored as a period: the default 20 becomes 0.05 seconds, which Flock uses as its
		// random-push interval.
		randomFreq = 1.0f/randomFreq;
		rotateXNextUpdate = Time.time;
		rotateYNextUpdate = Time.time;
		rotateZNextUpdate = Time.time;
	}

	void Start()
	{
		initialPosition = transform.position;
		calculateNextMovementPoint();
	}
 
	private void calculateNextMovementPoint()
	{ 
		float posx = UnityEngine.Random.Range(initialPosition.x - bound.x, initialPosition.x + bound.x); 
		float posy = UnityEngine.Random.Range(initialPosition.y - bound.y, initialPosition.y + bound.y);
		float posz = UnityEngine.Random.Range(initialPosition.z - bound.z, initialPosition.z + bound.z);
		nextMovementPoint = new Vector3 (posx, posy, posz); 
	}
 
	void FixedUpdate()
	{ 
		transform.Translate(Vector3.forward * speed * Time.deltaTime);
		// The Slerp factor is deltaTime, so at a 0.02 s step the heading moves 2% of the way
		// toward the target each step.
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(nextMovementPoint-transform.position), 1.0f * Time.deltaTime);
		calculateNextMovementPoint();
	} 
}
