/*
 * Builds one row of a building's stat list in the UI. Each static helper creates the property
 * prefab under a parent, then fills its name label, icon, current value and optional gain label.
 * It also stores a localization key for the tooltip shown when the row is clicked.
 * AddFightProperty chooses which combat rows to add from a fight type and two fight ids: one for
 * the current level and one for the next, where a next id of zero or less means there is no next
 * level. The other public helpers take ready values and return the row, or null when GetProperty
 * gets an unhandled effect type.
 */
using UnityEngine;

namespace Construction
{
    /// <summary>
    /// Component on the property prefab; its label and sprite fields are set by the static helpers
    /// right after creation.
    /// </summary>
    public class BuildingProperty : MonoBehaviour
    {


        //属性类型

        public int property_id;

        /// <summary>
        /// Raw number behind pro_value, set by the trap, protection, production, capacity and
        /// experience helpers; the other combat rows leave it at its default.
        /// </summary>
        public int value;

        /// <summary>
        /// Gain over value at the next level, such as the next trap effect minus the current one.
        /// </summary>
        public int add_value;

        /// <summary>
        /// Localization key whose text OnClick shows as the tooltip.
        /// </summary>
        public string tip_key;

        public UILabel pro_name;
        public UISprite pro_icon;
        public UILabel pro_value;
        public UILabel pro_add;
        private building_effect_type building_effect;

        /// <summary>
        /// Looked up with GetComponent on every read, not cached.
        /// </summary>
        public UIWidget pro_widget { get { return  GetComponent<UIWidget>();} }

        public void Start()
        {

        }


        /// <summary>
        /// NGUI sends OnClick to the row when it is clicked; the tooltip is anchored to the icon,
        /// and its height is resized to fit the text.
        /// </summary>
        public void OnClick()
        {
            EditorTooltip.Tooltip(I2.Loc.ScriptLocalization.Get(tip_key), pro_icon, false, EditorTooltip.CornerType.CB, EditorTooltip.TextOverflow.ResizeHeight);
        }

        public static GameObject CreatePropertyObject(GameObject parent)
        {
            // Loads the prefab from the PathConst path on each call and adds a copy as a child of
            // parent through NGUI.
            return NGUITools.AddChild(parent, Resources.Load(PathConst.GetBuildingProperty()) as GameObject);
        }

        public static BuildingProperty CreateProperty(GameObject parent)
        {
            // Assumes the prefab carries a BuildingProperty component; otherwise this returns null
            // and the callers' field writes throw.
            return CreatePropertyObject(parent).GetComponent<BuildingProperty>();
        }

        public static void AddFightProperty(int fight_type, int pre_fight_id, int nxt_fight_id, GameObject parent)
        {
            // No rows are added when there is no current fight id or for fight type 1; types other
            // than 2 and 3 add nothing either.
            if (pre_fight_id <= 0 || fight_type == 1) return;
            switch (fight_type)
            {
                // Rows are created in this order: HP, attack, attack range, guard range, attack
                // interval. Each one skips itself when its data is missing.
                case 3:
                    GetHPProperty(pre_fight_id, nxt_fight_id, parent);
                    GetAttackProperty(pre_fight_id, nxt_fight_id, parent);
                    GetRangeProperty(pre_fight_id, nxt_fight_id, parent);
                    GetGuardProperty(pre_fight_id, nxt_fight_id, parent);
                    GetCDProperty(pre_fight_id, nxt_fight_id, parent);
                    break;
                case 2:
                    GetTrapProperty(pre_fight_id, nxt_fight_id, parent);
                    break;
            }
        }

        //间隔时间属性
        private static void GetCDProperty(int pre_fight_id, int nxt_fight_id, GameObject parent)
        {
            int pre_cd = FightTempUtil.GetRoundsCDforAttack(pre_fight_id);
            //上一等级没CD  不用加
            if (pre_cd <= 0 || nxt_fight_id > 0)
            {
                return;
            }
            BuildingProperty property = CreateProperty(parent);
            property.pro_icon.spriteName = "time";
            property.pro_name.text = I2.Loc.ScriptLocalization.Get("MajorCity/AttackCD");
            property.tip_key = "AttackCDDes";
            property.pro_value.text = pre_cd.ToString();//攻击一次所需时间(秒)
            // The gain text is cleared, but the label stays active.
            property.pro_add.text = string.Empty;

        }

