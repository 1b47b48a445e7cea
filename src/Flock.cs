/*
 * Moves one member of a flock each physics step by blending separation, alignment, cohesion, a
 * pull back to its parent and a periodic random push into a wanted velocity, then turning its
 * current velocity toward it at a limited rate. Every member builds its neighbour list once in
 * Awake from its parent's children, and reads the others' normalizedVelocity from the current or
 * previous step depending on update order. All tuning values and the shared rotation timers come
 * from the static PlaneFlockController.Instance, which must exist before Start runs.
 */
using UnityEngine; 
using System.Collections;
 
public class Flock : MonoBehaviour
{ 
	private Transform origin;        
	private Vector3 velocity;
	private Vector3 normalizedVelocity;
	private Vector3 randomPush; 
	private Vector3 originPush; 
	private  Transform[] objects;
	/// <summary>
	/// Parallel to objects: index i holds the Flock of the transform at objects[i], so the
	/// alignment step reads otherFlocks[i] for the same neighbour.
	/// </summary>
	private  Flock[] otherFlocks;
	private Transform transformComponent;
	private int frame;
 
	void Awake()
	{
		origin = transform.parent;
		transformComponent = transform;
		Component[] tempFlocks = null;
		if(transform.parent)
		{
			// GetComponentsInChildren also returns this object's own Flock, which FixedUpdate
			// skips by comparing transforms.
			tempFlocks = transform.parent.GetComponentsInChildren<Flock>();
		}
		objects = new Transform[tempFlocks.Length];
		otherFlocks = new Flock[tempFlocks.Length];
		
		for(int i = 0;i<tempFlocks.Length;i++)
		{
			objects[i] = tempFlocks[i].transform;
			otherFlocks[i] = (Flock)tempFlocks[i];
		} 
	}
 
	void Start()
	{ 
		StartCoroutine(UpdateRandom());
	}
 
	private IEnumerator UpdateRandom()
	{
		while(true)
		{
			randomPush = Random.insideUnitSphere * PlaneFlockController.Instance.randomForce; 
			// Waits between half and one and a half times randomFreq; the controller's default of
			// 20 becomes 0.05 in its Awake, giving 0.025 to 0.075 seconds.
			yield return new WaitForSeconds (PlaneFlockController.Instance.randomFreq + Random.Range (-PlaneFlockController.Instance.randomFreq / 2.0f, PlaneFlockController.Instance.randomFreq / 2.0f));
		} 
	}
 
	void FixedUpdate () 
	{ 
		float speedTemp = velocity.magnitude;
		Vector3 avgVelocity = Vector3.zero; 
		Vector3 avgPosition = Vector3.zero;
		float count = 0;
		float f = 0.0f; 
		float d = 0.0f; 
		float dt = 0.0f;
		Vector3 myPosition = transformComponent.position;
		Vector3 forceV;
		Vector3 toAvg;
		Vector3 wantedVelocity;
 
		for(int i=0;i<objects.Length;i++)
		{
			Transform tempTransform = objects[i];
			if(tempTransform != transformComponent)
			{
				Vector3 otherPosition = tempTransform.position;
				// Average position to calculate cohesion
				avgPosition += otherPosition;
				count++;


				forceV = myPosition - otherPosition; 
				dt = forceV.magnitude; 
				if(dt < PlaneFlockController.Instance.followRadius)
				{ 
					if(dt < PlaneFlockController.Instance.avoidanceRadius)
					{
						// Separation strength falls linearly from 1 at zero distance to 0 at
						// avoidanceRadius; the dt > 0 check avoids dividing by zero for members at
						// the same spot.
						f = 1.0f - (dt / PlaneFlockController.Instance.avoidanceRadius);
						if(dt > 0)
							avgVelocity += (forceV / dt) * f * PlaneFlockController.Instance.avoidanceForce;
					}
					// Alignment weight grows with distance: with the default followRadius of 40, a
					// neighbour 20 away adds half of followVelocity times its heading.
					f = dt / PlaneFlockController.Instance.followRadius; 
					Flock tempOtherScript = otherFlocks[i]; 
					avgVelocity += tempOtherScript.normalizedVelocity * f * PlaneFlockController.Instance.followVelocity; 
				}
			}
		}
 
		if(count>0)
		{
			// Divides by every other member counted, not only those inside followRadius.
			avgVelocity /= count;
			toAvg = (avgPosition / count) - myPosition; 
		}
		else
		{
			toAvg = Vector3.zero; 
		} 
		forceV = origin.position - myPosition; 
		dt = forceV.magnitude; 
		d = dt / PlaneFlockController.Instance.toOriginRange;
		if(dt > 0)
			originPush = (forceV / dt) * d * PlaneFlockController.Instance.toOriginForce; 
		if(speedTemp < PlaneFlockController.Instance.minSpeed && speedTemp > 0)
		{
			// Raises a slow but moving velocity to minSpeed while keeping its direction; a zero
			// velocity has no direction and stays zero.
			velocity = (velocity / speedTemp) * PlaneFlockController.Instance.minSpeed; 
		}

		wantedVelocity = velocity;
		wantedVelocity -= wantedVelocity * Time.deltaTime;
		wantedVelocity += randomPush * Time.deltaTime;
		wantedVelocity += originPush * Time.deltaTime;
		wantedVelocity += avgVelocity * Time.deltaTime;
		wantedVelocity += toAvg.normalized * PlaneFlockController.Instance.gravity * Time.deltaTime;

		// Turns by at most turnSpeed * deltaTime radians and changes length by at most 1 per step.
		velocity = Vector3.RotateTowards(velocity, wantedVelocity, PlaneFlockController.Instance.turnSpeed * Time.deltaTime, 1f);
		transformComponent.Translate(velocity * Time.deltaTime,Space.World);
		normalizedVelocity = velocity.normalized;

		frame ++;
		float nowTime = Time.time;
		// These next-update times live on the controller and are shared, so in each period only
		// the first member to reach this check rotates about the axis; the rest see the advanced
		// time.
		if(PlaneFlockController.Instance.rotateXNextUpdate < nowTime)
		{
			PlaneFlockController.Instance.rotateXNextUpdate = nowTime + PlaneFlockController.Instance.updateXFrequency;
			gameObject.transform.Rotate(Vector3.right,PlaneFlockController.Instance.rotateAngleX,Space.Self);
		}
		
		if(PlaneFlockController.Instance.rotateYNextUpdate < nowTime)
		{
			PlaneFlockController.Instance.rotateYNextUpdate = nowTime + PlaneFlockController.Instance.updateYFrequency;
			gameObject.transform.Rotate(Vector3.up,PlaneFlockController.Instance.rotateAngleY,Space.Self);
		}
		
		if(PlaneFlockController.Instance.rotateZNextUpdate < nowTime)
		{
			PlaneFlockController.Instance.rotateZNextUpdate = nowTime + PlaneFlockController.Instance.updateZFrequency;
			gameObject.transform.Rotate(Vector3.forward,PlaneFlockController.Instance.rotateAngleZ,Space.Self);
		}
	} 
}
