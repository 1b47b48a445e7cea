/*
 * Shows a slide-out strip of recommended army units on new-player PVE islands, each marked by
 * whether the player's own forces already reach the recommended level. Awake builds lstRecUnits
 * from the Level, Building, Army_Type, Research and Research_Upgrade config tables, and registers
 * for battle events only when that list is non-empty. The UI-init event spawns one pooled item per
 * entry and sizes the panel, clip region, collider and background to fit. Embattle-change events
 * update the matching entries' reached flags and refresh the items in the same order. The
 * recommend and collapse buttons tween the panel between its hidden and shown positions and swap
 * which button is visible.
 */
using UnityEngine;
using Planet;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;

public class RecoUnits : MonoBehaviour {

	public UIButton _btnRecommand;

	public UIButton _btnIndent;

	public GameObject _itemsObj;

	public UILabel _labelText;

	public UISprite _backgroundSprite;

	UITable _itemTables;

	public UIPanel _itemsPanel;

	/// <summary>
	/// Total strip width computed in SetRecommandUnits; the panel sits at minus half of it when
	/// hidden and plus half of it when shown.
	/// </summary>
	float temRecommandsWidth;

	public float durTime = 0.5f;

	List<RecUnit> lstRecUnits = new List<RecUnit> ();

	/// <summary>
	/// Makes the statistics counter fire only on the first opening of the panel for this instance.
	/// </summary>
	bool alreadyCounter = false;

	void Awake()
	{
		WorldIslandData data = PlaneHexMap.WorldBattle.GetInstance ().battleData.island;
		// The whole widget is disabled unless the island is a new-player PVE island that is not
		// itself a newbie level.
		if ((data.type != IslandType.kNewPlayerPVEIsland) || NewbiewLevelUtil.IsNewbiewLevel(data.data.Level_player_id))
		{
			gameObject.SetActive (false);
			return;
		}
		_labelText.text = I2.Loc.ScriptLocalization.Get ("Battle/BtnRecommend");

		SetRecUnitsData();
	    
		_itemTables = _itemsObj.GetComponent<UITable> ();
		// Both buttons start hidden; the recommend button appears only after the UI-init event
		// finds entries.
		_btnIndent.gameObject.SetActive (false);
		_btnRecommand.gameObject.SetActive (false);
		if (lstRecUnits.Count > 0)
		{
			// Listeners are keyed by this component's hash code, which OnDestroy uses to remove
			// both at once.
			EventDispatcher.RegisterEvent (BattleController.Instance().eventSys, (int)BattleEventEnum.BEE_BATTLE_UI_INIT_START, this.GetHashCode(), OnUIInitStartEvent, ListenerPriority.Priority_Normal);
			EventDispatcher.RegisterEvent (BattleController.Instance().eventSys, (int)BattleEventEnum.BEE_CHANGE_EMBATTLE, this.GetHashCode(), OnChangeEmbattleEvent, ListenerPriority.Priority_Normal);
		}
	}	

	void OnDestroy()
	{
		alreadyCounter = false;
		EventDispatcher.RemoveAllEventsOnListener (BattleController.Instance().eventSys, this.GetHashCode());
	}

	void Start()
	{
		EventDelegate.Add (_btnRecommand.onClick, () =>{
			OnBtnRecommandClick ();
		});

		EventDelegate.Add (_btnIndent.onClick, () =>{
			OnBtnIndentClick ();
		});
	}

	void OnUIInitStartEvent(ZentafenEventArgs args)
	{
		if (args == null || args.eventID != (int)BattleEventEnum.BEE_BATTLE_UI_INIT_START)
			return;

		// The strip is built only in investigation battles.
		if (!IBtInitializer.IsInvesigation()) {
			return;
		}

		SetRecommandUnits();
		if (lstRecUnits.Count == 0)
		{
			_btnRecommand.gameObject.SetActive (false);
		}
		else
		{
			_btnRecommand.gameObject.SetActive (true);
		}
	}

    void OnChangeEmbattleEvent(ZentafenEventArgs args)
    {
        if (!IBtInitializer.IsInvesigation ()
            || args == null || args.eventID != (int)BattleEventEnum.BEE_CHANGE_EMBATTLE)
            return;

        // The value packs a template id and a level as id*100+level; for example, 1205 gives temId
        // 12 and level 5.
        int unitTem = (int)args.argumets ["unitTem"] ;
        int temId = unitTem/100;
        int level = unitTem%100;
        UpdateNewRecStatus (temId, level);
        UpdateRecUnits ();
    }

