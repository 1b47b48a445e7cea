/*
 * Represents one soldier model: Create spawns its transform from the scene pool, caches the
 * controller, action FSM and UI control found on it, and links the controller back. Each
 * Do...State method builds a new state object and hands it to the SoldierStateMachine. It skips
 * when the soldier is already in that state or dead, and Hurt also skips while the soldier is
 * striking or, as an attacker, attacking. Other methods forward looks, sounds, hurt values and
 * highlight effects to the transform and cached components, most of them doing nothing when the
 * component is missing.
 */
using System.Collections.Generic;
using UnityEngine;

public class Soldier
{
    protected int _insID = 0;
    public int insID { get { return _insID; } }
    
    protected float _height = 1f;
    public float height { get { return _height; } }

    protected Vector3 _offset = Vector3.zero;
    public Vector3 offset { get { return _offset; } }

    protected Transform _trans = null;
    public Transform trans { get { return _trans; } }

	protected ArmyUnit _parent = null;
	public ArmyUnit parent { get { return _parent; } }

    protected ActionFSM _actionFSM = null;
    public ActionFSM actionFSM { get { return _actionFSM; } }

    protected SoldierController _controller = null;
    public SoldierController controller { get { return _controller; } }

    protected SoldierModelUIControl _muicontroller = null;
    public SoldierModelUIControl muicontroller { get { return _muicontroller; } }

    protected SoldierStateMachine _stateMachine = null;
    public SoldierStateMachine stateMachine { get { return _stateMachine; } }

	/// <summary>
	/// Excludes the soldier from Director3D's live list, while bReadyforDeath below only removes it
	/// from the not-ready list and from GetChildAtIndex(-1).
	/// </summary>
	protected bool _bRealforDeath = false;
	public bool bRealforDeath { get{ return _bRealforDeath; } set{ _bRealforDeath = value; } }

	protected bool _bReadyforDeath = false;
	public bool bReadyforDeath { get{ return _bReadyforDeath; } set{ _bReadyforDeath = value; } }

    /// <summary>
    /// Separate handles let a move sound and another sound be played and stopped independently.
    /// </summary>
    protected AudioObjectEx _audioObject = null;
    protected AudioObjectEx _audioMoveObject = null;
    /// <summary>
    /// Protected so instances come from Create; the state machine is built here and given this
    /// soldier.
    /// </summary>
    protected Soldier( int insID )
    {
        _insID = insID;
        _stateMachine = new SoldierStateMachine(this);
    }

	public static Soldier Create(int insID, int tempID, Quaternion quaternion, Vector3 pos, Vector3 offset, ArmyUnit parent=null)
	{
		// Create needs a non-null parent whose behaviour carries a FightAttribute; its area swap
		// picks the prefab and its army type the height.
		FightAttribute fightAttribute = parent.behavior.GetAttribute<FightAttribute>();

		Soldier soldier = new Soldier(insID);
        soldier._offset = offset;
		soldier._parent = parent;

        soldier._trans = Scene.GetPool().Spawn(ArmyUtil.GetPrefabModleName(tempID, fightAttribute.areaSwap), BattleManager.GetTransform());
		// The model spawns under the battle transform, then gets its world position and local
		// rotation from pos and quaternion.
		soldier._trans.localPosition = Vector3.zero;

        soldier._height = ZentafenUnitTemUtil.GetArmyForzenHeight(fightAttribute.armyType);

		soldier.trans.position = pos;
		soldier.trans.localRotation = quaternion;
		
		// Names the object after its id, e.g. insID 12 gives "s_12".
		soldier.trans.name = "s_"+insID.ToString();
		
		soldier._controller = soldier.trans.gameObject.GetComponent<SoldierController>();
		soldier._actionFSM = soldier.trans.gameObject.GetComponent<ActionFSM>();
		soldier._muicontroller = soldier.trans.gameObject.GetComponentInChildren<SoldierModelUIControl>();
		// The prefab must carry a SoldierController, since SetSoldier is called on it without a
		// check.
		soldier._controller.SetSoldier(soldier);
		
		return soldier;
	}

