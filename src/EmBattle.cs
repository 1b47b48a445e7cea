/*
 * Runs the pre-battle deployment panel. On the battle init event in investigation mode, it builds
 * one row per barrack, or one per own force when there are more forces than barracks, plus one row
 * per support force. The first Normal row becomes the current (Ready) army. SetArmyPosition places
 * rows on hex spawn cells and moves the selection on, and GetForces exports the placed (Fight)
 * rows into attacker_forces. The Status values drive the flow: Normal becomes Ready when selected
 * and Fight once placed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using HoneyComb;
using Construction;

public class EmBattle : MonoBehaviour
{
    public GameObject armyTemplate;
    public GameObject noneArmyTemplate;
    public GameObject needCamp;
    public UITable armyTable;
    public UILabel noArmyTip;
    public UIWidget uiBound;

    public GameObject Recruit;

    [HideInInspector]
    public List<EmBattleArmy> armys = new List<EmBattleArmy>();
    [HideInInspector]
    public EmBattleArmy currentArmy;

    private bool _HasArmy;
    public bool HasArmy
    {
        get {
            return _HasArmy;
        }
        set {
            _HasArmy = value;
        }
    }

    /// <summary>
    /// True once no army is current, meaning GetNextArmy found no Normal army left to select.
    /// </summary>
    public bool FinishEmBattle
    {
        get {
            return currentArmy == null;
        }
    }

    /// <summary>
    /// Pause and continue only toggle the current army between Ready and Normal; any other status
    /// is left untouched.
    /// </summary>
    public void PauseCurrentArmy()
    {
        if (currentArmy != null && currentArmy.Status == EmBattleArmy.ArmyStatus.Ready)
            currentArmy.Status = EmBattleArmy.ArmyStatus.Normal;
    }

    /// <summary>
    /// Recruit is shown while any row is recruiting or has an empty barrack; SetActive is called
    /// only when that state changes.
    /// </summary>
    void FixedUpdate()
    {
        bool isrecruit = false;
        for (int i = 0; i < armys.Count; i++)
        {
            if (armys[i].Status == EmBattleArmy.ArmyStatus.Recruting 
                || armys[i].Status == EmBattleArmy.ArmyStatus.Empty)
            {
                isrecruit = true;
                break;
            }
        }

        if(isrecruit != NGUITools.GetActive(Recruit))
            NGUITools.SetActive(Recruit, isrecruit);
    }

    public void ContinusCurrentArmy()
    {
        if (currentArmy != null && currentArmy.Status == EmBattleArmy.ArmyStatus.Normal)
            currentArmy.Status = EmBattleArmy.ArmyStatus.Ready;
    }

    void Awake()
    {
        noArmyTip.text = I2.Loc.ScriptLocalization.Get("Battle/NoArmy");
        // The listener is keyed by this object's hash code, which OnDestroy uses to remove it
        // again.
        EventDispatcher.RegisterEvent(BattleController.Instance().eventSys, (int)EEvent.BE_InitStartEvent, 
		                              this.GetHashCode(), Init, ListenerPriority.Priority_Normal);
    }

    void OnDestroy()
    {
        EventDispatcher.RemoveAllEventsOnListener(BattleController.Instance().eventSys, this.GetHashCode());
    }

	public void Init(ZentafenEventArgs args)
    {
        // Reacts only in investigation mode; AddArmys sets HasArmy, so the no-army tip is toggled
        // after it.
        if (args != null && args.eventID == (int)EEvent.BE_InitStartEvent && IBtInitializer.IsInvesigation())
        {
            AddArmys();
            if (HasArmy)
                SetCurrentArmy(0);
            NGUITools.SetActive(noArmyTip.gameObject, !HasArmy);

            if (Singleton<Guide.GuideManager>.Instance.IsMainTaskFinish)
            {
                AddCamp();
            }
            armyTable.repositionNow = true;
            armyTable.onReposition += () => {
            };
        }
    }

    void AddCamp()
    {
        // The prompt row is added only while fewer type-10 buildings exist than the configured
        // maximum.
        int maxCamp = BuildingConfig.GetTypeMaxCount(10, 99);
        int curput  = BuildingManager.Instance.GetByType(10).Count;


        if (curput < maxCamp)
        {
            GameObject needGo = NGUITools.AddChild(armyTable.gameObject, needCamp);
            NGUITools.SetActive(needGo, true);
        }
    }

    public void SetCurrentArmyIndex(int index)
    {
        if (currentArmy != null)
        {
        }
    }
    [ContextMenu("TestSetCurrent")]
    public void TestSetCurrent()
    {
        SetArmyPosition(armys[0].ArmyInstanceID, new Vector3i(0, -3, 3));
    }

    EmBattleArmy testback;
    [ContextMenu("TestSetCurrent2")]
    public void TestSetCurrent2()
    {
        testback = currentArmy;
        SetArmyPosition(armys[1].ArmyInstanceID, new Vector3i(-2, -1, 3));
    }

    [ContextMenu("Testback")]
    public void TestBack()
    {
        SetArmyPosition(testback.ArmyInstanceID, new Vector3i(0, 0, 0));
    }

    [ContextMenu("TestChange")]
    public void TestChange()
    {
        SetArmyPosition(testback.ArmyInstanceID, new Vector3i(0, -3, 3));
    }

    /// <summary>
    /// Moves the army with the given instance id to toPos and returns true when something changed.
    /// An empty non-spawn cell sends a non-current army back to Normal, an empty spawn cell places
    /// it, and an occupied cell can only trade two placed armies. Moving the current army onto a
    /// non-spawn cell returns false.
    /// </summary>
    public bool SetArmyPosition(int fromArmyInstanceID, Vector3i toPos)
    {
        EmBattleArmy from = armys.Find(a => a.ArmyInstanceID == fromArmyInstanceID);

        if (from == null)
            return false;

        EmBattleArmy to = armys.Find(a => a.Position == toPos);

        if (to == null)
        {
            if (!PlaneHexMap.WorldBattle.GetInstance().spawns.ContainsKey(toPos))
            {
                // Taking an army off the field makes it Normal again. ResetCurrentArmy picks a new
                // one only when none is current, and the check after it re-arms a paused current
                // army.
                if (from != currentArmy)
                {
                    //防止因走到 攻城禁止区域 而播不到声音
                    if(from.armyUnit != null)
                    {
                        FightAttribute fa = from.armyUnit.GetAttribute<FightAttribute>();
						AudioManager.Play(ArmyUtil.GetPitchSound(fa.armyType, false, 0));
                    }
                    from.Status = EmBattleArmy.ArmyStatus.Normal;
                    ResetCurrentArmy();
                    if (currentArmy.Status == EmBattleArmy.ArmyStatus.Normal)
                        currentArmy.Status = EmBattleArmy.ArmyStatus.Ready;
                    return true;
                }


            }
            else
            {
                if (from == currentArmy)
                {
                    currentArmy.Position = toPos;
                    // Selection continues after the placed army. In [A, B, C] with A current, i is
                    // 1, so SetCurrentArmy turns A to Fight and takes the first Normal of B, C,
                    // then wraps to the start.
                    int i = armys.FindIndex(0, a => a.ArmyInstanceID == fromArmyInstanceID) + 1;
                    SetCurrentArmy(i);
                }
                else
                {
                    from.Position = toPos;
                    // This branch expects armyUnit to be set, unlike the guarded sound call above.
                    FightAttribute fa = from.armyUnit.GetAttribute<FightAttribute>();
					AudioManager.Play(ArmyUtil.GetPitchSound(fa.armyType, false, 0));
                }
                return true;
            }

        }
        else
        {
        	//进行自动部队调整防止合兵后显示问题
			if (from.armyUnit != null) {
				from.armyUnit.behavior.adapter.UpdatePosition();
			}

            // Only two distinct armies that are both placed (Fight) trade cells: to receives
            // from's Position, and from's position gets to's old cell.
            if (from != to && from.Status == EmBattleArmy.ArmyStatus.Fight && to.Status == EmBattleArmy.ArmyStatus.Fight)
            {
                Vector3i temppos = to.Position;
                to.Position = from.Position;
                from.position = temppos;
                return true;
            }



        }
        return false;
    }


    public void ResetCurrentArmy()
    {
        if (currentArmy == null)
            SetCurrentArmy(0);
    }


    public void InitForces(attacker_forces forces)
    {
        forces.Own_forces = GetForces(force_class.OWN_FORCE);
        forces.Mercenaries = GetForces(force_class.MERCENARY);
        forces.Support = GetForces(force_class.SUPPORT);
    }

    /// <summary>
    /// Only placed armies are exported. The grid coordinates are written onto each army's own force
    /// object from the x and y of its hex position.
    /// </summary>
    List<force> GetForces(force_class type)
    {
        List<force> result = new List<force>();

        foreach (var e in armys)
        {
            if (e.Status != EmBattleArmy.ArmyStatus.Fight)
                continue;
            force f = e.Force;
            if (f.Force_class == type)
            {
                f.Grid_x = e.Position.x;
                f.Grid_y = e.Position.y;
                result.Add(f);
            }
        }
        return result;
    }

    void AddArmys()
    {
        // A birthplace marker is placed on every spawn cell, slightly above the ground at y 0.01.
        GameObject brithPlace = Resources.Load(PathConst.ResModelRoot + "birthplace") as GameObject;
        List<HoneyComb.Vector3i> keys = PlaneHexMap.WorldBattle.GetInstance().spawns.Keys.ToList();
        for (int i = 0; i < keys.Count; i++)
        {
            GameObject child = Object.Instantiate(brithPlace) as GameObject;
            child.transform.parent = null;
            Vector3 pos = keys[i].HexToWorld().XZToWorld();
            pos.y = 0.01f;
            child.transform.position = pos;
        }
        int id = 0;
        attacker_forces forces = PlaneHexMap.WorldBattle.GetInstance().battleData.forces;
        List<RecruitSystem.Barrack> barracks = RecruitSystem.BarrackManager.Instance.Get();

        // With more own forces than barracks, one row is made per force, and none gets a barrack
        // id.
        if (forces.Own_forces.Count > barracks.Count)
        {
            //for same_hero
            for (int i = 0; i < forces.Own_forces.Count; i++)
            {
                EmBattleArmy arm = AddArmy();
                arm.Force = forces.Own_forces[i];
                arm.ArmyInstanceID = ++id;
                arm.ArmyObjID = arm.Force.Army_object_id;
            }
        }
        else
        {
            //destory
            List<Transform> existTrans = armyTable.GetChildList();
            for (int k = 0; k < existTrans.Count; k++)
            {
                Object.Destroy(existTrans[k].gameObject);
            }
            //add
            for (int i = 0; i < barracks.Count; i++)
            {
                RecruitSystem.Barrack barrack = barracks[i];
                //add exit
                int index = forces.Own_forces.FindIndex(o => o.Camp_id == barrack.hole_id || o.Camp_id == 0);
                if (index != -1)
                {
                    force f = forces.Own_forces[index];
                    EmBattleArmy arm = AddArmy();
                    arm.barrack_id = barrack.hole_id;
                    arm.Force = f;
                    arm.ArmyInstanceID = ++id;
                    arm.ArmyObjID = arm.Force.Army_object_id;
                    forces.Own_forces.RemoveAt(index);
                }
                else
                {
                    EmBattleArmy arm = AddArmy();
                    arm.barrack_id = barrack.hole_id;
                    arm.ArmyInstanceID = ++id;
                    //init recruit army
                    if (barrack.Recruiting())
                    {
                        int armyid = ObjectUtil.GetObjectId(editor_object_type.ARMY, RecruitSystem.RecruitUtil.ArmyType2ID(barrack.cur_army_type));
                        arm.ArmyObjID = armyid;
                        force f = new force()
                        {
                            Force_class = force_class.OWN_FORCE,
                            Army_object_id = armyid
                        };
                        arm.Force = f;
                        arm.Status = EmBattleArmy.ArmyStatus.Recruting;
                    }
                    else
                    {
                        if (BuildingManager.Instance.Get(barrack.hole_id).IsOperating())
                            arm.Status = EmBattleArmy.ArmyStatus.Operating;
                        else
                            arm.Status = EmBattleArmy.ArmyStatus.Empty;
                        // Rows without a force use -1 as the army object id.
                        arm.ArmyObjID = -1;
                        arm.Force = null;
                    }
                }
            }
        }


        for (int i = 0; i < forces.Support.Count; i++)
        {
            EmBattleArmy arm = AddArmy();
            arm.Force = forces.Support[i];
            arm.ArmyInstanceID = ++id;
            arm.ArmyObjID = arm.Force.Army_object_id;
        }

        // id counts every row added, so HasArmy is true even when every barrack row is empty.
        HasArmy = (id > 0);
    }


    /// <summary>
    /// The outgoing current army is always marked Fight, whether or not it was placed.
    /// </summary>
    void SetCurrentArmy(int beginIndex)
    {
        if (currentArmy != null)
            currentArmy.Status = EmBattleArmy.ArmyStatus.Fight;

        currentArmy = GetNextArmy(beginIndex, EmBattleArmy.ArmyStatus.Normal);
        if (currentArmy != null)
            currentArmy.Status = EmBattleArmy.ArmyStatus.Ready;
    }

    EmBattleArmy AddArmy()
    {
        GameObject go = NGUITools.AddChild(armyTable.gameObject, armyTemplate);
        NGUITools.SetActive(go, true);

        // The template must carry an EmBattleArmy; the row keeps a reference back to this panel.
        var ret = go.GetComponent<EmBattleArmy>();
        ret.emBattle = this;
        armys.Add(ret);

        return ret;
    }

    EmBattleArmy GetNextArmy(int beginIndex, EmBattleArmy.ArmyStatus status)
    {
        // Searches from beginIndex to the end, then wraps to the start; when beginIndex equals
        // armys.Count, only the wrap loop searches.
        for (int i = beginIndex; i < armys.Count; i++)
        {
            if (armys[i].Status == status)
                return armys[i];
        }

        for (int i = 0; i < beginIndex; i++)
        {
            if (armys[i].Status == status)
                return armys[i];
        }

        return null;
    }

    private static UITable.OnReposition abx;
}
