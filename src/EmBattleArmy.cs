/*
 * Runs one army slot in the deployment panel. It tracks the slot's status, shows the army icon,
 * level text and recruit countdown, and places or removes the matching unit on the hex map.
 * Setting Status tints the slot's widgets. For Fight it loads assets and spawns a unit at
 * position; for Normal or Ready it tears that unit down and resets position. TickUpdate repeats
 * every 0.1 s from Start, follows the barrack's recruiting and operating state, and writes the
 * status field directly, skipping the setter's side effects. Clicks select the slot as emBattle's
 * current army or open the camp window.
 */
using System;
using UnityEngine;
using BehaviorDesigner.Runtime;
using HoneyComb;
using I2.Loc;
 
using PlaneHexMap;
 
public class EmBattleArmy : MonoBehaviour
{
	public GameObject contain;
	public ArmyUnit armyUnit;
	ArmyStatus status;
	 int armyID;
	public int ArmyInstanceID; 
    /// <summary>
    /// Shared sentinel for "not on the map"; the Normal and Ready branches reset position to it.
    /// </summary>
    public static Vector3i invalidPosition = new Vector3i(1, 0, 0);
	/// <summary>
	/// Barrack whose recruiting and operating state TickUpdate follows; -1 until assigned.
	/// </summary>
	public int barrack_id = -1;
    public Vector3i position = invalidPosition;
    public force Force;
    [HideInInspector] public EmBattle emBattle;
 
	public UILabel labLevel;
	public UISprite recruiting_mask; 
	public UITexture texHead;
	public UISprite sAdd;
	public UISprite slBG;
    public UISprite sUping;
    private UISprite sBG;

	public ArmyStatus Status{
		get{ return status;}
		set{
			// Computed before the assignment so the pitch sound plays only on a real change into
			// Fight.
			bool playAudio = status != value && value == ArmyStatus.Fight;
			status = value;
			// Tints every child sprite and texture through UpdateStatus.
			foreach (UISprite child in GetComponentsInChildren<UISprite>()) 
				UpdateStatus (child);
			foreach (UITexture child in GetComponentsInChildren<UITexture>()) 
				UpdateStatus (child);
			if (status == ArmyStatus.Normal || status == ArmyStatus.Ready) {
				if (armyUnit != null) {
                    // The smoke effect uses the slot's hex for x and z and keeps the unit's
                    // current height.
                    Vector3 pos = HexCoordinates.HexToWorld3D(position);
                    pos.y = armyUnit.behavior.transform.position.y;
                    AudioManager.Play ("retreat");
                    BattleEffectManager.Instance().PlayEff("yanwudan_Pre", pos, 1.0f, 0.0f, 3f);
                    ComAttribute units = armyUnit.GetAttribute<ComAttribute> ();
                    InvesSTouch.OnNotifyViewUnitInfoEvent(false, units.clientID, units.isBuiling, false, false);
					// Order matters here: the hub entry and the hex node are cleared by client ID
					// and current hex before the behavior is destroyed and the reference is
					// dropped.
					HubDataUtil.Remove_ArmyUnit (armyUnit.GetAttribute<ComAttribute>().clientID);
                    HubDataUtil.SetArmyUnitInHexNode(0, armyUnit.GetAttribute<ComAttribute>().curPosIdx);
					armyUnit.behavior.Destroy(false, 0, false);
					armyUnit = null;
				}
                position = invalidPosition;
            } else if (status == ArmyStatus.Fight) {
				// Spawning waits for the asset pool load. The callback reads position when it
				// runs, so it uses whatever hex is set at that time.
				DynBattleResLoader.AssetAddPool_Sin (ArmyObjID, ()=> {
					int posIdx = WorldUtil.GetHexNode(position).Index();
                    SUnitData data = null;
                    // Support forces spawn as Succor, all others as Mine.
                    if (Force.Force_class == force_class.SUPPORT)
                        data = new SUnitData(ArmyInstanceID, ArmyObjID, posIdx, BelongType.Succor);
                    else
                        data = new SUnitData(ArmyInstanceID, ArmyObjID, posIdx, BelongType.Mine);
                    armyUnit = HubDataUtil.Create_ArmyUnit(data);
					if(armyUnit != null)
					{
						armyUnit.DoAdapter();
						if(playAudio)
						{
							AudioManager.Play(ArmyUtil.GetPitchSound(armyUnit.GetAttribute<FightAttribute>().armyType, false, 0));
						}
 
						BattleEffectManager.Instance().PlayEff("fangbing_Pre", armyUnit.behavior.transform.position, 1.0f, 0.0f, 1.0f);
                    }
                });
            }
			// A Ready slot pulses with a 0.4 s ping-pong scale between 1 and 0.9. Any other status
			// removes that tween and restores scale 1.
			if (status == ArmyStatus.Ready) {
				var tween = TweenScale.Begin (contain, 0.4f, Vector3.one * 0.9f);
				tween.style = UITweener.Style.PingPong;
				tween.from = Vector3.one;
			} else {
				var tween = contain.GetComponent<TweenScale> ();
				if(tween != null){
					contain.transform.localScale = Vector3.one;
					Destroy (tween);
				}
			}					
		}
	}

