/*
 * Fills the upgrade dialog for one building slot. ShowUpgradeWindow looks the building up by hole
 * id and shows either a top-level notice or the next level's requirements, costs, property changes
 * and unlocked items. ContentShow shows the first unmet requirement (castle level, then player
 * level, then the Woodland building's level) in place of the upgrade section. It then rebuilds the
 * property and unlock tables and positions the notice from their contents. The level-up and
 * instant buttons hide and destroy the window, then send their request for the stored hole id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using I2.Loc;

namespace Construction{
	public class BuildingUpgradeWindow : BaseWindow
	{
		public UILabel title;
		public UIButton closeBtn;	
		public UITexture building_icon;
		public UILabel disableUp;
		public GameObject up;
		
		public UITable property_table;
		public UISprite property_bg;
		public GameObject unlock_object;
		public UITable unlock_table;
		public UIWidget unlock_item;

		public UILabel atonceDiamonds;
		public UIButton atonceBtn;
		
		public UITable costTable;
		public CostItem costWood;
		public CostItem costStone;
		
		public UIButton levelupBtn;
		public UILabel cost_time;
		/// <summary>
		/// This is the slot being shown. ShowUpgradeWindow sets it and the button handlers read it,
		/// so ShowUpgradeWindow must run before any button is clicked.
		/// </summary>
		private int hole_id = -1;
		
		/// <summary>
		/// EventDelegate.Set replaces earlier handlers, so enabling the window again does not stack
		/// duplicate click callbacks.
		/// </summary>
		private void OnEnable(){
			EventDelegate.Set(levelupBtn.onClick, OnLevelupListner);
			EventDelegate.Set(atonceBtn.onClick, OnAtOnceListener);
			EventDelegate.Set (closeBtn.onClick, OnClose);
		}
		public void ShowUpgradeWindow(int hole_id){
			base.ShowWindow(WindowShowEffect.COMMON);
			this.hole_id = hole_id;
			var building  = BuildingManager.Instance.Get(hole_id);
			// At top level the title and icon use the current building id; otherwise the icon uses
			// the next level's id.
			if( BuildingConfig.BuildingReachTopLevel( building.building_id )) {
				SetTitle( building ,true);
				SetBuildingIcon( building.building_id);
				TopLevelContentShow( building.building_id);
			}else{
				SetTitle( building ,false);
				SetBuildingIcon( BuildingConfig.GetNextBuildingId(building.building_id));
				ContentShow( building );
			}
		}

		public override GUILAYER GetDepth ()
		{
			return GUILAYER.GUI_CONTENT;
		}
		
		private void SetDisablePos(){
			// The notice sits at -135 when either table is empty and at -211 when both have rows.
			if( unlock_table.GetChildList().Count<=0 || property_table.GetChildList().Count<=0 ){
				disableUp.transform.SetLocalPositionY(-135);
			}else{
				disableUp.transform.SetLocalPositionY(-211);
			}
		}
		
		private void SetTitle( BuildingData building  ,bool reach_top){
			string name = building.name;
			if( reach_top ){
				// The top-level title shows the current level, while the normal title shows the
				// level the building would reach.
				int level =  BuildingConfig.BuildingId2Level( building.building_id );
				title.text =string.Format( ScriptLocalization.Get("MajorCity/UpgradeTopLevelTitle"), name, level);
			}else{
				int nxt_build_id = BuildingConfig.GetNextBuildingId( building.building_id);
				int level = BuildingConfig.BuildingId2Level( nxt_build_id );
				title.text = string.Format(ScriptLocalization.Get("MajorCity/UpgradeTitle"), name, level );
			}
		}
		
		private void SetBuildingIcon( int building_id){			
				string useIconName = BuildingConfig.GetBuildingIcon(building_id);
				// The texture is loaded from Resources by path, so a missing file leaves the
				// icon's texture null.
				building_icon.mainTexture = Resources.Load<Texture>( PathConst.ResBuildingIconRoot + useIconName );
		}
		
		private void SetCost( int nxt_building_id ){
			int stone_amount = BuildingConfig.GetStoneCost(nxt_building_id);
			// A cost row is hidden when its amount is 0 and turns red when it exceeds the player's
			// stock. For example, 500 stone against 300 held shows red.
			costStone.gameObject.SetActive( stone_amount>0);
			costStone.costAmount.text = stone_amount.ToString();
			if( stone_amount <= DataManager.Instance().Player.Stone ){
				costStone.costAmount.color = Color.white;
			}else{
				costStone.costAmount.color = Color.red;
			}
			
			int wood_amount = BuildingConfig.GetWoodCost(nxt_building_id);
			costWood.gameObject.SetActive( wood_amount>0);
			costWood.costAmount.text = wood_amount.ToString();
			if( wood_amount <= DataManager.Instance().Player.Wood ){
				costWood.costAmount.color = Color.white;
			}else{
				costWood.costAmount.color = Color.red;
			}
			// Asks the table to lay out its rows again on its next update, after rows were shown
			// or hidden.
			costTable.repositionNow = true;
		}

		private void SetAtOnceAmount(int nxt_building_id){
			atonceDiamonds.text = BuildingAtOnce.GetNeedDiamond(nxt_building_id).ToString();
		}

		private void TopLevelContentShow( int building_id ){
			// Hides the unlock, property and upgrade sections and shows only the top-level notice,
			// placed at -34.
			unlock_object.SetActive(false);
			property_bg.SetActive(false);
			up.SetActive(false);
			string disableT = string.Format( ScriptLocalization.Get("MajorCity/ReachTopLevel"));
			disableUp.text = disableT;
			disableUp.gameObject.SetActive( true );			
			disableUp.transform.SetLocalPositionY(-34);
		}
		
		private void ContentShow( BuildingData building ){			
			int next_building_id = BuildingConfig.GetNextBuildingId( building.building_id );
			int need_castle_level = BuildingConfig.GetRequiredCastleLevel( next_building_id );
			int need_player_level = BuildingConfig.GetRequirePlayerLevel( next_building_id);
			int need_wall_level = BuildingConfig.GetRequireWarColledgeLevel( next_building_id );
			
			int castle_level = BuildingManager.Instance.GetCastle().level;
			int player_level = DataManager.Instance().Player.Level;
			// Stays 0 when no Woodland building exists, so any positive requirement then blocks
			// the upgrade. Only the first building of that type is read.
			int wall_level = 0;
			if( BuildingManager.Instance.ContainType( (int)building_type.Woodland ) ){
				wall_level = BuildingManager.Instance.GetByType( (int)building_type.Woodland )[0].level;
			}
			
			// The checks run in order and only the first unmet one is shown. For example, a castle
			// at 5 that needs 6 shows the castle notice even if the player level is also too low.
			if( castle_level < need_castle_level){
				RequireCastleLevelShow( next_building_id , need_castle_level );
			}else if( player_level < need_player_level ){
				RequirePlayerLevelShow( building.building_id , need_player_level );				
			}else if( wall_level < need_wall_level ){
				RequireWarColledgeShow( building.building_id , need_wall_level );				
			}else{
				// The upgrade section appears only when all three requirements are met.
				AvaliableLevelupShow( next_building_id );
			}
			
			// Old rows are destroyed before new ones are added, so nothing from an earlier showing
			// remains.
			ClearProperties();
			SetFightPro( building.building_id , next_building_id );
			SetEffectType( building.building_id , next_building_id );
			SetCapacity( building.building_id , next_building_id );	
			SetExp( building.building_id , next_building_id );
			SetPropertyBg();
			
			ClearUnlock();
			SetUnlock( building.building_id , next_building_id );
			SetUnlockBg();
			
			SetDisablePos();
		}
		
		private void RequireWarColledgeShow( int building_id , int need_level ){
			up.SetActive( false );
			string disableT = string.Format( ScriptLocalization.Get("MajorCity/RequireWarColledgeLevel"), need_level);
			disableUp.text = disableT;
			disableUp.gameObject.SetActive( true );
		}
		
		private void RequireCastleLevelShow( int building_id, int need_castle_level){
			up.SetActive( false );
			string disableT = string.Format( ScriptLocalization.Get("MajorCity/RequireCastlLevel"), need_castle_level);
			disableUp.text = disableT;
			disableUp.gameObject.SetActive( true );
		}
		
		private void RequirePlayerLevelShow(int building_id, int need_player_level){
			up.SetActive( false );
			string disableT = string.Format( ScriptLocalization.Get("MajorCity/RequirePlayerLevel"), need_player_level);
			disableUp.text = disableT;
			disableUp.gameObject.SetActive( true );
		}
		
		private void AvaliableLevelupShow( int nxt_building_id ){
			up.SetActive( true );
			disableUp.gameObject.SetActive(false);	
			// Shows the upgrade section with the next level's build time, its wood and stone
			// costs, and its diamond price for finishing at once.
			cost_time.text = StringFormatUtil.TimeToString( 0 ,0,0,BuildingConfig.GetBuildingTime(nxt_building_id));
			
			SetCost( nxt_building_id );
			SetAtOnceAmount( nxt_building_id );
		}

		/////////战斗属性加成
		private void SetFightPro( int building_id , int nxt_building_id){
			int fight_type = BuildingConfig.GetFightType( building_id );
			int fight_id = BuildingConfig.GetFightID( building_id );
			int fight_id1 = BuildingConfig.GetFightID( nxt_building_id );
			// Fight rows are added only when the current level has a fight id and a next level
			// exists.
			if( fight_id>0 && nxt_building_id > 0){
				BuildingProperty.AddFightProperty( fight_type , fight_id , fight_id1, property_table.gameObject );				
			}
		}
		///////////////////功能特性		
		private void SetEffectType(int building_id , int nxt_building_id ){
			building_effect_type type = (building_effect_type)BuildingConfig.GetEffectType( building_id );
			if( type!= building_effect_type.NONE ){
				int subtype = BuildingConfig.GetEffectSubType( building_id );
				int value = BuildingConfig.GetEffectValue( building_id );
				int value1 = BuildingConfig.GetEffectValue( nxt_building_id );			
				// The last value passed is the gain from the upgrade. For example, an effect of 10
				// now and 15 next passes 5.
				BuildingProperty.GetProperty(  type ,subtype, value , value1 - value, property_table.gameObject); 
			}
			property_table.Reposition();
		}
		
		private void SetCapacity( int building_id , int nxt_building_id){
			building_store_type type = (building_store_type)BuildingConfig.GetStoreType(building_id);
			int wood_amount =  BuildingConfig.GetWoodCapacity( building_id);
			int nxt_wood_amount =  BuildingConfig.GetWoodCapacity(nxt_building_id);
			
			int gold_amount =  BuildingConfig.GetGoldCapacity( building_id);
			int nxt_gold_amount = BuildingConfig.GetGoldCapacity( nxt_building_id );
			
			int stone_amount =  BuildingConfig.GetStoneCapacity( building_id );
			int nxt_stone_amount = BuildingConfig.GetStoneCapacity( nxt_building_id );

			// A resource row appears when either level stores that resource, and then only if
			// capacity rises or there is no next level. For example, gold going from 1000 to 1000
			// adds no row.
			if(gold_amount>0 || nxt_gold_amount>0 ){
				if( nxt_building_id<=0 || ( nxt_gold_amount - gold_amount )>0){
					BuildingProperty.GetCapacityProperty(type, resource_type.GOLD , gold_amount , nxt_gold_amount - gold_amount, property_table.gameObject);
				}
			}
			
			if(wood_amount>0 || nxt_wood_amount>0){
				if( nxt_building_id<=0 || ( nxt_wood_amount - wood_amount )>0 ){
					BuildingProperty.GetCapacityProperty(type, resource_type.WOOD, wood_amount , nxt_wood_amount - wood_amount, property_table.gameObject);
				}
			}



			if( stone_amount >0 || nxt_stone_amount>0){
				if( nxt_building_id <= 0 || ( nxt_stone_amount - stone_amount )>0 ){
					BuildingProperty.GetCapacityProperty( type , resource_type.STONE, stone_amount, nxt_stone_amount - stone_amount , property_table.gameObject);
				}
				
			}
			property_table.repositionNow = true;
		}
		
		private void SetExp( int cur_building_id , int nxt_building_id ){
			int exp = BuildingConfig.GetExp( nxt_building_id );
			// Adds one row with the experience value configured for the next level.
			BuildingProperty.GetExpProperty(0 , exp , property_table.gameObject);
		}		
		
		private void ClearProperties(){
			foreach(Transform t in property_table.GetChildList()){
				GameObject.Destroy( t.gameObject );
			}
		}
		
		private void SetPropertyBg(){
			if( property_table.GetChildList().Count <=0  ){
				property_bg.gameObject.SetActive(false);
			}else{
				property_bg.gameObject.SetActive(true);
			}
			// The scroll reset runs 0.15 s later rather than now, after the table's pending layout
			// has been applied.
			this.InvokeEx( ResetScrollView , 0.15f);
		}
		
		private void ResetScrollView(){
			// With five or more rows, the scroll view is pivoted left and dragged back to its
			// start.
			if( property_table.GetChildList().Count>=5 ){
				UIScrollView scroll = property_table.GetComponentInParent<UIScrollView>();
				scroll.contentPivot = UIWidget.Pivot.Left;
				property_table.GetComponentInParent<UIScrollView>().SetDragAmount(0,0,false);
			}
		}
		
		#region 解锁建筑
		/// <summary>
		/// Adds one unlock icon per building listed for the next castle level. The label named
		/// "New" reads "new" or is hidden, and other labels show "X" plus the amount. Clicking an
		/// icon shows the type's description as a tooltip.
		/// </summary>
		private void SetCastleUnlock( int nxt_castle_id ){			
			List<UnlockData> unlockList = BuildingConfig.GetCastleLevelBuildings( nxt_castle_id );
			foreach(var u in unlockList){
				building_type type = (building_type)u.type;
				GameObject item = NGUITools.AddChild( unlock_table.gameObject , unlock_item.gameObject ) ;
				item.SetActive(true);
				item.GetComponent<UITexture>().mainTexture = Resources.Load( PathConst.ResBuildingIconRoot + BuildingConfig.GetTypeIcon((int)type) ) as Texture;
				UILabel[] labels = item.GetComponentsInChildren<UILabel>();
				foreach(var ll in labels){					
					if( ll.name.Equals("New") ){
						if(u.new_item){
							ll.text = "new";
						}else{
							ll.SetActive(false);
						}
					}else{
						ll.text = "X"+u.amount;
					}
				}
				// type and item are declared inside the loop body, so each icon's click handler
				// shows its own building's description.
				UIEventListener.Get(item).onClick = (x)=>{
					string des = BuildingConfig.GetBuildingDes((int)type);
					EditorTooltip.Tooltip(des ,  item.GetComponent<UITexture>(), 
					                      false, EditorTooltip.CornerType.CB, EditorTooltip.TextOverflow.ResizeHeight);
				};
			}
			unlock_table.repositionNow = true;
		}
		
		private void SetArmyUnlock( int building_id , int nxt_building_id ){
			List<army_type> cur_avaliable;
			List<army_type> nxt_avaliable;
			// Barracks and garrisons read their unit lists from different tables, keyed by the
			// building id modulo 100. For example, 1203 becomes 3.
			if( BuildingConfig.BuildingId2Type(building_id) == (int)building_type.Barrack  ){
				cur_avaliable = ArmyUtil.GetBarrackAvaliable( building_id % 100 );
				nxt_avaliable = ArmyUtil.GetBarrackAvaliable( nxt_building_id % 100 );
			}else{
				cur_avaliable = ArmyUtil.GetGarrisonAvaliable( building_id % 100 );
				nxt_avaliable = ArmyUtil.GetGarrisonAvaliable( nxt_building_id %100);
			}
			var Army_Type = GameConfig.GeneralConfig[ConfigTableName.Army_Type];
			for( int i=0;i<nxt_avaliable.Count;++i){
				army_type type = nxt_avaliable[i];
				// Only units the next level adds are listed; units already available are skipped.
				if(!cur_avaliable.Contains( type )){					
					GameObject item = NGUITools.AddChild( unlock_table.gameObject , unlock_item.gameObject ) ;
					item.SetActive(true);
					string texname = ArmyUtil.GetSquareIconName( ArmyUtil.GetArmyID((CArmyType)type), CampBelongType.Camp_Mine , 0);
					item.GetComponent<UITexture>().mainTexture = Resources.Load( PathConst.ResArmyIconRoot + texname + "_round" ) as Texture;
					UILabel[]  labels= item.GetComponentsInChildren<UILabel>();
					foreach( var t in labels){
						if( t.name.Equals("New")){
							t.text = "new";
						}else{
							t.SetActive( false );
						}
					}
					UIEventListener.Get(item).onClick = (x)=>{
						string des = ScriptLocalization.Get(Research.GetDes((int)type));
						EditorTooltip.Tooltip(des ,  item.GetComponent<UITexture>(), 
						                      false, EditorTooltip.CornerType.CB, EditorTooltip.TextOverflow.ResizeHeight);
					};
				}
			}
			unlock_table.repositionNow = true;
		}
		
		/// <summary>
		/// A castle lists buildings unlocked at its next level, and a barrack or garrison lists
		/// newly trainable units. Other types add no unlock rows.
		/// </summary>
		private void SetUnlock( int building_id , int nxt_building_id ){			
			int type = BuildingConfig.BuildingId2Type( building_id );
			int nxt_level = BuildingConfig.BuildingId2Level( nxt_building_id );
			if(type == (int)building_type.Castle ){
				SetCastleUnlock(nxt_level);
			}else if( type == (int)building_type.Barrack || type== (int)building_type.Garrison ){
				SetArmyUnlock( building_id , nxt_building_id );
			}
		}
		
		///////////////////清空解锁
		private void ClearUnlock(){			
			foreach( var t in unlock_table.GetChildList()){
				if( t.gameObject!= null){
					GameObject.Destroy( t.gameObject );
				}
			}			
		}
		
		private void SetUnlockBg(){			
			// The unlock block is hidden when empty. Otherwise it sits at 0 below the properties,
			// or moves up to 80 when there are no property rows.
			if( unlock_table.GetChildList().Count <=0  ){
				unlock_object.SetActive(false);
			}else{
				unlock_object.SetActive(true);
				if( property_table.GetChildList().Count>0){
					unlock_object.transform.SetLocalPositionY(0);
				}else{
					unlock_object.transform.SetLocalPositionY(80);
				}
			}
		}
		
		public static BuildingUpgradeWindow GetWindow(){
			// Instantiates the window prefab under the UI root and returns its component.
			GameObject go = NGUITools.AddChild( NGUITools.GetUIRoot().gameObject , Resources.Load( PathConst.GetUpgradeWindow()) as GameObject );
			return go.GetComponent<BuildingUpgradeWindow>();
		}

		public override void OnClickMask (UnityEngine.GameObject mask)
		{
			// Clicking outside the window hides and destroys it, the same as the close button.
			base.HideWindow(DestroyWindow);
		}
		#endregion

		private void OnLevelupListner()
		{
			HideWindow(DestroyWindow);
			BuildingUpgrade.RequestUpgrade(hole_id);
		}

		private void OnAtOnceListener()
		{
			HideWindow(DestroyWindow);
			BuildingAtOnce.RequestAtOnce(hole_id);
		}

		private void OnClose()
		{
			HideWindow(DestroyWindow);
		}
	}
}
