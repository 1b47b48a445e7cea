/*
 * Fills six army slots for investigation battles when UI init starts. If Level_player_id is below
 * 2006, the armies come from Level_Extension. Otherwise the slots are hidden and the list is
 * fetched asynchronously from get_attack_camps, keeping nonzero Army_id values. InitArmys puts one
 * army in each leading slot and a "none" placeholder in the rest.
 */
using UnityEngine;
using System.Collections.Generic;

public class InvesBotLeftMenu : MonoBehaviour {

    public Transform transLabelTip;
    public Transform tranArmy0;
    public Transform tranArmy1;
    public Transform tranArmy2;
    public Transform tranArmy3;
    public Transform tranArmy4;
    public Transform tranArmy5;

    public List<Transform> lstArmys = new List<Transform>();

    void Awake()
    {
        EventDispatcher.RegisterEvent(BattleController.Instance().eventSys, BattleEventID.UI_INIT_START, this.GetHashCode(), OnUIInitStartEvent);
    }
    void OnDestroy()
    {
        EventDispatcher.RemoveAllEventsOnListener(BattleController.Instance().eventSys, this.GetHashCode());
    }


    private void OnUIInitStartEvent(ZentafenEventArgs args)
    {
        if (args == null)
        {
            return;
        }
        if (args.eventID != BattleEventID.UI_INIT_START)
        {
            return;
        }
        if (!IBtInitializer.IsInvesigation())
        {
            return;
        }
        // Slots are added in order 0 to 5, so list position equals slot number.
        lstArmys.Add(tranArmy0);
        lstArmys.Add(tranArmy1);
        lstArmys.Add(tranArmy2);
        lstArmys.Add(tranArmy3);
        lstArmys.Add(tranArmy4);
        lstArmys.Add(tranArmy5);
        if (PlaneHexMap.WorldBattle.GetInstance().battleData.island.data.Level_player_id < 2006)
        {
            InitArmys(Level_Extension.GetArmys(PlaneHexMap.WorldBattle.GetInstance().battleData.island.data.Level_player_id));
        }
        else
        {
            // Slots stay hidden while the request is pending; InitArmys shows the tip and the
            // slots again.
            DoSetActive(false);
            DoGetArmys();
        }
    }

    private void DoSetActive(bool bActive)
    {
        transLabelTip.gameObject.SetActive(bActive);
        for (int i = 0; i < lstArmys.Count; i++)
        {
            Transform trans = lstArmys[i];
            trans.gameObject.SetActive(bActive);
        }
    }

    private void DoGetArmys()
    {
        Network.Client.get_attack_camps(new Thrift.Async.AsyncMethodCallback(
            (mi, o) =>
            {
                
                // Any exception while reading the result or filling slots is only logged, and the
                // slots stay hidden.
                try
                {
                    List<int> lstTempArmys = new List<int>();
                    List<attack_camp> ls = RpcResult.getResult<List<attack_camp>>(mi, o);
                    foreach (var value in ls)
                    {
                        // Camps with Army_id 0 are skipped, so they become placeholders.
                        if (value.Army_id != 0)
                            lstTempArmys.Add(value.Army_id);
                    }
                    InitArmys(lstTempArmys);
                
                }
                catch (System.Exception e)
                {
                    UnityEngine.Debug.Log(e.Message);
                }

            }));
    }

    /// <summary>
    /// Armies fill slots from 0 upward, then the remaining slots get InitNone, e.g. two armies fill
    /// slots 0 and 1 and placeholders go into 2 to 5.
    /// </summary>
    private void InitArmys(List<int> lstTempArmys)
    {
        transLabelTip.gameObject.SetActive(true);
        int index = 0;
        int index1 = 0;
        foreach (int v in lstTempArmys)
        {
            Transform trans = lstArmys[index1];
            InvesArmyItem item = trans.GetComponent<InvesArmyItem>();
            trans.gameObject.SetActive(true);
            item.InitSetData(v);
            index1 += 1;
            index++;
        }


        for (int i = index1; i < lstArmys.Count; i++)
        {
            Transform trans = lstArmys[i];
            if (index < lstArmys.Count)
            {
                trans.gameObject.SetActive(true);
                trans.GetComponent<InvesArmyItem>().InitNone();
            }
            else
                trans.gameObject.SetActive(false);
            index++;
        }
    }
}