	/// <summary>
	/// Empty, Operating and Recruting leave the widget color as it was.
	/// </summary>
	void UpdateStatus(UIWidget child){
		if (status == ArmyStatus.Normal)
			child.color = NGUIColor.Normal;
		else if (status == ArmyStatus.Ready)
			child.color = NGUIColor.NormalSelect;
		else if (status == ArmyStatus.Fight)
			child.color = NGUIColor.Disable;
	}
	public int ArmyObjID{
		get{ return armyID;}
		set{ 
			armyID = value;
			// An ID of zero or less means no army: the add icon shows, the level and background
			// hide, the head texture clears and the label shows the not-recruited text.
			bool b = armyID <= 0;
			
			NGUITools.SetActive (sAdd.gameObject, b);
			NGUITools.SetActive (slBG.gameObject, !b);
			NGUITools.SetActive (labLevel.gameObject, !b);
			if (b) {
				texHead.mainTexture = null;
				labLevel.text = ScriptLocalization.Get ("Battle/NotRecruit");
			} else {
				int tempId = ObjectUtil.ObjectId2TemplateId(armyID);
				labLevel.text = ScriptLocalization.Get ("Battle/InvesArmyLevel") + ArmyUtil.GetArmyLevel(tempId).ToString();
				if(Force != null){
					// Support forces load the icon name with an "a" suffix; without a Force, the
					// plain icon loads.
					texHead.mainTexture = Resources.Load (PathConst.ResArmyIconRoot + ArmyUtil.GetRoundIconName (tempId, CampBelongType.Camp_Mine) + (Force.Force_class == force_class.SUPPORT ? "a" : string.Empty)) as Texture;	
				}else{
					texHead.mainTexture = Resources.Load (PathConst.ResArmyIconRoot + ArmyUtil.GetRoundIconName (tempId, CampBelongType.Camp_Mine)) as Texture;
				}
			}								
		}
	}

	public Vector3i Position {
		get {
			return position;
		}

		set {
			// The new position is stored first. If a unit is deployed, its hex-node entry, layout
			// and world transform then follow; with no unit deployed nothing else happens.
			Vector3i oldPos = position;
			position = value;
			
			if (armyUnit != null)
            {
                HexNode posOld = WorldUtil.GetHexNode(oldPos);
 
                ArmyUnit unit = armyUnit;
 
                HexNode posNew = WorldUtil.GetHexNode(position);
 
                ArmyUnit exchangeUnit = null;
                int exchangeUnitID = -1;
                // The occupant of the target hex must be read before SetArmyUnitInHexNode below
                // overwrites it. This local hides the armyID field.
                int armyID = WorldArmyUtil.GetArmyID(posNew);
                if (armyID != 0)
                {
                    exchangeUnit = HubDataUtil.Get_ArmyUnit(armyID);
                    exchangeUnitID = exchangeUnit.GetAttribute<ComAttribute>().clientID;
                }
 
                unit.UpdatePosition(posNew.Index()); //刷新数据模拟对象位置  
                unit.behavior.UpdatePosition(posNew.Index());//刷新数据布局对象位置  
 
                Vector3 pos = HexCoordinates.HexToWorld3D(position);
                // World x and z come from the hex; y stays at the unit's current height.
                pos.y = unit.behavior.transform.position.y;
                unit.behavior.transform.position = pos;
                unit.behavior.adapter.UpdatePosition();
 
                HubDataUtil.SetArmyUnitInHexNode(unit.GetAttribute<ComAttribute>().clientID, posNew.Index());
 
                // An occupant of the target hex is swapped into the old hex; otherwise the old hex
                // is cleared with 0.
                if (exchangeUnit != null)
                {
                    exchangeUnit.UpdatePosition(posOld.Index());//刷新数据模拟对象位置  
                    exchangeUnit.behavior.UpdatePosition(posOld.Index());//刷新数据布局对象位置  
                    pos = HexCoordinates.HexToWorld3D(oldPos);
                    pos.y = exchangeUnit.behavior.transform.position.y;
                    exchangeUnit.behavior.transform.position = pos;
                    exchangeUnit.behavior.adapter.UpdatePosition();
                    HubDataUtil.SetArmyUnitInHexNode(exchangeUnitID, posOld.Index());
                }
                else {
                    HubDataUtil.SetArmyUnitInHexNode(0, posOld.Index());
                }
            }			
		}
	}