        //陷阱
        private static void GetTrapProperty(int pre_trap,int nxt_trap, GameObject parent)
        {
            // Unlike the other combat rows, a trap row is always created; its name and value text
            // depend on the current trap's effect kind.
            BuildingProperty property = CreateProperty(parent);
            property.pro_icon.spriteName = "hurt";
            property.tip_key = "TrapDamageDes";
            TrapEffectType type = TrapUtil.GetEffectType(pre_trap);
           
            property.value = TrapUtil.GetEffectValue(pre_trap);
            // Effect kinds other than Desc_1 and Desc_3 leave the prefab's own name and value text
            // in place, although value is still stored.
            switch (type)
            {
                case TrapEffectType.Desc_1:
                    property.pro_name.text = I2.Loc.ScriptLocalization.Get("MajorCity/TrapProPer");
                    property.pro_value.text = property.value + "%";
                    break;
                case TrapEffectType.Desc_3:
                    property.pro_name.text = I2.Loc.ScriptLocalization.Get("MajorCity/TrapPro");
                    property.pro_value.text = property.value.ToString();
                    break;
            }
            property.pro_add.gameObject.SetActive(nxt_trap > 0);
            if (nxt_trap > 0)
            {
                // Example: an effect of 10 now and 15 next gives add_value 5, shown as +5, or +5%
                // for Desc_1.
                property.add_value = TrapUtil.GetEffectValue(nxt_trap) - property.value;
                property.pro_add.text = "+" + property.add_value;
                if (type == TrapEffectType.Desc_1) {
                    property.pro_add.text += "%";
                }

            }
        }


        //驻防范围
        private static void GetGuardProperty(int pre_fight_id, int nxt_fight_id,  GameObject parent)
        {
            int pre_range = FightTempUtil.GetGuardRange(pre_fight_id);
            int nxt_range = 0;
            if (pre_range <= 0)
            {
                return;
            }
            if (nxt_fight_id > 0)
            {
                nxt_range = FightTempUtil.GetGuardRange(nxt_fight_id);
                // An unchanged range at the next level means no row at all.
                if (pre_range == nxt_range)
                {
                    return;
                }
            }
            BuildingProperty property = CreateProperty(parent);
            property.pro_name.text = I2.Loc.ScriptLocalization.Get("MajorCity/GuardRange");
            property.tip_key = "GuardRangeDes";
            property.pro_icon.spriteName = "striking_range";
            property.pro_value.text = pre_range.ToString();
            property.pro_add.gameObject.SetActive(nxt_fight_id > 0);
            if (nxt_fight_id > 0)
            {
                
                // Shows the plain difference without the + sign the other rows use; for example,
                // range 3 going to 5 shows 2.
                property.pro_add.text = (nxt_range - pre_range).ToString();
            }
        }

        //攻击距离
        private static void GetRangeProperty(int pre_fight_id, int nxt_fight_id, GameObject parent)
        {
            // Attack range is listed only when there is no next level.
            if (nxt_fight_id > 0)
            {
                return;
            }
            int pre_min = FightTempUtil.GetMinAttackRange(pre_fight_id);
            int pre_max = FightTempUtil.GetMaxAttackRange(pre_fight_id);
            // Skipped only when both bounds are zero or less.
            if (pre_min <= 0 && pre_max <= 0)
            {
                return;
            }
            BuildingProperty property = CreateProperty(parent);
            // A span is shown only when the bounds differ and the lower one isn't 1. For example,
            // min 2 and max 5 shows 2~5, while min 1 and max 5 shows just 5.
            if (pre_min != pre_max && pre_min != 1)
            {
                property.pro_value.text = pre_min + "~" + pre_max;
            }
            else
            {
                property.pro_value.text = pre_max.ToString();
            }
            property.pro_add.gameObject.SetActive(nxt_fight_id > 0);
            if (nxt_fight_id > 0)
            {
                int nxt_min = FightTempUtil.GetMinAttackRange(nxt_fight_id);
                int nxt_max = FightTempUtil.GetMaxAttackRange(nxt_fight_id);


                if (nxt_min != nxt_max && nxt_min != 1)
                {
                    property.pro_add.text = "+" + (nxt_min - pre_min) + "~" + (nxt_max - pre_max);
                }
                else
                {
                    property.pro_add.text = "+" + (nxt_min - pre_min);
                }

            }
            
            property.pro_name.text = I2.Loc.ScriptLocalization.Get("Science/Up/StrikingRange");
            property.tip_key = "AttackRangeDes";
            property.pro_icon.spriteName = "striking_range";

        }

