/*
 * Keeps the row of mercenary slots in step with PreWarWindow. Awake subscribes InitItemsData to
 * the fill and refresh events and MercenaryFightEvent to the mercenary event, hooks each slot's
 * click and records the dice start position; OnDestroy removes the same three handlers.
 * InitItemsData fills the slots from prewarWindow.Mercenaries once the dice has tweened home, or
 * clears every slot and tweens the dice onto the table when the list is empty. A slot click asks
 * the window to add or cancel that mercenary, and MercenaryFightEvent sets or clears the slot's
 * ready mark. Disabling resets every slot.
 */
using UnityEngine;
using System.Collections.Generic;
using ZentafenAudioToolKit;

public class Mercenaries : MonoBehaviour {
    public PreWarWindow prewarWindow;
    public List<MercenaryItem> items;
    public GameObject merTable;
    public GameObject diceObj;
    public Vector3 diceInitPos;
    public AudioObject audioObject;
	// Use this for initialization
	void Awake () {
        prewarWindow.FillDataEvent += new PreWarWindow.FillDataHandler(InitItemsData);
        prewarWindow.ReflushEvent += new PreWarWindow.ReflushHandler(InitItemsData);
        prewarWindow.MercenaryEvent += new PreWarWindow.MercenaryFightHandler(MercenaryFightEvent);
        for (int i = 0; i != items.Count; ++i)
        {
            EventDelegate.Add(items[i].GetComponent<UIButton>().onClick, ClickItem);
        }
        // Captured once; InitItemsData tweens the dice back to this position before it refills the
        // slots.
        diceInitPos = diceObj.transform.localPosition;
	}

    public void OnDestroy()
    {
        // Removing through new delegate instances works because C# delegate removal matches target
        // and method, not the delegate object.
        prewarWindow.FillDataEvent -= new PreWarWindow.FillDataHandler(InitItemsData);
        prewarWindow.ReflushEvent -= new PreWarWindow.ReflushHandler(InitItemsData);
        prewarWindow.MercenaryEvent -= new PreWarWindow.MercenaryFightHandler(MercenaryFightEvent);
    }

    public void OnDisable()
    {
        // Only the ready flags and ids are reset here, and the id setter blanks each icon;
        // colliders keep the state InitItemsData last gave them.
        for (int i = 0; i != items.Count; ++i)
        {
            items[i].IsReady = false;
            items[i].Mecenary_id = -1;
        }
    }

    public void ClickItem()
    {
        // UIButton.current is the button raising the click, so this one handler serves every slot.
        MercenaryItem item = UIButton.current.GetComponent<MercenaryItem>();
        // Empty slots hold -1 and ignore clicks; a ready slot asks to cancel, an unready one asks
        // to join.
        if (item.Mecenary_id > 0)
        {
            if (item.IsReady)
            {
                // The slot's ready mark is not cleared here; MercenaryFightEvent clears it when
                // called with on false and a matching FightForcePos.
                prewarWindow.CancelMercenaryFight(item.FightForcePos, item.posIndex);//假设有fighterforce的地方 pos = 1 ,实际数组序列 0
            }
            else
            {
                // A false result is reported as a full fight force, with an error sound and
                // message.
                bool flag = prewarWindow.LetMercenaryFight(item.posIndex, item.Mecenary_id);
                if (!flag)
                {
                    AudioManager.PlayUIClick("ui_error");
                    TipShow.MsgTipError("出战部队已满，无法添加佣兵");
                }
            }
           
        }
    }

    public void InitItemsData()
    {
        List<int> mercenaries = prewarWindow.Mercenaries;
        // Slots change only after the dice tween back to diceInitPos finishes. Example: with three
        // mercenaries and five slots, slots 0 to 2 get ids and icon tweens delayed 0, 0.1 and 0.2
        // seconds, while slots 3 and 4 lose their colliders and are cleared.
        if (mercenaries.Count > 0)
        {
            TweenPosition.Begin(diceObj, 0.1f, diceInitPos).AddOnFinished(()=>{
                for (int i = 0; i < items.Count; ++i)
                {
                    if (i < mercenaries.Count)
                    {
                        items[i].TweenIcon(i * 0.1f);
                        items[i].collider.enabled = true;
                        items[i].Mecenary_id = mercenaries[i];
                        items[i].IsReady = false;
                    }
                    else
                    {
                        items[i].collider.enabled = false;
                        items[i].Mecenary_id = -1;
                        items[i].IsReady = false;
                    }
                }
            });
            
        }
        else
        {
            for (int i = 0; i < items.Count; ++i)
            {
                items[i].collider.enabled = false;
                items[i].Mecenary_id = -1;
                items[i].IsReady = false;
            }
            // The true argument makes the tween work in world space, which matches
            // merTable.transform.position, a world position.
            TweenPosition.Begin(diceObj, 0.2f, merTable.transform.position, true).AddOnFinished(()=>{
            });
        }
    }

    public void MercenaryFightEvent(int ownpos, int merpos, bool on)
    {
        for (int i = 0; i < items.Count; ++i)
        {
            // Slots are matched by posIndex, not by list order.
            if (items[i].posIndex == merpos)
            {
                if (on)
                {
                    items[i].FightForcePos = ownpos;
                    items[i].IsReady = true;
                    int tem_id = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Mercenary_Template][items[i].Mecenary_id.ToString()][Mercenary_Template.Template_id]);
                }
                else if (!on && items[i].FightForcePos == ownpos)
                { 
                    items[i].FightForcePos = -1;
                    items[i].IsReady = false;
                }
            }
        }
    }

    public void CancelTicked(int posIdx)
    {
        // posIdx indexes the items list directly, unlike MercenaryFightEvent which matches on
        // posIndex, so it must lie between 0 and items.Count - 1.
        items[posIdx].IsReady = false;
    }
}
