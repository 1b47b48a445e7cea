/*
 * Drives the overhead display attached to a unit. It covers a life bar with blood, slow-blood and
 * anger values, a row of buff icons, a row of other status icons (merge and mergeable), several
 * tip objects, and short effects such as sweat, dismantle and a blinking discover marker.
 * UpdateBuff rebuilds the buff icons from scratch by looking up each buff in the Buff config
 * table. Other icons are added or removed one at a time, keyed by icon type and buff type. Most
 * changes to the icon lists or tips are followed by RepositionIcons, which lays out both rows
 * relative to the life bar. Static helpers read a life bar length scale from the army or building
 * type config for an object id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Construction;

public class ArmyMounder : MonoBehaviour
{
    public LifeBar lifeBar;
    public GameObject objLifeBar;
    public GameObject objFlagSuccor;
    public GameObject objAssistSiegeAttackTip;
    public GameObject objMySiegeAttackTip;
    public GameObject objSweat;
    public GameObject objDismantle;
    public GameObject objDiscover;
    public GameObject objNewbieBubbleTipMounter;
    public GameObject objNewbieBubbleTipSubMounter;
    public GameObject objAttackable;
    public GameObject objSingleSig;
    public GameObject objRestrainRelation;
    public Transform iconsTrans;
    public UILabel labelText;    

    public bool testShow = true;

    /// <summary>
    /// Buff icons currently shown, in creation order; that order sets their left-to-right placement
    /// in RepositionBuffIcons.
    /// </summary>
    protected List<MIconItem> lstBuffsIcitom = new List<MIconItem>();
    /// <summary>
    /// Non-buff icons (merge, mergeable) drawn in a row above the buffs; list order sets their
    /// position in the centered layout.
    /// </summary>
    protected List<MIconItem> lstOtherIcitom = new List<MIconItem>();

    void Start()
    {
        var tweenA = lifeBar.GetComponent<TweenAlpha>();
        tweenA.to = IBtInitializer.IsInvesigation() ? 1f : 1f;
    }

    /// <summary>
    /// Editor context-menu hooks that exercise the display without game data.
    /// </summary>
    [ContextMenu("TestDo")]
    public void TestDo()
    {
        lifeBar.SetSlowBloodVal(lifeBar.curBlood/10);
    }

    [ContextMenu("TestClearBuffs")]
    public void TestClearBuff()
    {
        // Null skips the loop, so this clears the buff row and UpdateBuff returns false.
        UpdateBuff(null);
    }

    [ContextMenu("TestMergeIcon")]
    public void TestMergeIcon()
    {
        SetMergIconVisible(true);
    }

    [ContextMenu("TestAttackTipVisible")]
    public void TestAttackTipVisible()
    {
        SetAttackableTip(true);
    }

    [ContextMenu("TestAttackTipUnVisible")]
    public void TestAttackTipUnVisible()
    {
        SetAttackableTip(false);
    }

    public void SetLifeBarActive(bool bVisible)
    {
        if (lifeBar != null)
        {
            lifeBar.gameObject.SetActive(bVisible);
        }
    }

    /// <summary>
    /// Returns true if at least one buff in lst has a displayable icon; null or empty input leaves
    /// the buff row empty and returns false.
    /// </summary>
    public bool UpdateBuff(List<AtomicBuff> lst)
    {
        bool bHaveShowBuff = false;

        // Old buff icons go first, so the row reflects only lst.
        DestoryBuffIcons();

        if (lst != null)
        {

            for (int i = 0; i < lst.Count; i++)
            {
                AtomicBuff buff = lst[i];
                // Both values come from the Buff table keyed by the buff id string; int.Parse
                // throws if an entry is not an integer.
                int iType = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Buff][buff.id.ToString()][Buff_Conf.eff_type]);
                int icon = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Buff][buff.id.ToString()][Buff_Conf.icon]);
                // An icon value of -1 marks a buff with no icon, so it does not count toward the
                // return value.
                if (icon == -1)
                {
                    continue;
                }

                bHaveShowBuff = true;
                // Buffs sharing an effect type share one icon, because AddMountorIcitom matches on
                // type and effect type and returns the existing item.
                var currItem = AddMountorIcitom(MIcType.Buff, iType, icon, ref lstBuffsIcitom);
                // 新增且回合数小于2：闪现处理
                if (currItem != null && buff.roundCounter <= 1) 
                {
                    // The tween is reused if present; ResetToBeginning before setting the values
                    // restarts a 0.5 s fade from transparent that loops back and forth.
                    var tweenA = currItem.GetComponent<TweenAlpha>();
                    if (tweenA == null)
                    {
                        tweenA = currItem.gameObject.AddComponent<TweenAlpha>();
                    }
                    tweenA.ResetToBeginning();
                    tweenA.from = 0;
                    tweenA.to = 1;
                    tweenA.duration = 0.5f;
                    tweenA.style = UITweener.Style.PingPong;
                    tweenA.PlayForward();
                }
            }
        }
        RepositionIcons();
        return bHaveShowBuff;
    }
      

    /// <summary>
    /// The index only advances when nothing is removed, so RemoveAt does not skip the element that
    /// shifts into slot i.
    /// </summary>
    void DestoryBuffIcons()
    {
        int i = 0;
        while (i < lstBuffsIcitom.Count)
        {
            var item = lstBuffsIcitom[i];
            if (item.type == MIcType.Buff)
            {                
                GameObject.Destroy(item.gameObject);
                lstBuffsIcitom.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
    }

    MIconItem CreateMounterIcAtom(MIcType type, int buffType, int icon)
    {
        // Loads the icon prefab from Resources and parents it under iconsTrans; the scale is reset
        // to 1 after parenting so the parent's scale does not carry over.
        GameObject childIconGo = GameObject.Instantiate(Resources.Load(PathConst.ResUIBattle + "MounterIconItem")) as GameObject;
        childIconGo.transform.parent = iconsTrans;
        childIconGo.transform.localScale = new Vector3(1f, 1f, 1f);
        var item = childIconGo.GetComponent<MIconItem>();
        item.Set(type, buffType, icon);

        return item;
    }

    #region lifebar visible api
    public void DoSetLifebarAlpha(float alpha)
    {
    }
    #endregion

    /// <summary>
    /// 设置合并Icon显示
    /// </summary>
    /// <param name="bVisible"></param>
    public void SetMergIconVisible(bool bVisible)
    {
        // The blinking mergeable icon is always removed first, so showing the merged icon replaces
        // it.
        SetMergeTipActive(false);
        if (bVisible)
        {
            AddMountorIcitom(MIcType.Merge, -1, -1, ref lstOtherIcitom);
            RepositionIcons();
        }
    }

    /// <summary>
    /// 设置召唤Icon显示
    /// </summary>
    /// <param name="bActive"></param>
    public void SetMergeTipActive(bool bActive)
    {
        if (bActive)
        {
            // Keyed as (Mergeable, -1), so repeated activations reuse one icon and only restart
            // its 0.7 s blink.
            var item = AddMountorIcitom(MIcType.Mergeable, -1, -1, ref lstOtherIcitom);
            if (item != null)
            {
                var tweenA = item.GetComponent<TweenAlpha>();
                if (tweenA == null)
                {
                    tweenA = item.gameObject.AddComponent<TweenAlpha>();
                }
                tweenA.ResetToBeginning();
                tweenA.from = 0;
                tweenA.to = 1;
                tweenA.duration = 0.7f;
                tweenA.style = UITweener.Style.PingPong;
                tweenA.PlayForward();
            }
        }
        else
        { 
            // Removes the first icon keyed (Mergeable, -1), if any.
            RemoveMountIcitom(MIcType.Mergeable, -1, ref lstOtherIcitom);
        }
        RepositionIcons();
    }

    public void SetBloodValue(int nor, int max)
    {        
        lifeBar.SetMaxBloodVal(max);
    }

    public void SetAssistSiegeAttackTip(bool bActive)
    {
        objAssistSiegeAttackTip.SetActive(bActive);
        RepositionIcons();
    }

    public void SetMySiegeAttackTip(bool bActive)
    {
        objMySiegeAttackTip.SetActive(bActive);
        RepositionIcons();
    }

    public void SetAttackableTip(bool bActive)
    {
        // Unlike the other tip setters, this one does not reposition the icons.
        objAttackable.SetActive(bActive); 
    }

    public void SetSingSigTip(bool bActive)
    {
        objSingleSig.SetActive(bActive);
        RepositionIcons();
    }

    public void SetRestrainRelationTip(bool bActive)
    {
        objRestrainRelation.SetActive(bActive);
        RepositionIcons();
    }

    public void SetCurLife(int life)
    {
        lifeBar.SetBloodVal(life,false);
    }

    public void SetCurSlowlife(float life)
    {
        lifeBar.SetSlowBloodVal(life);
    }

    /// <summary>
    /// 设置怒气条
    /// </summary>
    /// <param name="val">当前怒气和最大怒气的比值</param>
    public void SetAngerVal(float val)
    {
        lifeBar.SetAngerVal(val);
    }

    public virtual void SetActive(bool bActive)
    {
        this.gameObject.SetActive(bActive);
    }

    public void Destroy(float delaytime = 0f)
    {
        // Destroys the whole mounter object after delaytime seconds; 0 destroys it after the
        // current frame's update.
        GameObject.Destroy(this.gameObject,delaytime);
    }

    public virtual void SetSweatActiveTrue(float during)
    {
        objSweat.SetActive(true);
    }

    protected virtual void SetSweatActiveFalse()
    {
        objSweat.SetActive(false);
    }

    public virtual void SetDismantleActive(bool bActive)
    {
        objDismantle.SetActive(bActive);
    }

    public virtual void SetDiscoverActive()
    {
        // Each call starts its own coroutine, so overlapping calls interleave their toggles.
        StartCoroutine(DiscoverTick());
    }

    /// <summary>
    /// Blinks the marker: after 0.2 s on, after 0.2 s off, after 0.1 s on, then hidden after 1.2 s,
    /// about 1.7 s in total.
    /// </summary>
    IEnumerator DiscoverTick()
    {
        yield return new WaitForSeconds(0.2f);
        objDiscover.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        objDiscover.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        objDiscover.SetActive(true);
        yield return new WaitForSeconds(1.2f);
        objDiscover.SetActive(false);
    }

    /// <summary>
    /// iconList中没有type和bType时，向iconList中增加一项
    /// </summary>
    /// <param name="mType"></param>
    /// <param name="bType"></param>
    /// <param name="icon"></param>
    MIconItem AddMountorIcitom(MIcType mType, int bType, int icon, ref List<MIconItem> lstIcons)
    {
        // On a match the existing item is returned instead of a new one, so callers that style the
        // result restyle the existing icon.
        MIconItem mItem = null;
        bool bExist = false;
        for (int i = 0; i < lstIcons.Count; i++)
        {
            MIconItem item = lstIcons[i];
            if (item.type == mType && item.buffType == bType)
            {
                bExist = true;
                mItem = item;
                break;
            }
        }

        if (!bExist)
        {
            mItem = CreateMounterIcAtom(mType, bType, icon);
            lstIcons.Add(mItem);
        }

        return mItem;
    }

    /// <summary>
    /// Removes only the first match; breaking right after Remove stops the loop from continuing
    /// over the shortened list.
    /// </summary>
    void RemoveMountIcitom(MIcType  mType,int bType, ref List<MIconItem> lstIcons)
    {
        for (int i = 0; i < lstIcons.Count; i++)
        {
            MIconItem item = lstIcons[i];
            if (item.type == mType && item.buffType == bType)
            {
                GameObject.Destroy(item.gameObject);
                lstIcons.Remove(item);
                break;
            }
        }
    }

    /// <summary>
    /// icon列表重新顺序排列
    /// </summary>
    void RepositionIcons()
    {
        // The buff row starts at the life bar's left edge in local space, e.g. x 0, width 100,
        // scale 1.5 gives baseX -75.
        UIWidget wid = objLifeBar.GetComponent<UIWidget>();
        float baseY = wid.height * 0.5f;
        
        float baseX = objLifeBar.transform.localPosition.x - wid.width * 0.5f * objLifeBar.transform.localScale.x;
        RepositionBuffIcons(lstBuffsIcitom, baseX, baseY);
        float dis = 0;
        if (lstBuffsIcitom.Count > 0 && lstBuffsIcitom[0] != null)
        {
            dis = lstBuffsIcitom[0].widget.height;
        }
        // The other row is raised by one buff icon height when buffs are shown.
        baseY += dis;
        if (dis == 0 )
        {
            // With no buffs, the other row rises by 0.7 of its first icon's height only while a
            // siege, restrain or single-sig tip is active.
            if (objAssistSiegeAttackTip.gameObject.activeInHierarchy || objMySiegeAttackTip.gameObject.activeInHierarchy || objRestrainRelation.gameObject.activeInHierarchy || objSingleSig.gameObject.activeInHierarchy)
            {
                dis = lstOtherIcitom.Count > 0 && lstOtherIcitom[0] != null ? lstOtherIcitom[0].widget.height : 0;
                baseY += 0.7f * dis;
            }
        }
        RepositionIcons(lstOtherIcitom, baseY);
    }

    /// <summary>
    /// 重新顺序排列其它图标
    /// </summary>
    /// <param name="lstIcons"></param>
    void RepositionIcons(List<MIconItem> lstIcons, float baseY)
    {
        // Each icon's center sits at baseY plus half its height, so its bottom rests on baseY; x
        // comes from CacualteX.
        Vector3 targetPos = Vector3.zero;
        for (int i = 0; i < lstIcons.Count; i++)
        {
            MIconItem icon = lstIcons[i];
            targetPos.Set(CacualteX(lstIcons, i), baseY +  icon.widget.height * 0.5f, 0);
            lstIcons[i].transform.localPosition = targetPos;
        }
    }

    /// <summary>
    /// Adds 1.3 times this icon's width for every icon after the first, and writes the result back
    /// through baseX; icons of width 20 land at baseX, +26 and +52.
    /// </summary>
    float CacualteBuffX(MIconItem mIconItem ,ref float baseX, int iIndex)
    { 
        float addX =  0; 
        addX = iIndex !=0 ? mIconItem.widget.width*1.3f : 0;
        float targetX = baseX + addX;
        baseX = targetX;     
        return targetX;
    }

    /// <summary>
    /// 重新顺序排列BuffIcon
    /// </summary>
    /// <param name="lstIcons"></param>
    void RepositionBuffIcons(List<MIconItem> lstIcons, float baseX, float baseY)
    {
        Vector3 targetPos = Vector3.zero;
        float lastIconPosX = baseX;
        for (int i = 0; i < lstIcons.Count; i++)
        {
            MIconItem icon = lstIcons[i];
            targetPos.Set(CacualteBuffX(icon, ref lastIconPosX, i), baseY + icon.widget.height * 0.5f, 0);
            lstIcons[i].transform.localPosition = targetPos;
        }
    }

    /// <summary>
    /// Even counts split into two halves around x 0; odd counts put the middle icon at 0.
    /// </summary>
    float CacualteX(List<MIconItem> lstIcons, int iIndex)
    {
        return lstIcons.Count % 2 == 0 ? CaculateEvenX(lstIcons, iIndex) : CaculateOddX(lstIcons, iIndex);
    }

    /// <summary>
    /// Four icons of width 10 give num 2: index 0 is -5 - 10 = -15, index 1 is -5, index 2 is 5,
    /// and index 3 is 5 + 10 = 15.
    /// </summary>
    float CaculateEvenX(List<MIconItem> lstIcons, int iIndex)
    {
        float targetX = 0;
        int num = lstIcons.Count / 2;
        if (iIndex < num)
        {
            targetX = -lstIcons[iIndex].widget.width * 0.5f;
            for (int i = iIndex + 1; i < num; i++)
            {
                targetX -= lstIcons[i].widget.width;
            }
        }
        else
        {
            targetX = lstIcons[iIndex].widget.width * 0.5f;
            for (int i = num; i < iIndex; i++)
            {
                targetX += lstIcons[i].widget.width;
            }
        }       
        return targetX;
    }

    /// <summary>
    /// The middle icon at index num stays at 0, and the others also clear half its width. Three
    /// icons of width 10 give num 1: index 0 is -5 - 5 = -10, index 1 is 0, and index 2 is 5 + 5 =
    /// 10.
    /// </summary>
    float CaculateOddX(List<MIconItem> lstIcons, int iIndex)
    {
        float targetX = 0;
        int num = lstIcons.Count / 2;        
        if (iIndex < num)
        {
            targetX = -lstIcons[iIndex].widget.width * 0.5f;
            for (int i = iIndex + 1; i < num; i++)
            {
                targetX -= lstIcons[i].widget.width;
            }
            targetX -= lstIcons[num].widget.width * 0.5f;
        }
        else if (iIndex > num)
        {
            targetX = lstIcons[iIndex].widget.width * 0.5f;
            for (int i = num + 1; i < iIndex; i++)
            {
                targetX += lstIcons[i].widget.width;
            }
            targetX += lstIcons[num].widget.width * 0.5f;
        }
        return targetX;
    }

    /// <summary>
    /// 返回血条长度，默认为1，以buildingtype为主
    /// </summary>
    /// <param name="objID"></param>
    /// <returns></returns>
    public static float GetLifebarScaleX(int objID)
    {
        float lenght = 1f;
        editor_object_type type = ObjectUtil.ObejctId2Type(objID);
        if (type == editor_object_type.BUILDING)
        {
            lenght = GetBuidingLifebarScaleX(objID);
        }
        else if (type == editor_object_type.ARMY)
        {
            lenght = GetArmyLifebarScaleX(objID);
        }
        return lenght;
    }

    public static float GetLifebarScaleY(int objID)
    {
        // The height scale is fixed at 1 for every object.
        float height = 1f;
        return height;
    }

    static float GetArmyLifebarScaleX(int objID)
    {
        float lenght = 1f;
        // Object id goes to template id, then army type, whose number keys the Army_Type table;
        // float.Parse throws on a non-numeric entry.
        int armyType = (int)ArmyUtil.GetArmyType(ObjectUtil.ObjectId2TemplateId(objID));
        lenght = float.Parse(GameConfig.GeneralConfig[ConfigTableName.Army_Type][armyType.ToString()][Army_Type.lifebar_length]);
        return lenght;
    }

    static float GetBuidingLifebarScaleX(int objID)
    {
        float lenght = 1f;
        // Same chain for buildings: template id to building type, which keys the Building_Type
        // table.
        int buildingType = BuildingConfig.BuildingId2Type(ObjectUtil.ObjectId2TemplateId(objID));        
        lenght = float.Parse(GameConfig.GeneralConfig[ConfigTableName.Building_Type][buildingType.ToString()][Building_Type.lifebar_length]);
        return lenght;
    }
}
