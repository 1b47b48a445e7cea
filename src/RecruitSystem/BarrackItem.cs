/*
 * Fills one recruit-list entry for a single army type. UpdateItem stores the type, then fills the
 * cost, icon and lock state. The time cost is the target type's time. The gold cost is only the
 * difference over the barrack's current troop, floored at zero, or the full price when the current
 * troop is WU. SetStatus reads the required barracks level from the Army_Type config table. It
 * locks the entry when the type is already recruited or the camp level is too low, and
 * SetRecruitEnable swaps the lock objects and tints.
 */
using UnityEngine;


namespace RecruitSystem
{
    using I2.Loc;

    public class BarrackItem : MonoBehaviour
    {
        public UITexture icon;              //兵种图标
        public UIWidget background;          //依赖开关影响的背景
        public UISprite detail;         //兵种类型标记
        public UIButton contain;            //兵种含有的按钮
        public GameObject disable_obj;      //开关锁住
        public UILabel des;                 //锁住的说明
        public GameObject enable_obj;       //开关敞开
        public UILabel time;                //招募时间
        public UILabel gold;                //招募需要的金币

        public bool recruit_enable;        //可招募
        public army_type army_type;

        public void UpdateItem(army_type troop_type, int cur_camp_level, army_type cur_troop_type)
        {
            // The field must be set before SetStatus, which reads army_type rather than a
            // parameter.
            army_type = troop_type;
            SetCost(troop_type, cur_troop_type);
            SetIcon(troop_type);
            SetStatus(cur_camp_level, cur_troop_type);

        }

        public void SetRecruitEnable(bool e)
        {
            recruit_enable = e;

            enable_obj.SetActive(e);
            disable_obj.SetActive(!e);

            if (e)
            {
                icon.color = NGUIColor.Normal;
                background.color = NGUIColor.Normal;
            }
            else
            {
                icon.color = NGUIColor.Disable;
                background.color = NGUIColor.Disable;
            }
        }

        public void SetStatus(int cur_camp_level, army_type cur_camp_type)
        {
            // The config row is indexed by the enum's integer value. int.Parse throws if the cell
            // is not a whole number.
            int require_camp_level = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Army_Type][(int)army_type][Army_Type.barracks_level]);
            // An already recruited type is always locked, whatever the camp level; its message is
            // also formatted with the required level.
            if (army_type == cur_camp_type)
            {
                SetRecruitEnable(false);
                string description = ScriptLocalization.Get("Recruit/AlreadyRecruit");
                des.text = string.Format(description, require_camp_level);
            }
            else
            {
                // A requirement of 5 unlocks at camp level 5 or higher; at level 4 the entry is
                // locked with the RequireCampLevel text.
                if (cur_camp_level >= require_camp_level)
                {
                    SetRecruitEnable(true);
                }
                else
                {
                    SetRecruitEnable(false);
                    string description = ScriptLocalization.Get("Recruit/RequireCampLevel");
                    des.text = string.Format(description, require_camp_level);
                }
            }
        }

        private void SetTime(int seconds)
        {
            string TimeString = StringFormatUtil.TimeToString(0, 0, 0, seconds);
            time.text = TimeString;
        }

        void SetGold(int amount)
        {
            // The cost turns red only when it is strictly greater than the player's gold; an exact
            // match stays white.
            if (amount > DataManager.Instance().Player.Gold)
            {
                gold.color = Color.red;
            }
            else
            {
                gold.color = Color.white;
            }

            // Positive amounts get group separators, e.g. 12345 becomes 12,345. The zero section
            // prints 0, which "#,#" alone would leave empty.
            gold.text = amount.ToString("#,#;0;0");
        }

        public void SetCost(army_type army_type, army_type cur_troop_type)
        {
            RecruitCostUnit req_unit = RecruitCostUnit.GetCostUnit(army_type);
            RecruitCostUnit cur_unit = RecruitCostUnit.GetCostUnit(cur_troop_type);

            SetTime(req_unit.seconds);
            if (cur_troop_type != army_type.WU)
            {
                // Switching from a troop costing 300 to one costing 500 charges 200; switching to
                // one costing 200 charges 0.
                int extra_gold = req_unit.gold - cur_unit.gold;
                SetGold(extra_gold > 0 ? extra_gold : 0);
            }
            else
            {
                SetGold(req_unit.gold);
            }
        }

        public void SetIcon(army_type army_type)
        {
            string texture_name = RecruitUtil.GetArmyTexture(army_type);
            // Resources.Load returns null when no texture exists at the root path plus name, which
            // leaves the icon without a texture.
            icon.mainTexture = Resources.Load<Texture>(PathConst.ResArmyIconRoot + texture_name);
        }

    }

}
