/*
 * Drives a ballista turn on a hex grid in two phases, aiming and then firing. While aiming is on,
 * FixedUpdate spins a direction marker around the ballista, snaps its heading to one of six 60°
 * sectors and lights the hexes in range. Each ConfirmDirection call locks the current heading.
 * When maxTimes headings are stored, every heading goes through CalculateDamage with logic true
 * and FireReadyEvent is raised; AutoProcess fills the same list without any aiming. Fire then runs
 * iTween rotation, NextFire, doEmit and DoNextFire once per stored heading, which spawns a
 * projectile and reports hits with logic false, and the chain ends with FireEndEvent.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;


public class Ballista : MonoBehaviour
{
	[SerializeField]
	public GameObject ballista;
	[SerializeField]
	public GameObject oblt;
	[SerializeField]
	public Vector3 obltEmitOffset = new Vector3(0,0,0);
	[SerializeField]
	public GameObject direction;
	[SerializeField]
	public float rotateSpeed = 1.0f;
	[SerializeField]
	public float rotateGrow = 0.0f;
	private Vector3 indInitialScale = new Vector3();

	[SerializeField]
	public GameObject lockIndPrefab;
	List<GameObject> lockInds;

	[SerializeField]
	public int fireRangeMin = 2;
	[SerializeField]
	public int fireRangeMax = 4;

	/// <summary>
	/// Number of headings locked in the current aiming round; curFireCount below indexes
	/// fireDirections during the firing chain.
	/// </summary>
	private int curAimCount = 0;
	private int curFireCount = 0;
	[SerializeField]
	public int maxTimes = 3;
	[SerializeField]
	public float obltSpeed = 2.0f;
	/// <summary>
	/// Length of the line from the launch point to the point where the projectile's tween ends.
	/// </summary>
	[SerializeField]
	public float emitRange = 65.2f;
	[SerializeField]
	public float emitAnimLength = 0.25f;
	[SerializeField]
	public float lockAnimLength = 0.05f;
	[SerializeField]
	public float firecycle = 0.1f;
	/// <summary>
	/// Multiplies the unscaled vector from ballista to marker, so the lock marker's distance grows
	/// with the marker's distance.
	/// </summary>
	public float lockIndOffset = 0.08f;

	/// <summary>
	/// One highlight per level at index level-1; levels past the array length get no highlight.
	/// </summary>
	[SerializeField]
	public GameObject[] rangeInds = new GameObject[0];
	/// <summary>
	/// The (-1,-1,-1) start can never equal a snapped heading, whose x is 0, so the first aiming
	/// step always draws the range.
	/// </summary>
	Vector3 lstEuler = new Vector3(-1, -1, -1);

	private float delayShotTime = 0;

	/// <summary>
	/// Snapped Euler headings with only y set, in lock order. Fire reads index 0 first, so at least
	/// one entry must be present before firing.
	/// </summary>
	public List<Vector3> fireDirections;

	public int gridIdx;

	private AudioObjectEx audioObject;
	private AudioObjectEx auidoObjectRot;

	private bool mbStrike=false;


	[SerializeField]
	private bool aiming = false;

	private Vector3 loaclEulerAngleCache=Vector3.zero;

	/// <summary>
	/// logic is true for the precomputed pass at fire-ready time and false for hits sent as each
	/// projectile is emitted. level counts from 1 at fireRangeMin, and delay is step / obltSpeed
	/// seconds.
	/// </summary>
	public delegate void HitTargetHandler(GameObject attacker, int gridIdx, int level, float delay, bool logic);
	public event HitTargetHandler HitEvent;

	public delegate void FireReadyHandler();
	public event FireReadyHandler FireReadyEvent;

	public delegate void FireEndHandler(GameObject attacker);
	public event FireEndHandler FireEndEvent;

	public delegate void FireStartHandler(GameObject attacker);
	public event FireStartHandler FireStartEvent;

	public delegate void EmitHandler(GameObject attacker);
	public event EmitHandler EmitEvent;

    public delegate void OnPerFireStartHandler(GameObject attacker,int iIndex,float delaytime);
    public event OnPerFireStartHandler PerFireStartEvent;

    /// <summary>
    /// Setting true turns the marker's local offset onto local +Z while keeping its length, lifts
    /// it 0.02 and zeroes its local Y rotation, so every round starts from the same heading; it
    /// also starts the spin sound. Setting false stops that sound. Cancel, ConfirmDirection and
    /// Reload write the aiming field directly, so none of these side effects run there.
    /// </summary>
    public bool isAiming
	{
		get { return aiming; }
		set
		{
			aiming = value;
			if (value)
			{
				Vector3 v = direction.transform.localPosition;
			    Quaternion rot = Quaternion.FromToRotation(v.normalized, Vector3.forward);
			    direction.transform.localPosition = rot * v  + Vector3.up * 0.02f;
				loaclEulerAngleCache.Set(direction.transform.localEulerAngles.x, 0, direction.transform.localEulerAngles.z);
				direction.transform.localEulerAngles = loaclEulerAngleCache;
				AudioManager.Play(ref auidoObjectRot, "ballis_spin");
			}
			else
			{
				AudioManager.Stop(auidoObjectRot);
			}
			
		}
	}

	public bool isFiring = false;
	
	void Start ()
	{
		// Only the capacity comes from maxTimes; the list starts empty.
		fireDirections = new List<Vector3>(maxTimes);
		lockInds = new List<GameObject>();
	}

	void FixedUpdate()
	{
		// Runs once per physics step, so the turn rate depends on the fixed timestep. Once
		// maxTimes headings are locked, the else branch hides the marker and the range.
		if (aiming && curAimCount < maxTimes && direction != null)
		{
			direction.SetActive(true);

			Quaternion r = Quaternion.AngleAxis(rotateSpeed, Vector3.up);
			Vector3 v = r * direction.transform.localPosition;
			direction.transform.localPosition = v;

			// Turns the marker's own orientation by the same angle as its orbit, so it keeps the
			// same facing relative to the ballista.
			float rotY = r.eulerAngles.y + direction.transform.localEulerAngles.y;
			direction.transform.localEulerAngles = new Vector3(direction.transform.localEulerAngles.x, rotY, direction.transform.localEulerAngles.z);

			// Snaps to the sector centre; for example, a heading of 100 becomes 90.
			Vector3 euler = AmendEuler(new Vector3(0, r.eulerAngles.y + direction.transform.eulerAngles.y, 0));
			// The range is redrawn only when the snapped sector changes, not on every step.
			if (lstEuler != euler)
			{
				lstEuler = euler;
				ShowAttackRang(euler);
			}
			
		}
		else
		{
			if (direction != null)
			{
				direction.SetActive(false);
			}
			HideAttackRange();
		}
	}

	/// <summary>
	/// Assignment replaces any handlers already subscribed rather than adding another; SetHitEvent
	/// below does the same.
	/// </summary>
	public void SetFirReadyEvent(FireReadyHandler handler)
	{
		FireReadyEvent = handler;
	}

	public void SetHitEvent(HitTargetHandler handler)
	{
		HitEvent = handler;
	}
	
	/// <summary>
	/// Skips aiming and takes the given headings as they are. It stores the caller's list itself
	/// and sets maxTimes to its count, so later rounds use that count too. It then precomputes hits
	/// with logic true. A null or empty list leaves all state unchanged and raises nothing.
	/// </summary>
	public void AutoProcess(List<Vector3> fireDirections)
	{
		if (fireDirections == null || fireDirections.Count <= 0)
		{
			return;
		}

		curFireCount = 0;
		maxTimes = fireDirections.Count;
		this.fireDirections = fireDirections;
		for (int i = 0; i != fireDirections.Count; ++i)
		{
			CalculateDamage(true, fireDirections[i]);
		}

		if (FireReadyEvent != null)
		{
			FireReadyEvent();
		}
	}

	public bool CouldCancel()
	{
		// True only while no heading is stored.
		return fireDirections.Count == 0;
	}

	public void Cancel()
	{
		aiming = false;
	}

	private void OnClick()
	{

	}

	public bool IsConfirmFinished()
	{
		return curAimCount >= maxTimes;
	}

	public void ConfirmDirection()
	{
		// The first confirmation of a round discards the previous round's headings, so the list
		// holds only this round's locks.
		if (curAimCount == 0)
		{
			fireDirections.Clear();
		}

		if (curAimCount < maxTimes && aiming)
		{
			// Locks the world-space vector from ballista to marker; LockDirection snaps it to a
			// sector heading.
			LockDirection(this.direction.transform.position - ballista.transform.position);
			++curAimCount;

			// Each lock makes the marker spin faster for the next heading.
			rotateSpeed += rotateGrow;

			// The last lock ends aiming and runs the logic-only hit pass for all headings before
			// FireReadyEvent.
			if (curAimCount >= maxTimes)
			{
				aiming = false;
				for (int i = 0; i != fireDirections.Count; ++i)
				{
					CalculateDamage(true, fireDirections[i]);
				}

				direction.SetActive(false);
				AudioManager.Stop(audioObject);
				if (FireReadyEvent != null)
				{
					FireReadyEvent();
				}
			}
		}
	}

	private void LockDirection(Vector3 dir)
	{
		CreateLockIndicator(dir);
		// Example: the vector (-1,0,1) gives heading 315, and AmendEuler snaps that to 330.
		fireDirections.Add(AmendEuler(GetEulerByDir(dir)));

		AudioManager.Play(ref audioObject,"ballis_confirm");
		if(auidoObjectRot!=null){
			// The spin sound rises by 0.2 pitch with every lock.
			auidoObjectRot.audioObject.pitch += 0.2f;
		}
	}

	[ContextMenu("ReStart")]
	public void ReStart()
	{
		Reload();
		isAiming = true;
	}

	[ContextMenu("Fire")]
	public void Fire(bool bStrike=false)
	{
		delayShotTime = 0;
		curFireCount = 0;
		isFiring = true;
		direction.SetActive(false);
		mbStrike = bStrike;
		if (FireStartEvent != null)
		{
			FireStartEvent(gameObject);
		}
		iTween.RotateTo(ballista, iTween.Hash("rotation", fireDirections[curFireCount], "time", firecycle, "oncomplete", "NextFire", "oncompletetarget", gameObject, "easetype", iTween.EaseType.easeInCubic));
	}

    private void DoPerFireStart(float delaytime)
    {
        if (PerFireStartEvent != null)
        {
            PerFireStartEvent(gameObject, curFireCount, delaytime);
        }
    }

	[ContextMenu("Reload")]
	public void Reload()
	{
		rotateSpeed=4;
		aiming = false;
		isFiring = false;
		curAimCount = 0;
		curFireCount = 0;
		fireDirections.Clear();
	}

	void NextFire()
	{
		if (curFireCount < maxTimes)
		{
			// The rotation from +Z to the ballista's forward carries obltEmitOffset into the
			// ballista's frame.
			Quaternion rot = Quaternion.FromToRotation(Vector3.forward, ballista.transform.forward);
			Vector3 offset = rot * obltEmitOffset;

            DoPerFireStart(0.0f);

			// The launch waits half of this value: 0.75 s for a strike, 0.35 s otherwise.
			delayShotTime = mbStrike?1.5f:0.7f;
			Emit(ballista.transform.position + offset, ballista.transform.forward * emitRange + ballista.transform.position + offset, delayShotTime / 2.0f);
		}
	}

	void Emit(Vector3 from, Vector3 to, float delaytime)
	{
		StartCoroutine(doEmit(from, to, delaytime));
	}

	/// <summary>
	/// Fires one shot after the delay. It raises EmitEvent, spawns the projectile if a prefab is
	/// set, reports this heading's hits with logic false, and then advances. The hit report must
	/// read curFireCount before DoNextFire increments it.
	/// </summary>
	IEnumerator doEmit(Vector3 from, Vector3 to, float delaytime)
	{
		yield return new WaitForSeconds(delaytime);

		if (EmitEvent != null)
		{
			EmitEvent(gameObject);
		}
		
		if (oblt != null)
		{
			GameObject newOblt = Instantiate(oblt) as GameObject;
			newOblt.transform.position = from;
			// Points the projectile's right axis from the target back to the origin.
			newOblt.transform.right = from - to;
			// The duration is fireRangeMax / obltSpeed, e.g. 4 / 2 = 2 s, for the whole emitRange
			// line.
			TweenPosition tps = TweenPosition.Begin(newOblt, fireRangeMax / obltSpeed, to);
			tps.ResetToBeginning();
			tps.ignoreTimeScale = false;
			//播放发射弩炮音效
			AudioManager.Play(ref audioObject,"ballisa_emit");
			tps.AddOnFinished(() =>
			{
				Destroy(tps.gameObject);
			});
		}
		
		CalculateDamage(false, fireDirections[curFireCount]);
		DoNextFire();
	}

	/// <summary>
	/// If headings remain, the ballista turns to the next one after half the finish animation time
	/// (0.825 s for a strike, 0.6 s otherwise) and iTween calls NextFire again. Otherwise firing
	/// ends, the lock markers are destroyed and the end event is scheduled after that same half
	/// time.
	/// </summary>
	void DoNextFire()
	{
		curFireCount++;

		if (curFireCount < maxTimes)
		{
			float needtime = mbStrike?1.65f:1.2f; //射击完毕动画时间
			delayShotTime = mbStrike?1.65f:0.65f;
			iTween.RotateTo(ballista, iTween.Hash("rotation", fireDirections[curFireCount], "time", firecycle, "oncomplete", "NextFire", "oncompletetarget", gameObject, "easetype", iTween.EaseType.easeInCubic, "delay", needtime / 2.0f));
		}
		else
		{
			isFiring = false;
			//射击结束

			float needtime = mbStrike?1.65f:1.2f; //射击完毕动画时间
			ClearLockIndicators();
			StartCoroutine(DoFinsihedEvent(needtime / 2));
		}
	}

	/// <summary>
	/// Switches the ActionFSM on this object, if present, to Idle at once, then raises FireEndEvent
	/// after delaytime.
	/// </summary>
	IEnumerator DoFinsihedEvent(float delaytime)
	{
		ActionFSM fsm = gameObject.GetComponent<ActionFSM>();
		if(fsm!=null)
		{
			fsm.DoActionState(ActionFSM.ActionState.Idle);
		}
			
		
		yield return new WaitForSeconds(delaytime);
		if (FireEndEvent != null)
		{
			FireEndEvent(gameObject);
		}
	}

	/// <summary>
	/// Walks up to fireRangeMax hexes from gridIdx along the heading's edge direction and raises
	/// HitEvent from step fireRangeMin on. start moves only when a neighbour exists and a HitEvent
	/// handler is set; otherwise later steps look up from the same node again.
	/// </summary>
	void CalculateDamage(bool logic, Vector3 fireDirc)
	{
		int start = this.gridIdx;
		for (int i = 1; i <= this.fireRangeMax; i++)
		{
			PlaneHexMap.NodeEdgeDir dir = GetEdgeDir(fireDirc.y);

			PlaneHexMap.HexNode next = WorldUtil.GetHexNode(start, dir);
			if (next != null)
			{
				if (HitEvent != null)
				{
					if (i >= this.fireRangeMin)
					{
						// Example: with fireRangeMin 2, step 4 gives level 3.
						int level = (i - this.fireRangeMin) + 1;
						// Example: with obltSpeed 2, step 3 is hit after 1.5 s.
						float delay = i / obltSpeed;
						HitEvent(gameObject, next.Index(), level, delay, logic);
					}

					start = next.Index();
				}
			}
		}
	}

	private void ClearLockIndicators()
	{
		for (int i = 0; i != lockInds.Count; ++i)
		{
			Destroy(lockInds[i]);
		}
	}

	/// <summary>
	/// Places a lock marker at lockIndOffset times the aim vector from the ballista, facing along
	/// it, and keeps it so ClearLockIndicators can destroy it.
	/// </summary>
	private void CreateLockIndicator(Vector3 forward)
	{
		GameObject o = Instantiate(lockIndPrefab) as GameObject;
		o.transform.localScale = Vector3.one * 0.4f;
		o.transform.position = forward * lockIndOffset + ballista.transform.position;
		o.transform.forward = forward;
		lockInds.Add(o);
	}


	private void HideAttackRange()
	{
		//range
		if (rangeInds == null) return;
		for (int i = 0; i < rangeInds.Length; ++i)
		{
			if (rangeInds[i] != null)
			{
				// Resets each highlight's rotation to identity as it is hidden.
				rangeInds[i].transform.rotation = Quaternion.Euler(0, 0, 0);
				rangeInds[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Does the same walk as CalculateDamage, but moves one highlight per level instead of raising
	/// events, and advances whenever a neighbour exists. It hides everything first so a previous
	/// sector leaves nothing lit.
	/// </summary>
	private void ShowAttackRang(Vector3 euler)
	{
		HideAttackRange();

		int start = this.gridIdx;
		for (int i = 1; i <= this.fireRangeMax; ++i)
		{
			PlaneHexMap.NodeEdgeDir dir = GetEdgeDir(euler.y);

			PlaneHexMap.HexNode next = WorldUtil.GetHexNode(start, dir);
			if (next != null)
			{
				if (i >= this.fireRangeMin)
				{
					int level = (i - this.fireRangeMin) + 1;
					IndicateGrid(gameObject, next.Index(), level);
				}
				start = next.Index();
			}
		}
	}

	void IndicateGrid(GameObject o, int grid, int level)
	{
		PlaneHexMap.HexNode node = WorldUtil.GetHexNode(grid);
		if (level - 1 < rangeInds.Length && rangeInds[level - 1] != null)
		{
			// The node's 2D world position uses y for world Z; highlights sit at height -0.09.
			rangeInds[level - 1].transform.position = new Vector3(node.GetWorldPos().x, -0.09f, node.GetWorldPos().y);
			rangeInds[level - 1].SetActive(true);
		}
	}

	/// <summary>
	/// Maps a heading to a hex edge: [30,90) gives Left, [90,150) gives UpLeft, and so on in 60°
	/// steps up to [330,390), which gives LeftDown. Anything below 30 or from 390 up returns Count.
	/// The outputs of AmendEuler, 30 through 330, all fall in the first six ranges.
	/// </summary>
	private static PlaneHexMap.NodeEdgeDir GetEdgeDir(float angle)
	{
		int idx = Mathf.FloorToInt((angle - 30) / 60);
		switch (idx)
		{
			case 0: return PlaneHexMap.NodeEdgeDir.Left;
			case 1: return PlaneHexMap.NodeEdgeDir.UpLeft;
			case 2: return PlaneHexMap.NodeEdgeDir.RightUp;
			case 3: return PlaneHexMap.NodeEdgeDir.Right;
			case 4: return PlaneHexMap.NodeEdgeDir.DownRight;
			case 5: return PlaneHexMap.NodeEdgeDir.LeftDown;
			default: return PlaneHexMap.NodeEdgeDir.Count;
		}
	}

	/// <summary>
	/// Returns the unit vector at the centre of the direction's 60° sector; for example, (1,0,1) is
	/// at 45°, falls in sector 0 and becomes the 30° vector (0.5, 0, 0.866).
	/// </summary>
	Vector3 AmendDirection(Vector3 dir)
	{
		float angle = Vector3.Angle(Vector3.forward, dir);
		if (dir.x < 0)
		{
			angle = 360 - angle;
		}
		else if (dir.x == 0)
		{
			if (dir.z > 0)
			{
				angle = 0;
			}
			else
			{
				angle = 180;
			}
		}

		int idx = Mathf.FloorToInt(angle / 60);
		float newangle = 60 * idx + 30;
		Quaternion rot = Quaternion.AngleAxis(newangle, Vector3.up);
		return (rot * Vector3.forward).normalized;
	}

	/// <summary>
	/// Snaps y to the centre of its 60° sector and keeps x and z: 100 becomes 90, 0 becomes 30 and
	/// 359 becomes 330. A negative y gives idx -1 and returns -30.
	/// </summary>
	public static Vector3 AmendEuler(Vector3 euler)
	{
		int idx = Mathf.FloorToInt(euler.y / 60);
		float newangle = 60 * idx + 30;
		return new Vector3(euler.x, newangle, euler.z);
	}

	/// <summary>
	/// Returns a clockwise Y heading from +Z in [0,360). Vector3.Angle is unsigned, so vectors with
	/// negative x are mirrored; for example, (-1,0,1) gives 45 and then 315.
	/// </summary>
	public static Vector3 GetEulerByDir(Vector3 dir)
	{
		float angle = Vector3.Angle(Vector3.forward, dir);
		if (dir.x < 0)
		{
			angle = 360 - angle;
		}
		else if (dir.x == 0)
		{
			if (dir.z > 0)
			{
				angle = 0;
			}
			else
			{
				angle = 180;
			}
		}
		return new Vector3(0, angle, 0);
	}
}