	public void RefreshPos(Vector3 offset, bool immediately = false)
	{
		// The offset is stored either way; the transform moves only when immediately is true, to
		// the behaviour's position plus offset.
		_offset = offset;
        if (immediately && parent != null && parent.behavior != null && trans != null)
		{
			trans.position = parent.behavior.transform.position + offset;
		}
	}

	public void LookAt(Vector3 target)
	{
		if(trans != null)
		{
			trans.LookAt(target);
		}
	}

	public void LookAt(Transform target)
	{
		if(trans != null)
		{
			trans.LookAt(target);
		}
	}

    public void PlaySound(string audioID, float delaytime = 0f, bool isMoving = false)
    {
        if (isMoving)
        {
            // Passed by ref, so the field keeps whatever handle AudioManager.Play leaves in it for
            // a later StopSound.
            AudioManager.Play(ref _audioMoveObject, audioID, null, delaytime, true); 
        }
        else {
            AudioManager.Play(ref _audioObject, audioID, null, delaytime, true); 
        }
    }

	public void StopSound(bool isMoving=false)
    {
        if (isMoving)
        {
            AudioManager.Stop(_audioMoveObject);
        }
        else
        {
            AudioManager.Stop(_audioObject);
        }
	}

	public void AddHurtValue( int value )
	{
		_controller.AddHurtValue( value);
	}

	public int GetHurtValue()
	{
		// Without a controller the hurt value reads as 0, and ClearHurtVal does nothing.
		int v = _controller != null ? _controller.GetHurtValue() :0;
		return v;
	}

	public void ClearHurtVal()
	{
		if (_controller != null)
			_controller.ClearHurtVal();
	}
	
	public void SetShadowActive( bool active )
	{
		if (_controller != null)
			_controller.mShadowTrans.gameObject.SetActive(active);
	}

	public void Splash(bool splash, float val=50)
	{
		// Always uses a fixed mid-grey colour, and passes val through as given.
		if (_muicontroller != null)
			_muicontroller.Splash( splash, new Color(0.512f, 0.512f, 0.512f, 1f), val );
    }

    public void OutRimSplashClose()
    {
        if (null == _muicontroller)
            return;
        _muicontroller.OutRimSplashClose();
    }

    public void OutRimSplash(Color mc, Color rc, Color bc, float stength, float radius)
    {
        if (null == _muicontroller)
            return;
        _muicontroller.OutRimSplash(mc, rc, bc,stength,radius);
    }

    public void DoIdleExState(float delaytime = 0f, ActionCallbackHandler func = null)
    {
        if (_stateMachine != null)
        {
            SIdleExState idleExState = new SIdleExState(delaytime);
            _stateMachine.SetCurrentState(idleExState);
            // After the army type's idle time, the coroutine run through a Task on the controller
            // calls func with this soldier; delaytime only goes to the state.
            Task newTask = new Task(_controller, WaitforIdleExOver(BattleUtil.GetIdleTime( parent.behavior.GetAttribute<FightAttribute>().armyType), func), false, true);
        }
    }

    private System.Collections.IEnumerator WaitforIdleExOver(float delay, ActionCallbackHandler func)
    {
        yield return new WaitForSeconds(delay);
        if (func != null)
        {
            func(this);
            func = null;
        }
    }

	public void DoIdleState(float delaytime=0f)
	{
		if(_stateMachine != null)
		{
			// Skips when already idle or dead, so repeated calls do not restart the idle state.
			if(_stateMachine.currentState == null || (_stateMachine.currentState != null && _stateMachine.currentState.state != SoldierState.IDLE))
			{
				if(IsDeathState())
				{
					return;
				}

				SIdleState idleState = new SIdleState(delaytime);
				_stateMachine.SetCurrentState( idleState);
			}
		}
	}

    public bool IsIdle()
    {
        // Counts both IDLE and IDLEEX, and expects a current state to exist once the machine does.
        return stateMachine != null && ( stateMachine.currentState.state == SoldierState.IDLE || stateMachine.currentState.state == SoldierState.IDLEEX);
    }