    void OnBtnRecommandClick()
    {
		_btnRecommand.gameObject.SetActive (false);
		_itemsPanel.gameObject.SetActive (true);

		// Opening slides the panel from minus half the width to plus half, a shift of one full
		// width.
		Vector3 fromPos = new Vector3 (-temRecommandsWidth * 0.5f, _itemsPanel.transform.localPosition.y, _itemsPanel.transform.localPosition.z);
		Vector3 toPos = new Vector3 (temRecommandsWidth * 0.5f, _itemsPanel.transform.localPosition.y, _itemsPanel.transform.localPosition.z);
		TwpPlay (fromPos,toPos, durTime, () =>{
			_btnIndent.gameObject.SetActive(true);
			// Puts the collapse button against the right edge of the shown strip.
			_btnIndent.transform.localPosition = new Vector3(temRecommandsWidth * 0.5f - _btnIndent.GetComponent<UIWidget>().width, 0, 0);
		});

		if (!alreadyCounter) {
			alreadyCounter = true;
			long level_player_id = PlaneHexMap.WorldBattle.GetInstance ().battleData.island.data.Level_player_id;
			UnityEngine.Debug.Log ("===> Reco Unit Counter: " + level_player_id);
			BattleStatisticalCounter.Instance ().RecoUnitCounter (level_player_id);
		}
    }

    public void OnBtnIndentClick()
    {
		_btnIndent.gameObject.SetActive (false);
		// The tween starts from the current position, so collapsing mid-slide continues from where
		// the panel is.
		Vector3 fromPos = new Vector3 (_itemsPanel.transform.localPosition.x, _itemsPanel.transform.localPosition.y, _itemsPanel.transform.localPosition.z);
		Vector3 toPos = new Vector3 (-temRecommandsWidth * 0.5f, _itemsPanel.transform.localPosition.y, _itemsPanel.transform.localPosition.z);

		TwpPlay (fromPos,toPos, durTime, () =>{
			_btnRecommand.gameObject.SetActive(true);
			// The panel is deactivated only when the tween finishes, so it stays visible while it
			// slides out.
			_itemsPanel.gameObject.SetActive(false);
		});
    }

	void TwpPlay(Vector3 from, Vector3 to, float dur, EventDelegate.Callback callback)
	{
		// A single TweenPosition on the panel is reused; it is reset before new endpoints are set,
		// and SetOnFinished replaces the earlier callback so only this slide's callback runs.
		TweenPosition twp = _itemsPanel.gameObject.GetComponent<TweenPosition> ();
		if (twp == null) {
			twp = _itemsPanel.gameObject.AddComponent<TweenPosition> ();
		}
		twp.ResetToBeginning ();
		twp.worldSpace = false;

		twp.from = from;
		twp.to = to;
		twp.duration = dur;

		twp.SetOnFinished (new EventDelegate(callback));

		twp.PlayForward ();
	}

	void AddRecommandItem(RecUnit item)
	{
		GameObject itemObj = Scene.GetPool().Spawn ("RecUnitItem").gameObject;
		// Setting transform.parent keeps the world transform, so the local scale is reset to 1
		// afterwards.
		itemObj.transform.parent = _itemsObj.transform;
		itemObj.transform.localScale = new Vector3 (1, 1, 1);

		RecommandUnitItem unitItem = itemObj.GetComponent<RecommandUnitItem> ();
		unitItem.SetArmyInfo (item.GetArmyID ());

		unitItem.SetReachTo (item.bReach);
	}

	void SetRecommandUnits ()
	{
		if (lstRecUnits.Count == 0)
			return;

		//添加item
		_itemTables.columns = lstRecUnits.Count;
		for (int i = 0; i < lstRecUnits.Count; ++i)
		{
			AddRecommandItem (lstRecUnits [i]);
		}
		_itemTables.Reposition ();
		// The first child's width is used for every column. With 3 items of width 100, padding.x
		// 10 and a 60-wide collapse button, the width is 3*110+60+20 = 410 and the height is 125.
		float eachItemWidth = _itemTables.transform.GetChild (0).GetComponent<UIWidget> ().width;
		temRecommandsWidth = _itemTables.columns * (eachItemWidth + _itemTables.padding.x) + _btnIndent.GetComponent<UIWidget> ().width + 20;
		_itemsPanel.baseClipRegion = new Vector4 (0, 0, temRecommandsWidth, eachItemWidth + 25);
		// The two-argument Vector3 sets z to 0.
		_itemsPanel.transform.localPosition = new Vector3 (-temRecommandsWidth * 0.5f, _itemsPanel.transform.localPosition.y);

		_itemsPanel.GetComponent<BoxCollider>().size = new Vector3(temRecommandsWidth, eachItemWidth + 25, 0);
		_backgroundSprite.GetComponent<UIWidget> ().SetRect (0, 0, temRecommandsWidth, eachItemWidth + 25);
		_backgroundSprite.transform.localPosition = Vector3.zero;

		_btnIndent.transform.localPosition = new Vector3 (temRecommandsWidth * 0.5f - _btnIndent.GetComponent<UIWidget> ().width, 0, 0);
    }

