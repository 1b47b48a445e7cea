/*
 * Mirrors the pre-war window's force list in a fixed list of slot items. Awake subscribes to four
 * window events and hooks each item's button, and OnDestroy removes those event handlers. The
 * window raises the events and this class redraws the matching items, while button clicks call
 * back into the window to put a force into the fight or withdraw it.
 */
using UnityEngine;
using System.Collections.Generic;


public class OwnForces : MonoBehaviour {
	public PreWarWindow prewarWindow;
	public List<OwnForceItem> items;
	
	void Awake() {
		prewarWindow.FillDataEvent += InitItemsData;
		prewarWindow.MercenaryEvent += MercenaryFightEvent;
		prewarWindow.OwnforceEvent += OwnForceFightEvent;
		prewarWindow.ReflushEvent += ReflushEvent;
		
		for(int i=0;i!=items.Count;i++) {
			EventDelegate.Add(items[i].GetComponent<UIButton>().onClick,ClickItem);
		}
	}
	
	void OnDestroy() {
		prewarWindow.FillDataEvent -= InitItemsData;
		prewarWindow.MercenaryEvent -= MercenaryFightEvent;
		prewarWindow.OwnforceEvent -= OwnForceFightEvent;
		prewarWindow.ReflushEvent -= ReflushEvent;
	}
	
	/// <summary>
	/// Resets every slot to empty, not ready and not mercenary.
	/// </summary>
	public void OnDisable() {
		for (int i = 0; i < items.Count; i++) {
			items[i].IsReady = false;
			items[i].Template_id = -1;
			items[i].IsMercenary = false;
		}
	}
	
	/// <summary>
	/// Slot i takes the i-th id. With 3 ids and 5 items, slots 0 to 2 are marked ready and written
	/// into FightForces at the same index, and slots 3 and 4 are cleared.
	/// </summary>
	private void InitItemsData() {
        List<int> ids = prewarWindow.OwnForces;
        for (int i = 0; i < items.Count; i++) {
            if (i < ids.Count) {
				FightForce fightForce = new FightForce ();
				fightForce.isReady = true;
				fightForce.isMercenary = false;
				fightForce.ownForce_id = ids[i];
                fightForce.ownForce_pos = items[i].posIndex;
                prewarWindow.FightForces[i] = fightForce;
                items[i].IsReady = true;
                items[i].Template_id = ids[i];
				items[i].IsMercenary = false;
			} else {
				items[i].IsReady = false;
				items[i].Template_id = -1;
				items[i].IsMercenary = false;
			}
		}
	}
	
	/// <summary>
	/// A ready mercenary or ready own force is withdrawn, and a not-ready slot with a positive
	/// force id is sent into the fight; anything else does nothing.
	/// </summary>
	private void ClickItem() {
		OwnForceItem item = UIButton.current.GetComponent<OwnForceItem>();
		FightForce fightforce = prewarWindow.GetFightForce(item.posIndex,true);
		if (fightforce.isReady && fightforce.isMercenary) {
            prewarWindow.CancelMercenaryFight(item.posIndex, item.MerPosIndex);
		} else if (fightforce.isReady && !fightforce.isMercenary) {
            prewarWindow.CancelOwnForceFight(item.posIndex);
		} else if (fightforce.ownForce_id > 0) {
			prewarWindow.LetOwnForceFight(item.posIndex);
        }
	}
	
	/// <summary>
	/// Clears only each item's mercenary position; the other slot state is left unchanged.
	/// </summary>
	public void ReflushEvent() {
        foreach (var item in items) {
            item.MerPosIndex = -1;
        }
    }
	
	public void OwnForceFightEvent(int pos,bool on) {
		for(int i=0;i<items.Count;i++) {
			if(items[i].posIndex == pos) {
				// The icon id is read back from the window's fight force, not taken from the
				// event.
				items[i].Template_id = prewarWindow.GetFightForce(pos,true).ownForce_id;
				items[i].IsReady = on;
			}
		}
	}
	
	public void MercenaryFightEvent(int ownpos,int merpos,bool on) {
        for (int i = 0; i < items.Count; i++) {
            if (items[i].posIndex == ownpos) {
                if (on) {
					items[i].IsReady = on;
					items[i].IsMercenary = on;
                    items[i].MerPosIndex = merpos;
					// The mercenary's template id is read from the config table, keyed by the
					// mercenary id as a string.
					int merId = prewarWindow.GetFightForce(items[i].posIndex,true).mercenary_id;
					items[i].Template_id = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Mercenary_Template][merId.ToString()][Mercenary_Template.Template_id]);
                } else if (merpos == items[i].MerPosIndex && !on) {
					items[i].IsReady = on;
					items[i].IsMercenary = on;
					items[i].MerPosIndex = -1;
					items[i].Template_id = prewarWindow.GetFightForce(ownpos,true).ownForce_id;
				}
			}
		}
	}
}