	public void TickUpdate(){
		RecruitSystem.Barrack barrack = RecruitSystem.BarrackManager.Instance.Get (barrack_id);
		if (barrack != null && barrack.Recruiting ()) {
			if(status == ArmyStatus.Empty){
				ArmyObjID = ObjectUtil.GetObjectId(editor_object_type.ARMY,barrack.cur_army_id);
			}
			// Assigns the field rather than Status, so no tint, spawn or teardown runs while
			// recruiting.
			status = ArmyStatus.Recruting;						
			TimeSpan result = barrack.finish_time - TimeUtil.Local2GMT();
			float seconds = Convert.ToSingle(result.TotalSeconds);
			// Example: 60 s recruit time with 15 s left gives progress 0.75 and a mask fill of
			// 0.25, so the mask shrinks as recruiting nears its end.
			float progress = (barrack.RecruitSeconds()-seconds)*1f/barrack.RecruitSeconds();
			if(!recruiting_mask.gameObject.activeInHierarchy)
				recruiting_mask.gameObject.SetActive(true);
			recruiting_mask.fillAmount = 1-progress;
			labLevel.text = StringFormatUtil.TimeToString(result,2);
		} else {
			if(recruiting_mask.gameObject.activeInHierarchy)
				recruiting_mask.gameObject.SetActive(false);
			// Recruiting has just ended. The slot becomes Normal with a fresh own-force record
			// keyed by the barrack, then the current army is reset and event 1017 is sent with the
			// unit's template ID.
			if (status == ArmyStatus.Recruting) {
				status = ArmyStatus.Normal;
				ArmyObjID = ObjectUtil.GetObjectId (editor_object_type.ARMY, barrack.cur_army_id);
				Force = new force ();
				Force.Army_object_id = ArmyObjID;
				Force.Camp_id = barrack_id;
                Force.Ext_id = zentafenConstants.camp_army_instanceid_base + barrack_id;
				Force.Grid_x = 0;
				Force.Grid_y = 0;
				Force.Force_class = force_class.OWN_FORCE;
				CArmyType armyT = ArmyUtil.GetArmyType(ObjectUtil.ObjectId2TemplateId(ArmyObjID));
				int researchID = Research.GetResearchTypeOfNuqi ((int)armyT);
				int researchLevel = ScienceSys.Instance().Level(researchID);
				// Example: army type value 3 at research level 2 gives 302.
				Force.Anger_id = (int)armyT * 100 + researchLevel;
				emBattle.ResetCurrentArmy ();
                System.Collections.Hashtable hash = new System.Collections.Hashtable();
                hash.Add("unitTem", ObjectUtil.ObjectId2TemplateId(ArmyObjID));
                EventDispatcher.OnEvent(BattleController.Instance().eventSys, new ZentafenEventArgs(1017, hash));
			} else if (status == ArmyStatus.Operating) {
				NGUITools.SetActive (sAdd.gameObject, false);
                sBG.color = NGUIColor.Disable;
				NGUITools.SetActive (sUping.gameObject, true);
				NGUITools.SetActive (texHead.gameObject, false);
				NGUITools.SetActive (labLevel.gameObject, false);
				if (barrack != null && !Construction.BuildingManager.Instance.Get(barrack.hole_id).IsOperating()) {
					status = ArmyStatus.Empty;		
					NGUITools.SetActive (sAdd.gameObject, true);
                    sBG.color = NGUIColor.Normal;
                    NGUITools.SetActive (sUping.gameObject, false);
					NGUITools.SetActive (texHead.gameObject, true);
					NGUITools.SetActive (labLevel.gameObject, false);
				}
			}
		}
	}

	// Use this for initialization
	void Start () {
        // sBG must be set before the repeating tick starts, because the Operating branch writes
        // its color and the first tick has no delay.
        sBG = contain.GetComponent<UISprite>();
		this.InvokeRepeatingEx(TickUpdate,0.0f,0.1f);

		// A Normal slot becomes the current army as Ready, but only if the previous current army
		// is Ready or Normal. After that, a Normal or Ready slot plays the pitch sound. An Empty
		// slot opens its barrack's camp window.
		UIEventListener.Get (gameObject).onClick = delegate(GameObject go) {
			if(Status == ArmyStatus.Normal){
				if(emBattle.currentArmy != null){
					if(emBattle.currentArmy.status == ArmyStatus.Ready || emBattle.currentArmy.status == ArmyStatus.Normal){
						emBattle.currentArmy.Status = ArmyStatus.Normal;
						emBattle.currentArmy = this;
						emBattle.currentArmy.Status = ArmyStatus.Ready;
					}
				}
				var editor = IBSTouch.Handler() as InvesSTouch;
				if(editor != null){
					editor.DoUnPitchUnit(true);
					emBattle.ContinusCurrentArmy ();
				}
			}
			if (Status == ArmyStatus.Empty) {
				RecruitSystem.BarrackWindow.GetWindow ().OpenCamp (barrack_id);
			}
			if(Status == ArmyStatus.Normal || Status == ArmyStatus.Ready){
				AudioManager.Play (ArmyUtil.GetPitchSound(ArmyUtil.GetArmyType(ObjectUtil.ObjectId2TemplateId(ArmyObjID))));
			}
		};
	}	
	/// <summary>
	/// Fight and Recruting take the implicit values 2 and 3.
	/// </summary>
	public enum ArmyStatus
	{
		Empty = -2,  	//空(兵营里未建兵，为兵营专属)
		Operating = -1,	//操作中(兵营震动升级为兵营专属)
		Normal = 0,	
		Ready = 1,		//准备出动
		Fight,			//交战
		Recruting
	}
}