        //血量
        private static void GetHPProperty(int pre_fight_id, int nxt_fight_id, GameObject parent)
        {
            int pre_hp = FightTempUtil.GetHP(pre_fight_id);
            if (pre_hp <= 0)
            {
                return;
            }
            // Skipped when a next level exists but doesn't raise HP; for example, 1000 now and
            // 1200 next shows 1000 with +200.
            if (nxt_fight_id > 0 && FightTempUtil.GetHP(nxt_fight_id)- pre_hp <= 0)
            {
                return;
            }
            BuildingProperty property = CreateProperty(parent);
            property.pro_value.text = pre_hp.ToString();
            property.pro_add.gameObject.SetActive(nxt_fight_id > 0);

            if (nxt_fight_id > 0 )
            {
                int nxt_hp = FightTempUtil.GetHP(nxt_fight_id);
                if (nxt_hp > 0)
                {
                    property.pro_add.text = "+" + (nxt_hp - pre_hp).ToString();
                }
                else
                { 
                    property.pro_add.gameObject.SetActive(false);
                }
            }
            
            property.pro_name.text = I2.Loc.ScriptLocalization.Get("MajorCity/HP");
            property.tip_key = "HPDes";
            property.pro_icon.spriteName = "curhp";
        }

        //攻击
        private static void GetAttackProperty(int pre_fight_id, int nxt_fight_id, GameObject parent)
        {
            // Here nxt_min and nxt_max hold the current level's attack from pre_fight_id, while
            // pre_min and pre_max below hold the next level's.
            int nxt_min = FightTempUtil.GetAttackMinVal(pre_fight_id);
            int nxt_max = FightTempUtil.GetAttackMaxVal(pre_fight_id);
            if (nxt_min <= 0 && nxt_max <= 0)
            {
                return;
            }
            BuildingProperty property = CreateProperty(parent);
            property.pro_value.text = nxt_min + "~" + nxt_max;
            
            property.pro_add.gameObject.SetActive(nxt_fight_id > 0);
            if (nxt_fight_id > 0)
            {
                int pre_min = FightTempUtil.GetAttackMinVal(nxt_fight_id);
                int pre_max = FightTempUtil.GetAttackMaxVal(nxt_fight_id);
                // Example: 10~20 now and 12~25 next gives +2~5; the gain is shown even when it is
                // zero.
                property.pro_add.text = "+" + (pre_min - nxt_min) + "~" + (pre_max - nxt_max);
            }
            property.pro_name.text = I2.Loc.ScriptLocalization.Get("MajorCity/AttackDamage");
            property.tip_key = "AttackDes";
            property.pro_icon.spriteName = "fighting";
        }


        /// <summary>
        /// sub is read only for production, where it is cast to the produced resource kind; any
        /// effect type other than production or resource protection returns null and creates
        /// nothing.
        /// </summary>
        public static BuildingProperty GetProperty(building_effect_type type,int sub, int value, int add, GameObject parent)
        {
            switch (type)
            {
                case building_effect_type.PRODUCTION:
                {
                    return GetProductProperty((building_effect_production_type)sub, value, add, parent);
                }
                case building_effect_type.RESOURCE_PROTECT:
                {
                    return GetProctectProperty( value, add, parent);
                }
            }
            return null;
        }



        private static BuildingProperty GetProctectProperty(int value, int add, GameObject parent)
        {
            BuildingProperty property = CreateProperty(parent);
            property.value = value;
            property.add_value = add;
            property.pro_add.gameObject.SetActive(add > 0);
            // A gain of 5 shows as +5%; a zero or negative gain is formatted without the + sign,
            // and its label is hidden.
            property.pro_add.text = add > 0 ? "+" + add.ToString() + "%" : add.ToString() + "%";
            property.pro_value.text = value.ToString() + "%";
            property.pro_name.text = I2.Loc.ScriptLocalization.Get("MajorCity/ProtectPercent");
            property.tip_key = "ProtectResourceDes";
            property.pro_icon.spriteName = "protect";
            return property;
        }