	public void DoHurtState(float delaytime=0f)
	{
		if(_stateMachine != null)
		{
            if (_stateMachine.currentState == null || (_stateMachine.currentState != null && _stateMachine.currentState.state != SoldierState.HURTED))
			{
                // Hurt never interrupts death or a strike, nor an attacker's ATTACK state.
                if (IsDeathState() || (_stateMachine.currentState != null && _stateMachine.currentState.state == SoldierState.STRIKE))
				{
					return;
				}

				if(_stateMachine.currentState != null && _stateMachine.currentState.state == SoldierState.STRIKE)
				{
					return ;
				}

				if(controller.isAttacker && _stateMachine.currentState != null && _stateMachine.currentState.state == SoldierState.ATTACK)
				{
					return ;
				}

				SHurtedState hurtState = new SHurtedState(delaytime);
				_stateMachine.SetCurrentState(hurtState);
			}
		}
	}

    public bool IsDefenced()
    {
        return _stateMachine != null && _stateMachine.currentState.state == SoldierState.DEFENCE;
    }

    public void DoDefenceState(float delaytime = 0f)
    {
        if (_stateMachine != null)
        {
            if (_stateMachine.currentState == null || (_stateMachine.currentState != null && _stateMachine.currentState.state != SoldierState.DEFENCE ))
            {
                SDefenceState defenceState = new SDefenceState(delaytime);
                _stateMachine.SetCurrentState(defenceState);
            }
        }
    }

    public bool IsDeathState()
    {
        return _stateMachine.currentState != null && stateMachine.currentState.state == SoldierState.DEATH;
    }

	public void DoDeathState(float delaytime=0f)
	{
		if(_stateMachine != null)
		{
			if(_stateMachine.currentState == null || (_stateMachine.currentState != null && _stateMachine.currentState.state != SoldierState.DEATH))
			{
                if (IsDeathState())
                {
                    return;
                }

				SDeathState deathState = new SDeathState(delaytime);
				_stateMachine.SetCurrentState(deathState);
			}
		}
	}
    
	public void DoMoveState(float delaytime=0f)
	{
		if(_stateMachine != null)
		{
			if(_stateMachine.currentState == null || (_stateMachine.currentState != null && _stateMachine.currentState.state != SoldierState.MOVING))
			{
				if(IsDeathState())
				{
					return;
				}
				
				SMovingState movingState = new SMovingState(delaytime);
				_stateMachine.SetCurrentState(movingState);
			}
		}
	}

    public void DoAttackState(float delaytime, bool bStrike)
    {
        if (_stateMachine != null)
        {
            // A strike replaces any state but STRIKE, and a plain attack any state but ATTACK;
            // e.g. in ATTACK, bStrike true switches to a strike while bStrike false is skipped.
            if (_stateMachine.currentState == null || (_stateMachine.currentState != null && !bStrike && _stateMachine.currentState.state != SoldierState.ATTACK) || (bStrike && _stateMachine.currentState.state != SoldierState.STRIKE))
            {
                if (IsDeathState())
                {
                    return;
                }

                SAttackState attackstate = new SAttackState(delaytime, bStrike);
                _stateMachine.SetCurrentState(attackstate);
            }
        }
    }

    public bool IsMayHasAttackedIdle()
    {
        // True in IDLE, IDLEEX or DEFENCE.
        return IsIdle() || IsDefenced();
    }

    public void DoErectAttack( float delaytime, bool bStrike, ActionCallbackHandler func = null)
    {
        if (_controller != null)
        {
            _controller.DoErectAttack(delaytime, bStrike, func);
        }
    }

    public void DoAttackFacility(BaseBehavior behavior, ActionCallbackHandler func, bool bStrike, float delaytime = 0f)
    {
        // Faces the building's position shifted by this soldier's own offset before handing the
        // attack to the controller.
        Vector3 v3 = behavior.transform.position + offset;
        trans.LookAt(v3);
        _controller.DoAttackFacility(behavior, delaytime, bStrike, func);
    }

    public void RecoverStatus()
    {
        // Only soldiers with neither death flag are reset to idle and normal animation speed
        // before the controller recovers.
        if (!bReadyforDeath && !bRealforDeath)
        {
             DoIdleState(0f);
             _actionFSM.SetAnimSpeed(actionFSM.normalAnimSpeed);
             _controller.RecoverStatus();
        }
    }
}