    void SetRecUnitsData()
    {
        WorldIslandData data = PlaneHexMap.WorldBattle.GetInstance().battleData.island;
        if (data.type != IslandType.kNewPlayerPVEIsland)
            return;

        List<int> lstAt = new List<int>();
        //根据海岛等级获取
        int strongLev = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Level][data.data.Level_player_id.ToString()][Level.max_stronghold_level]);
        if (strongLev == 0)
            return;

        int maxBarrackLevel = 0;
        ConfigTable buildingConfig = GameConfig.GeneralConfig [ConfigTableName.Building]; 
        // Finds the highest building_level among rows with building_type 10 whose stronghold_level
        // is no more than strongLev.
        foreach (ConfigRow row in buildingConfig.Values) 
        {
            //找到兵营
            int type = int.Parse (row [Building_Template.building_type]);
            if (type == 10)
            {
                int sLevel = int.Parse (row [Building_Template.stronghold_level]);
                if (strongLev >= sLevel)
                {
                    int level = int.Parse (row [Building_Template.building_level]);
                    if (level >= maxBarrackLevel)
                        maxBarrackLevel = level;
                }
            }
        }

        ConfigTable armyTypeConfig = GameConfig.GeneralConfig [ConfigTableName.Army_Type]; 
        // Every army type whose barracks_level is within maxBarrackLevel becomes a candidate, in
        // config enumeration order.
        foreach (ConfigRow row in armyTypeConfig.Values) 
        {
            int barLevel = int.Parse (row [Army_Type.barracks_level]);
            if (maxBarrackLevel >= barLevel)
            {
                int unitsType = int.Parse (row [Army_Type.army_type]);
                lstAt.Add (unitsType);
            }
        }

        List<int> lstLevel = new List<int> ();
        //可造兵种 根据研究院的等级及兵种类型 计算兵种等级
        for (int i = 0; i < lstAt.Count; ++i) 
        {
            ConfigTable researchConfig = GameConfig.GeneralConfig [ConfigTableName.Research]; 
            foreach (ConfigRow row in researchConfig.Values) 
            {

                // For each candidate, the first research row with object_type 1 and a matching
                // object_id gives a research_type. The level is the highest research_level among
                // Research_Upgrade rows of that type whose research_institute_level equals
                // strongLev exactly, or 0 if none match.
                int iObjectType = int.Parse (row [Research.object_type]);
                if (iObjectType == 1)
                {
                    int iObjectId = int.Parse (row [Research.object_id]);
                    if (iObjectId == lstAt[i])
                    {
                        int maxLevel = 0;
                        int level = 0;
                        int researchType = int.Parse (row [Research.research_type]);
                        ConfigTable researchUpConfig = GameConfig.GeneralConfig [ConfigTableName.Research_Upgrade]; 
                        foreach (ConfigRow rowUp in researchUpConfig.Values) 
                        {
                            int researchTypeUp = int.Parse (rowUp [Research_Upgrade.research_type]);
                            if (researchTypeUp == researchType)
                            {
                                int researLevelUp = int.Parse (rowUp [Research_Upgrade.research_institute_level]);
                                if (researLevelUp == strongLev)
                                {
                                    level = int.Parse (rowUp [Research_Upgrade.research_level]);
                                    if (level >= maxLevel)
                                        maxLevel = level;
                                }
                            }
                        }
                        lstLevel.Add (maxLevel);
                        // Stops after the first matching research row for each army. A candidate
                        // with no match gets level 0 below, so lstLevel stays aligned with
                        // lstAt.
                        break;
                    }
                }
            }
            if (lstLevel.Count <= i)
                lstLevel.Add (0);
        }

        //添加到列表
        for (int i = 0; i < lstLevel.Count; ++i)
        {
            int tempId = lstAt [i];
            int level = lstLevel [i];
            // Each candidate becomes a RecUnit with its level and whether current forces already
            // reach it.
            lstRecUnits.Add (new RecUnit (lstAt [i], lstLevel [i], Reached (tempId, level)));
        }
    }

    /// <summary>
    /// True when any of the player's own forces has the same type and at least level lv; a force
    /// template 1207 reaches type 12 level 5. No forces gives false.
    /// </summary>
    bool Reached(int at, int lv)
    {
        attacker_forces own_forces = PlaneHexMap.WorldBattle.GetInstance().battleData.forces;
        if (own_forces != null && own_forces.Own_forces != null)
        {
            for (int i = 0; i < own_forces.Own_forces.Count; ++i)
            {
                int tempArmyId = ObjectUtil.ObjectId2TemplateId (own_forces.Own_forces [i].Army_object_id);
                int temId = tempArmyId/100;
                int level = tempArmyId%100;
                if (temId == at && level >= lv)
                {
                    return true;
                }
            }
        }
        return false;
    }
        
    /// <summary>
    /// Sets bReach for every entry of type at from the single level lv; lv 3 against a recommended
    /// level 5 gives false.
    /// </summary>
    void UpdateNewRecStatus(int at, int lv)
    {
        for (int i = 0; i < lstRecUnits.Count; ++i) 
        {
            RecUnit item = lstRecUnits [i];
            if (item.armyType == at)
            {
                lstRecUnits [i].bReach = lv >= item.level;
            }
        }
    }

    void UpdateRecUnits()
    {
        // Relies on the i-th child of _itemsObj being the item spawned for lstRecUnits[i] in
        // SetRecommandUnits.
        for (int i = 0; i < _itemsObj.transform.childCount; ++i) 
        {
            RecommandUnitItem item = _itemsObj.transform.GetChild (i).GetComponent<RecommandUnitItem>();
            item.SetReachTo (lstRecUnits [i].bReach);
        }
    }
}