        public static  BuildingProperty GetProductProperty(building_effect_production_type type, int value, int add, GameObject parent)
        {
            BuildingProperty property = CreateProperty(parent);
            property.value = value;
            property.add_value = add;
            property.pro_add.gameObject.SetActive(add > 0);
            property.pro_add.text = add > 0 ? "+" + (add).ToString() : (add).ToString();

            property.pro_value.text = (value).ToString();
            property.tip_key = "ProductionRateDes";

            // Resource kinds other than gold, wood and stone keep the prefab's name and icon.
            if (type == building_effect_production_type.GOLD)
            {
                property.pro_name.text = I2.Loc.ScriptLocalization.Get("MajorCity/GoldPerHour");
                property.pro_icon.spriteName = "cost";
            }
            else if (type == building_effect_production_type.WOOD)
            {
                property.pro_name.text = I2.Loc.ScriptLocalization.Get("MajorCity/WoodPerHour");
                property.pro_icon.spriteName = "wood_capacity";
            }
            else if (type == building_effect_production_type.STONE)
            {
                property.pro_name.text = I2.Loc.ScriptLocalization.Get("MajorCity/StonePerHour");
                property.pro_icon.spriteName = "stone_capacity";
            }
            return property;
        }

        public static BuildingProperty GetCapacityProperty(building_store_type store_type,resource_type type, int value, int add, GameObject parent)
        {
            BuildingProperty property = CreateProperty(parent);
            // Unknown store types fall back to the storage capacity name and tooltip.
            switch(store_type)
            {
                case building_store_type.PRODUCER:
                    property.pro_name.text = I2.Loc.ScriptLocalization.Get("MajorCity/ProduceCapacity");
                    property.tip_key = "ProduceCapacityDes";
                    break;
                case building_store_type.REPOSITORY:
                    property.pro_name.text = I2.Loc.ScriptLocalization.Get("MajorCity/StorageCapacity");
                    property.tip_key = "StorageCapacityDes";
                    break;
                case building_store_type.VAULT:
                    property.pro_name.text = I2.Loc.ScriptLocalization.Get("MajorCity/VaultCapacity");
                    property.tip_key = "VaultCapacityDes";
                    break;
                default:
                    property.pro_name.text = I2.Loc.ScriptLocalization.Get("MajorCity/StorageCapacity");
                    property.tip_key = "StorageCapacityDes";
                    break;
            }


            switch (type)
            {
                case resource_type.GOLD:
                    property.pro_icon.spriteName = "cost";
                    break;
                case resource_type.WOOD:
                    property.pro_icon.spriteName = "wood_capacity";
                    break;
                case resource_type.STONE:
                    property.pro_icon.spriteName = "stone_capacity";
                    break;
                default:
                    // Any other resource type clears the icon.
                    property.pro_icon.spriteName = string.Empty;
                    break;
            }
            property.value = value;
            property.add_value = add;
            property.pro_add.gameObject.SetActive(add > 0);
            // The custom format puts + before a grouped positive number, so 12000 becomes +12,000
            // with the current culture's separator; zero formats as an empty string, and the label
            // is hidden then anyway.
            property.pro_add.text = add.ToString("+#,#;");
            // The third format section makes zero show as 0 instead of an empty string; 1500 shows
            // as 1,500.
            property.pro_value.text = value.ToString("#,#;;0");
            return property;
        }

        public static BuildingProperty GetExpProperty(int value, int add, GameObject parent)
        {
            BuildingProperty property = CreateProperty(parent);

            property.value = value;
            property.add_value = add;

            // Here the value label carries the experience gain and is hidden when there is none;
            // the gain label is always hidden.
            property.pro_value.gameObject.SetActive(add>0);
            property.pro_value.text = add > 0 ? "+" + add.ToString() : add.ToString();
            // Fixed colour built from byte components divided by 255.
            property.pro_value.color = new Color(0x02 / 255.0f, 0xde / 255.0f, 0x96 / 255.0f);
            property.pro_add.gameObject.SetActive(false);
            property.pro_name.text = I2.Loc.ScriptLocalization.Get("MajorCity/GetBuildingExp");
            property.tip_key = "ExpPointsDes";
            property.pro_icon.spriteName = "experience";
            return property;
        }

    }

}
