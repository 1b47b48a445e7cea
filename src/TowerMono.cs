/*
 * Plays a tower's attack and hurt visuals. PlayAttack takes target troops, turns each troop's hex
 * index into a ground position, stores the hit and finish callbacks, and starts PreFire, which
 * turns each in-tower object toward the first target and staggers their PreFire calls. Fire takes
 * one in-tower object and launches shells at every target; each landing shell reports that troop's
 * soldiers and, once per troop, the troop itself. finish runs only when every object-target pair
 * has landed and all troops are marked hit. TestFire lets the inspector fire flag trigger a volley
 * without targets.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs an aoe item, whose idxPos locates the hex, with the soldiers reported as hit when a shell
/// lands there.
/// </summary>
public class TowerAtkAtom 
{
    public Aoeitem aitem;
    public List<Soldier> lstSoldiers;

    public TowerAtkAtom(Aoeitem atm, List<Soldier> lss) 
    {
        this.aitem = atm;
        this.lstSoldiers = lss;
    }
}

public class TowerMono : MonoBehaviour
{
    [TooltipAttribute("塔名")]
    public string              name;
    [TooltipAttribute("兵种类型")]
    public CArmyType           army_type = CArmyType.Gaota;
    [TooltipAttribute("塔攻击类型: 直击、抛射，长距离抛射")]
    public TowerAttackType     tower_attack_type;
    [TooltipAttribute("子弹类型: 箭、炮弹、火炮弹、投石")]
    public ShellType           shell_type = ShellType.Jian_1;
    [TooltipAttribute("子弹飞行速度")]
    public float                speed = 10f;
    [TooltipAttribute("子弹抛射时高度")]
    public float                height = 0.2f;
    [TooltipAttribute("子弹加速方式")]
    public iTween.EaseType      ease = iTween.EaseType.linear;
    [TooltipAttribute("发射点偏移参考")]
    public Transform            shell_emit_offset;
    [TooltipAttribute("攻击目标")]
    public Vector3[]            target_pos = new Vector3[0];
    [HideInInspector]
    public ObjectInTower[]      in_tower_objects;
    public bool                 draw_line;
    public bool                 fire;
    /// <summary>
    /// Counts landed shells that are tracked for finishing; finish is checked once it equals
    /// objects times targets, e.g. 3 objects and 2 targets give 6.
    /// </summary>
    public int                  obj_fire_count;

    private List<TowerAtkAtom>  troops = new List<TowerAtkAtom>();
    /// <summary>
    /// Runs parallel to troops: entry i turns true after hitTroop has reported troop i, so each
    /// troop is reported only once.
    /// </summary>
    private List<bool>          troops_hit = new List<bool>();
    private OnVoidHandler<Soldier>  hitSoldier;
    private OnVoidHandler<Aoeitem>  hitTroop;
    private OnVoidHandler       finish;

    public virtual void PlayAttack(
        AoeT type,
        List<TowerAtkAtom> lst,
        OnVoidHandler startHandler = null,
        OnVoidHandler<Aoeitem> hitTroop = null,
        OnVoidHandler<Soldier> hitSoldier = null,
        OnVoidHandler finishHandler = null)
    {
        this.troops = lst;
        // Starts with one false flag per troop.
        this.troops_hit = troops.ConvertAll<bool>(x => { return false; });
        this.target_pos = troops.ConvertAll<Vector3>(x => {
                // The hex node's world position is 2D; its x and y become world x and z on the
                // ground plane.
                PlaneHexMap.HexNode node = WorldUtil.GetHexNode(x.aitem.idxPos);
                return new Vector3(node.GetWorldPos().x, 0, node.GetWorldPos().y); 
            })
            .ToArray();

        this.hitSoldier = hitSoldier;
        this.hitTroop = hitTroop;
        this.finish = finishHandler;
        StartCoroutine(this.PreFire());
    }

    public virtual void PlayHurt()
    {
        AudioManager.Play(this.army_type.GetHurtSound(), null);
        for (int i = 0; i < this.in_tower_objects.Length; i++)
        {
            // Every in-tower object turns toward the first target only.
            if (this.target_pos.Length > 0)
            {
                this.in_tower_objects[i].RotateToTarget(this.target_pos[0], 0.2f);
            }
            this.in_tower_objects[i].DoHurt();
        }
    }

    public virtual void SetDeplete(bool grey)
    {
        
    }

    public virtual bool IsIdleNow()
    {
        return true;
    }

    public virtual void Awake()
    {
        // TestFire does nothing unless fire is set.
        this.InvokeRepeatingEx(this.TestFire, 0, 2);
    }

    public void TestFire()
    {
        if (this.fire)
        {
            StartCoroutine(this.PreFire());
        }
    }

    public virtual System.Collections.IEnumerator PreFire()
    {
        obj_fire_count = 0;
        for (int i = 0; i < this.in_tower_objects.Length; i++)
        {
            if (this.target_pos.Length > 0)
            {
                this.in_tower_objects[i].RotateToTarget(this.target_pos[0], 1);
            }
            this.in_tower_objects[i].PreFire();
            // A random wait of 0 to 0.5 s between objects keeps them from firing in unison.
            yield return new WaitForSeconds(UnityEngine.Random.RandomRange(0, 0.5f));
        }
    }

    public virtual void Fire(ObjectInTower in_tower_object)
    {
        for (int i = 0; i < this.target_pos.Length; i++)
        {
            float delayTime = 0;
            // Arrow shells add two untracked shells at 0 and 0.1 s, so the tracked shell leaves at
            // 0.2 s; other shell types send only the tracked one at 0.
            if (this.shell_type == ShellType.Jian_1 || 
                this.shell_type == ShellType.Jian_2 || 
                this.shell_type == ShellType.Jian_3)
            {
                StartCoroutine(in_tower_object.ShellOut(delayTime, i, x=> {}, i));
                AudioManager.Play(this.army_type.GetAttackSound(), null, delayTime);
                delayTime += 0.1f;
                StartCoroutine(in_tower_object.ShellOut(delayTime, i, x => {}, i));
                AudioManager.Play(this.army_type.GetAttackSound(), null, delayTime);
                delayTime += 0.1f;
            }
            AudioManager.Play(this.army_type.GetAttackSound(), null, delayTime);
            // The target index is passed in and comes back as x, so the callback knows which troop
            // was hit.
            StartCoroutine(in_tower_object.ShellOut(delayTime, i, x =>
            { 
                int _i = (int)x;
                // Indices past the end of troops or troops_hit are ignored, as with a volley fired
                // at inspector targets and no troops.
                if (this.troops.Count >= _i+1 && troops_hit.Count >= _i+1)
                {
                    if (null != this.troops[_i].lstSoldiers) 
                    { 
                        for (int k = 0; k < this.troops[_i].lstSoldiers.Count; k++) 
                        { 
                            hitSoldier(this.troops[_i].lstSoldiers[k]); 
                        } 
                    }
                    if (!this.troops_hit[_i])
                    {
                        this.hitTroop(this.troops[_i].aitem); 
                        this.troops_hit[_i] = true;
                    }
                    this.obj_fire_count++;
                    // finish also needs every troop flagged hit.
                    if (this.obj_fire_count == this.in_tower_objects.Length * this.target_pos.Length)
                    {
                        if(this.troops_hit.TrueForAll(a => { return a == true; }))
                        {
                            this.finish();
                        }
                    }
                }
                
            }, i));
        }
    }

    public virtual Vector3 GetTargetWorldPos(int i)
    {
        if (this.target_pos.Length > 0)
        {
            // An out-of-range index falls back to the first target; a random offset within 0.4
            // units scatters impacts.
            if (i >= this.target_pos.Length)
            {
                i = 0;
            }
            Vector3 offset = (UnityEngine.Random.insideUnitCircle * 0.4f).XZToWorld();
            return this.target_pos[i] + offset;
        }
        return Vector3.zero;
    }

    public virtual Vector3 GetFireWorldPos(Transform t)
    {
        if (null != t && null != this.shell_emit_offset)
        {   
            // The emit point is the offset's local position rotated by t and added to t's
            // position; Jian_1 adds jitter within 0.1 units.
            Vector3 res = t.position + t.rotation * this.shell_emit_offset.localPosition;
            if (this.shell_type == ShellType.Jian_1) 
            { 
                res = res + UnityEngine.Random.insideUnitSphere * 0.1f; 
            } 
            return res;
        }
        // Falls back to the tower's own position.
        return this.transform.position;
    }

    /*-----Editor-------*/
    public void OnDrawGizmosSelected()
    {
        if (!this.draw_line)
        {
            return;
        }
        if (null == this.shell_emit_offset)
        {
            return;
        }
        GUI.color = Color.grey;
        Gizmos.DrawSphere(this.shell_emit_offset.position, 0.03f);
        for (int i = 0; i < this.target_pos.Length; i++)
        {
            Vector3 target = this.target_pos[i];
            // Zero entries count as unset and are not drawn.
            if (target == Vector3.zero)
            {
                continue;
            }
            Gizmos.DrawSphere(target, 0.06f);
            // Non-direct types draw the arc raised by height; direct ones draw a straight line.
            if (this.tower_attack_type != TowerAttackType.DIRECT)
            {
                iTween.DrawPath(Shell.GetShellThrowPath(this.shell_emit_offset.position, target, this.height), Color.white);
            }
            else
            {
                Vector3[] passedNodes = new Vector3[] { this.shell_emit_offset.position, target };
                iTween.DrawLine(passedNodes, Color.white);
            }
        }
        
    }
}
