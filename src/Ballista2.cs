/*
 * Implements a drag-to-aim ballista. After DoLoadReadyStatus erects it, a press on the drag arrow,
 * or on a hex holding a Nuche unit, arms aiming. Dragging pulls the arrow back from the model and
 * turns the model, and releasing sends the locked direction and the highlighted hex indices to
 * XCommandBuilder. While aiming, the pull length sets how many hexes along a snapped hex direction
 * are highlighted and collected into lstTargetIdx. Once the command is accepted, DoStartingAttack
 * turns the model to the locked yaw, and DoBallisa2AttackPerfrom launches a NujianShooting
 * projectile at the last target hex. Progress is reported through settable callbacks, one handler
 * per event.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ballista2 : MonoBehaviour ,ITouchHandle {

	#region control variables
	
	public float moveTimeSpeed=1f;//时间
	/// <summary>
	/// Drag distance is clamped to 0.3 below this value, and a pull that reaches the clamp is
	/// recorded as this full value.
	/// </summary>
	public float maxMagitude = 1.1f;//最大速度
	/// <summary>
	/// Pull length per highlighted hex: ShowAttackRangeIndicator divides the pull by this value and
	/// floors the result.
	/// </summary>
	public float segMagitude = 0.2f;//建议速度间隔
	public int minAttackRange = 1;
	/// <summary>
	/// Caps how many indicators are placed, together with the number of indicator materials.
	/// </summary>
	public int maxAttackRange = 4;
	public float delayTime1 = 0.35f;
	public float delayTime2 = 1f;
	/// <summary>
	/// Added to both the launch point and the target point of the projectile.
	/// </summary>
	public Vector3 nujiaShootingOffset = new Vector3(0f,0f,0f);

	public float lineWidth = 0.1f;

	#endregion

	#region user unit variables

	public GameObject shootJianPrefab;
	/// <summary>
	/// One range indicator is created per material, so this count also caps the highlighted hexes.
	/// </summary>
	public List<Material> lstAttackRanIndicatorMaterials = new List<Material>();
	/// <summary>
	/// Pull length from the last drag, in world units; below 0.1 no target hexes are kept.
	/// </summary>
	private float curMagitude;
	public Color lineColor;
	public Material lineMaterial;
	public Transform lHPoint;
	public Transform rHpoint;
	public Transform dragNujianInitPos;
	public Transform tranIndirection;
	public GameObject attackRanIndicatorPrefab;
	public GameObject dragJianPrefab;
	private GameObject dragJianObj;
	private GameObject dragJianTailObj;
	private List<GameObject> lstAttackRanIndicator = new List<GameObject>();
	private LineRenderer lineRender;
	/// <summary>
	/// True between DoLoadReadyStatus and DoUnLoadReadyStatus; dragging and the hex-based press
	/// check both require it.
	/// </summary>
	private bool bErected;
	/// <summary>
	/// Set by a qualifying press and cleared on release; only while it is set do drags aim and a
	/// release attempt the attack.
	/// </summary>
	private bool bReadyforShooting;
	/// <summary>
	/// Normalized vector from the touch point to the ballista, i.e. opposite to the pull; it is
	/// also sent with the attack command.
	/// </summary>
	private Vector3 direction = Vector3.zero;
	private Vector3 lastKnownPos = Vector3.zero;
	/// <summary>
	/// Snapped Euler angles from BallistaCalUtil.AmendEuler; its y is the yaw the model turns to
	/// before firing.
	/// </summary>
	private Vector3 lastLockEuler = Vector3.zero;
	private Vector3 transCachePos = Vector3.zero;
	private Vector3 transNujianCachePos = Vector3.zero;
	private Vector3 ranIndiCachePos = Vector3.zero;
	private AudioObjectEx audioObject;
	/// <summary>
	/// -1 means no aim has been computed yet, which forces the next indicator refresh to rebuild
	/// the targets.
	/// </summary>
	private int lastLockAttackAngle = -1;
	private int lastLockAttackMaxRange = -1;
	/// <summary>
	/// Counts performs since the last DoStartingAttack, so the shot fires at most once per start.
	/// </summary>
	private int _attackCounter = 0;
	
	/// <summary>
	/// Hex indices of the highlighted cells along the aim line, with -1 for cells off the map.
	/// </summary>
	private List<int> lstTargetIdx = new List<int>();
	// a flag prevent repeating attack+performance
	private bool _isPlayingAttack = false;
	private int curPosIdx = 0;
	private int unitID;
	private bool bStrikeAttack;
	private List<Ballista2AtomAttack> lstAtomAttacks;
	
	#endregion
	
	#region event handler
	
	private event OnBallisaAttackStartDelegate ballisaAttackStartCallback;
	private event OnBallisaAttackFinishedDelegate ballisaAttackFinishCallback;
	private event OnBallisaAttackStartFailue ballsiaAttackStartFailedCallback;
	private event OnBallisaHitTargetDelegate ballisaHitTargetCallback;
	private event EventDelegate.Callback ballisaOnRotateAnimationFinishedCallback;
	
	public event OnVoidHandler _hookTouchClickHandler;
	
	#endregion
	
	/// <summary>
	/// Set when an attack starts and cleared when it finishes, either through
	/// OnBallisaAttackFinished or the projectile's finish callback.
	/// </summary>
	private bool doing = false;
	
	#region UNITY native function
	// Use this for initialization

	void Start () 
	{
		// The line renderer and the hidden indicators are created once here and reused on every
		// aim.
		CreateLineRender();
		CreateInitAttackIndicator();
	}

	void OnDestroy()
	{
		DestroyAttackRanIndicator();
	}

	#endregion

	#region public ballsita attack status control
	
	public void DoLoadReadyStatus ()
	{
		// Repeated calls while already erected do nothing.
		if(!bErected)
		{
			bErected = true;

			lstTargetIdx.Clear();
			
			// The ballista's own hex, taken from its x/z position and used as the start of the
			// indicator line.
			curPosIdx = WorldCoordUtil.GetBelongsHexNode(new Vector2(transform.position.x, transform.position.z)).Index();
	
			LoadLineAndArrowStatus();
			RefreshIndirectionArrow();

			DrawLines();

			AudioManager.Play(ref audioObject,ArmyUtil.GetErectSound(CArmyType.Toushiche));
		}
	}

	public bool isPlayingAttack
	{
		get { return _isPlayingAttack; }
		set { _isPlayingAttack = value; }
	}

	public bool isDoing
	{
		get {return doing;}
		set {doing = value;}
	}

	public void DoUnLoadReadyStatus()
	{
		bErected = false;

		lstTargetIdx.Clear();

		bReadyforShooting = false;
		
		// Resetting the locks to -1 makes the first drag after the next erect rebuild the target
		// list.
		lastLockAttackAngle = -1;
		
		lastLockAttackMaxRange = -1;

		HideAttackRange();

		UnloadingLineAndArrowStatus();

		UnLoadIndirectionArrow();

		HideAttackRangeIndicator();
		
		// Touch input is handed to a fresh BattleTouchHandler.
		TouchManager.Instance.SetTouchHandle(new BattleTouchHandler());
	}

	public void DoStartingAttack(Vector3 direction,Vector3 lockDir,List<Ballista2AtomAttack> lstAtoms, bool bStrikeAttack)
	{
		this.direction = direction;
        this.lastLockEuler = lockDir;
		this.lstAtomAttacks = lstAtoms;
		this.bStrikeAttack = bStrikeAttack;
		this._attackCounter = 0;
		isDoing = true;
		// If the model already faces the locked yaw, the rotate-finished and started callbacks
		// fire inside this call.
		RotateToTargetAngerAnimation();

		// With no rotate-finished callback the attack runs right away; otherwise this method does
		// not perform it.
		if(ballisaOnRotateAnimationFinishedCallback == null)
		{
			DoBallisa2AttackPerfrom();
		}
	}

	public void DoBallisa2AttackPerfrom()
	{
		// Only the first call after DoStartingAttack performs; later calls return at once.
		if (_attackCounter >= 1) {
			return;
		} else {
			_attackCounter++;
		}

		isPlayingAttack = true;

		InternalDoAttackPerform();

		// The list is cleared after the perform; NujianShooting was already handed it, and the
		// next DoStartingAttack must supply a new one.
		lstAtomAttacks = null;
	}

	private void InternalDoAttackPerform()
	{
		// No atoms means no projectile, so the finish path runs at once.
		if(lstAtomAttacks == null || lstAtomAttacks.Count == 0)
		{
			OnBallisaAttackFinished();
			return;
		}

		float delayT = bStrikeAttack ? delayTime2 : delayTime1;
		//弩车发射音效
		AudioManager.Play(ref audioObject,ArmyUtil.GetAttackSound(CArmyType.Nuche));

		// The projectile aims at the last atom's hex; the hex world position is 2D, its y maps to
		// world z, and the height stays at the ballista's.
		PlaneHexMap.HexNode node = WorldUtil.GetHexNode(lstAtomAttacks[lstAtomAttacks.Count-1].idx);
		Vector3 startPos = transform.position + nujiaShootingOffset;
		Vector3 endPos = new Vector3(node.GetWorldPos().x,transform.position.y,node.GetWorldPos().y) + nujiaShootingOffset;
		GameObject go = Instantiate(shootJianPrefab) as GameObject;
		go.transform.position = startPos;
		// The projectile's right axis points from the target back toward the launch point.
		go.transform.right = startPos - endPos;
		NujianShooting nujianShooting = go.AddComponent<NujianShooting>() as NujianShooting;
		// The finish lambda does the same work as OnBallisaAttackFinished: clear isDoing, then
		// raise the finish callback.
		nujianShooting.DoPlay(unitID,startPos, endPos, moveTimeSpeed, delayT, lstAtomAttacks, ballisaHitTargetCallback, () =>
		                      {
					isDoing = false;
                    if (ballisaAttackFinishCallback != null)
                    {
                        ballisaAttackFinishCallback();
                    }
          
		});
	}

	public void SetBelongUnit(int unitID)
	{
		this.unitID = unitID;
	}

	public void SetAttackRange(int min,int max)
	{
		this.minAttackRange = min;
		this.maxAttackRange = max;
	}


	#endregion

	#region public ballista attack callback function
	
	/// <summary>
	/// Each setter replaces the previous handler rather than adding to it.
	/// </summary>
	public void SetBallisaAttackStartedCallback(OnBallisaAttackStartDelegate startFunc)
	{
		this.ballisaAttackStartCallback = startFunc;
	}
	
	public void SetBallisaAttackFinishedCallback(OnBallisaAttackFinishedDelegate finishFunc)
	{
		this.ballisaAttackFinishCallback = finishFunc;
	}
	
	public void SetBallisaAttackStartFailedCallback(OnBallisaAttackStartFailue func)
	{
		this.ballsiaAttackStartFailedCallback = func;
	}
	
	public void SetBallisaHitTargetCallback(OnBallisaHitTargetDelegate func)
	{
		this.ballisaHitTargetCallback = func;
	}
	
	public void SetBallisaRotateAnimationFinishedCallback(EventDelegate.Callback func)
	{
		this.ballisaOnRotateAnimationFinishedCallback = func;
	}
	#endregion

	#region customer callback
	

	
	public void OnBallisaAttackStarted()
	{
		if(ballisaAttackStartCallback != null)
		{
			ballisaAttackStartCallback();  
		}  
	}
	
	public void OnBallisaAttackFinished()
	{
		isDoing = false;
		if(ballisaAttackFinishCallback != null)
		{
			ballisaAttackFinishCallback();
		}
	}
	
	public void OnBallisaAttackStartFailed()
	{
		isPlayingAttack = true;
		if(ballsiaAttackStartFailedCallback != null)
		{
			ballsiaAttackStartFailedCallback();
		}
	}
	
	public void OnBallisaAttackHitTarget(Ballista2AtomAttack atomAttack)
	{
		if(ballisaHitTargetCallback != null)
		{
			ballisaHitTargetCallback(atomAttack);
		}
	}

	public void OnBallisaAttackRotateAnimationFinished()
	{
		if(ballisaOnRotateAnimationFinishedCallback != null)
		{
			ballisaOnRotateAnimationFinishedCallback();
		}  
	}

	#endregion
	
	#region touch ballista

	public void OnClick ()
	{
		if(_hookTouchClickHandler != null)
			_hookTouchClickHandler();
	}

	public void OnDoubleClick ()
	{
	}

	public void OnDragStart ()
	{
	}

	public void OnDragEnd ()
	{
	}

	public void OnLongPress ()
	{
	}

	public void OnDrag (Vector2 delta)
	{
		DoOnDrag(delta);
	}

	public void OnPress (bool isPress)
	{
		if(isPress)
		{
			DoPressDown();
		}
		else
		{
			DoPressUp();
		}
	}

	void DoOnDrag (Vector2 delta)
	{
		// Drags are ignored unless the ballista is erected and a press armed it.
		if(bErected && bReadyforShooting )
		{
			//the onDrag must in the front of pressUp  
			GuideBallistaDragHandler.SetGuideNujianDragFinished(true);
			
			Vector3 lastDirection = direction;
			lastKnownPos = TouchManager.GetTouchPosVec3(UICamera.currentTouch.pos);
			// The direction runs from the touch toward the ballista, so pulling back aims the shot
			// the opposite way.
			direction = (this.transform.position - lastKnownPos);
			direction.Normalize();
			
			// Worked example with defaults: distance 0.5 stays 0.5; distance 1.4 clamps to 0.8,
			// which the next line records as 1.1, giving floor(1.1/0.2) = 5 hexes before the
			// maxAttackRange cap of 4.
			float curMagitudes = Mathf.Min(Vector3.Distance(this.transform.position, lastKnownPos), maxMagitude - 0.3f);  
			Vector3 curMagtitudeV = -direction * curMagitudes;

            this.curMagitude = curMagitudes == (maxMagitude - 0.3f) ? maxMagitude : curMagitudes;

            // The arrow follows the pull on x/z but keeps its own height.
            this.transNujianCachePos.Set(this.transform.position.x + curMagtitudeV.x,
                                    this.dragJianObj.transform.position.y,
                                    this.transform.position.z + curMagtitudeV.z);
			
            this.dragJianObj.transform.position = this.transNujianCachePos;

			DrawLines();
			RefreshIndirectionArrow();
			ShowAttackRangeIndicator();
			
			// Rotation and the operate sound happen only when the direction actually changed.
			if(direction != lastDirection)
			{
				DoModelRotation(direction);
				AudioManager.Play(ref audioObject,ArmyUtil.GetCatapultOprtSound());//弩车操作音效
			}
		}
	}

	private void RefreshIndirectionArrow()
	{
		if(!tranIndirection.gameObject.activeInHierarchy)
		{
			tranIndirection.gameObject.SetActive(true);
		}
	}

	private void UnLoadIndirectionArrow()
	{
		if(tranIndirection.gameObject.activeInHierarchy)
		{
			tranIndirection.gameObject.SetActive(false);
		}
	}

	private void DoPressDown()
	{
		// A press counts when it lands on the drag arrow, matched by name, or, once erected, on a
		// hex whose army is a Nuche.
		if(UICamera.currentTouch.current != null && dragJianObj != null)
		{
			GameObject curObj = UICamera.currentTouch.current.gameObject;
            if (curObj != null && curObj.name == dragJianObj.name)
			{
				bReadyforShooting = true;
			}
			else if(bErected)
            {
                Vector3 vecPos = TouchManager.GetTouchPosVec3(UICamera.currentTouch.pos);
                PlaneHexMap.HexNode touchNode = WorldCoordUtil.GetBelongsHexNode(new Vector2(vecPos.x,vecPos.z));
                if(touchNode != null)
                {
                    int armyId = PlaneHexMap.WorldArmyUtil.GetArmyID(touchNode);
                    ArmyUnit curArmyUnit = HubDataUtil.Get_ArmyUnit(armyId);
                    if(curArmyUnit != null)
					{
						FightAttribute fightAttr = curArmyUnit.behavior.GetAttribute<FightAttribute>();
						if (fightAttr.armyType == CArmyType.Nuche)
						{
							bReadyforShooting = true;
                        }
                    }
                }
            }
        }
		// The filter lambda reads bReadyforShooting each time it is invoked, so it reflects later
		// changes, including the reset on release.
		ViewController.GlobalTouchFilter = () => {
			return bReadyforShooting; };
	}
	
	private void DoPressUp()
	{
		// Only an armed press computes the attack, and the UI event mask is then set to UI.
		if(bReadyforShooting)
		{
			OnBallisaAttackCaculate();
			TouchManager.Instance.SetUICameraEventMask("UI");
		}

		GuideBallistaDragHandler.SetGuideDragOnPressFinished(true);
		// Readiness is cleared on every release.
		bReadyforShooting = false;
	}

    private void OnBallisaAttackCaculate()
	{
		bool bTargetAttackable = IsTargetDataValid();
		if(bTargetAttackable)
		{
			// Indices pass through FilterBallista2AttackableTargetIdx before the command; if
			// MakeBallista2Attack returns true, the aim state is torn down.
			List<int> lstValidTargets = BallistaCalUtil.FilterBallista2AttackableTargetIdx(lstTargetIdx);
			if(XCommandBuilder.Instance().MakeBallista2Attack(this.unitID,direction,lastLockEuler,lstValidTargets))
			{
				DoUnLoadReadyStatus ();
				return ;
			}
		}

		// Reached when no target is valid or the command was refused.
		OnAttackStartforCaculateError();
	}

	private bool IsTargetDataValid()
	{
		bool bTargetAttackable = false;
		// True when at least one entry is not -1; an empty list is invalid.
		if(lstTargetIdx != null && lstTargetIdx.Count > 0)
		{			
			for(int i = 0; i < lstTargetIdx.Count ; i ++)
			{
                if (lstTargetIdx[i] != -1)
				{
					bTargetAttackable = true;
					break;
				}
			}
		}
        return bTargetAttackable;
    }
    
    private void OnAttackStartforCaculateError()
	{
        // The error path unloads aiming, reopens the unit's move range and operate panel, then
        // reports the failure.
        this.DoUnLoadReadyStatus();
        this.ShowOperationPanel();
        this.OnBallisaAttackStartFailed();
    }
    
    void ShowOperationPanel()
	{
		ArmyUnit armyUnit=HubDataUtil.Get_ArmyUnit(this.unitID);
		if(armyUnit!=null && armyUnit.behavior !=null)
		{
            armyUnit.behavior.ShowMoveRange();
            ArmyOperatePanel.ShowPanel(armyUnit.behavior, true);
		}
	}
	#endregion
	
	#region private method calculacate

	private void CreateLineRender()
	{
		this.lineRender = gameObject.AddComponent<LineRenderer>();     
		// The color goes to the renderer's current material; if lineMaterial is set, it replaces
		// that material.
		this.lineRender.renderer.material.color = lineColor;
		this.lineRender.SetWidth(lineWidth, lineWidth);
		// Three vertices: left anchor, arrow tail and right anchor, as DrawLines fills them.
		this.lineRender.SetVertexCount(3);
		this.lineRender.enabled = false;
		if(this.lineMaterial != null)
		{
			this.lineRender.renderer.material = lineMaterial;
		}
	}

	private void CreateInitAttackIndicator()
	{
		for(int i = 0 ; i < lstAttackRanIndicatorMaterials.Count ; i ++)
		{
			GameObject go = Instantiate (attackRanIndicatorPrefab) as GameObject;
			go.transform.renderer.material = lstAttackRanIndicatorMaterials[i];
			go.SetActive(false);
			lstAttackRanIndicator.Add(go);
		}
	}

	private void DestroyAttackRanIndicator()
	{
		for(int i = 0 ; i < lstAttackRanIndicator.Count ; i ++)
		{
			GameObject go = lstAttackRanIndicator[i];
			if(go != null)
			{
				Destroy(go);
			}
		}
	}
	
	private void LoadLineAndArrowStatus()
	{
		
		// The arrow is instantiated only when missing; its child 0 is the tail the line passes
		// through.
		if(dragJianObj == null)
		{
			dragJianObj = Instantiate (dragJianPrefab) as GameObject;
			dragJianTailObj = dragJianObj.transform.GetChild(0).gameObject;
		}

		dragJianObj.transform.position = dragNujianInitPos.transform.position;
		
		transCachePos = new Vector3(this.transform.position.x,
		                     dragJianObj.transform.position.y,
		                     this.transform.position.z);
		// Points the arrow's right axis from the ballista's center, at the arrow's height, out to
		// the start position.
		dragJianObj.transform.right = dragNujianInitPos.transform.position-transCachePos;
	}

	private void UnloadingLineAndArrowStatus()
	{
		if(this.lineRender != null)
		{
			this.lineRender.enabled = false;
		}
		// Destroying the arrow also destroys its tail child; once destruction completes, the field
		// compares equal to null, so a later load instantiates a fresh arrow.
		Destroy(dragJianObj);
	}
	
	private void DrawLines()
	{
		// The line is drawn only when a tail exists.
		if(this.dragJianTailObj != null)
		{
			this.lineRender.enabled = true;
			
			lineRender.SetPosition(0, lHPoint.transform.position);
			lineRender.SetPosition(1, dragJianTailObj.transform.position);
			lineRender.SetPosition(2, rHpoint.transform.position);
		}
	}

	private void DoModelRotation(Vector3 direc)
	{
		Vector3 newDir = Vector3.zero;
		newDir.Set(direc.x,0f,direc.z);
		transform.forward = newDir;
		// Re-aims the arrow from the ballista center to its tail after the model turns.
		dragJianObj.transform.right = dragJianTailObj.transform.position - transCachePos;
	}

	private void ShowAttackRangeIndicator()
	{
		if(lstAttackRanIndicator != null)
		{
			// Under 0.1 of pull, the targets are cleared and all indicators hidden.
			if(this.curMagitude >= 0.1f)
			{
				int curIndex = this.curPosIdx;
				HoneyComb.Vector3i hexC = HoneyComb.HexCoordinates.GetHexCoordAt(this.transform.position);

				// Example: a pull of 0.65 with segMagitude 0.2 floors to 3; since cells with i <=
				// 3 are shown, four hexes light up if there are enough indicators and
				// maxAttackRange allows it.
				int attackRange = Mathf.FloorToInt(this.curMagitude/this.segMagitude);
				int lockAngle = -1;
				Vector3 lockDir = BallistaCalUtil.AmendEuler(this.direction, ref lockAngle);
				// The target list is rebuilt only when the snapped angle or range changes, so
				// drags within the same snap keep the old list.
				if(lastLockAttackAngle != lockAngle || lastLockAttackMaxRange != attackRange)
				{
					lstTargetIdx.Clear();
					this.lastLockEuler = lockDir;
					this.lastLockAttackAngle = lockAngle;
					this.lastLockAttackMaxRange = attackRange;
					int dir = (int)BallistaCalUtil.GetEdgeDir(lockDir.y);
					for (int i = 0 ; i < lstAttackRanIndicator.Count && i < maxAttackRange; i ++)
					{			 
						bool visible = i <=  attackRange;
						// hexC steps one neighbour along the snapped edge direction before each
						// test, so index 0 is the adjacent hex, not the ballista's own.
						hexC += HoneyComb.HexNeighbors.neighbours[dir];
						if (visible)
						{
							PlaneHexMap.HexNode node = WorldUtil.GetHexNode(hexC);
							if(node != null)
							{
								ranIndiCachePos.Set(node.GetWorldPos().x,
								                    -0.06f,
								                    node.GetWorldPos().y);
								
								lstAttackRanIndicator[i].gameObject.SetActive(true);
								lstAttackRanIndicator[i].transform.position = ranIndiCachePos;
								curIndex = node.Index();
								lstTargetIdx.Add(curIndex);
							}else
							{
								// A visible step off the map records -1, so each position in
								// lstTargetIdx stays aligned with its step.
								lstTargetIdx.Add(-1);
								lstAttackRanIndicator[i].gameObject.SetActive(false);
							}
						}
						else
						{
							lstAttackRanIndicator[i].gameObject.SetActive(false);
						}
					}
                }
			}else
			{
				lstTargetIdx.Clear();
                HideAttackRangeIndicator();
			}
		}
	}
	
	private void HideAttackRangeIndicator()
	{
		if(lstAttackRanIndicator != null)
		{
			for(int i = 0 ; i < lstAttackRanIndicator.Count ; i ++)
			{
				lstAttackRanIndicator[i].gameObject.SetActive(false);
			}
		}
	}
	
	private void RotateToTargetAngerAnimation()
	{		
		Vector3 lastEuler = transform.localRotation.eulerAngles;
		lastEuler.Set(0f,lastEuler.y,0f);
		Vector3 curEuler = new Vector3(0f,lastLockEuler.y,0f);
		// Only yaw is compared, and exactly; equal angles skip the tween and finish at once.
		if(lastEuler.Equals(curEuler))
		{
			OnBallisaRotateAnimationFinshed();
		}
		else
		{
			// The TweenRotation is reused when present and restarted from the beginning with a 0.1
			// s duration.
			TweenRotation twr = (TweenRotation)gameObject.GetComponent<TweenRotation> () as TweenRotation;
			if(twr == null)
			{
				twr = (TweenRotation)gameObject.AddComponent<TweenRotation> () as TweenRotation;
			}
			twr.ResetToBeginning();
			twr.from = lastEuler;
			twr.to = curEuler;
			twr.duration = 0.1f;

			EventDelegate ed = new EventDelegate (new EventDelegate.Callback (OnBallisaRotateAnimationFinshed));
			twr.SetOnFinished (ed);

			twr.PlayForward();
		}
	}

	private void OnBallisaRotateAnimationFinshed()
	{
		OnBallisaAttackRotateAnimationFinished();
		// Rotate-finished is raised before attack-started.
		OnBallisaAttackStarted(); 
	}

	private void HideAttackRange()
	{
		WorldAttackUtil.HideRegion();
	}
	#endregion
}
