/*
 * GetWindow creates the window from a prefab, and OpenCamp then fills one item per recruitable
 * troop type, remembers the camp's hole ID and sets the static current. Clicking an item checks
 * that it can recruit, prices it, hides the window and asks RecruitWindow.ConfirmCost. On confirm,
 * RecruitManager either changes the troops of a full camp or recruits into an empty one.
 * HideWindow clears current and destroys the window after hiding.
 */
using UnityEngine;
using Construction;

namespace RecruitSystem
{
    /// <summary>
    /// The window of one barrack: every troop type its level may recruit, with time and cost; a
    /// pick recruits into an empty camp or changes the troops of a full one.
    /// </summary>
    public class BarrackWindow : BaseWindow
    {
        /// <summary>
        /// The open window, if any.
        /// </summary>
        public static BarrackWindow current;

        public UILabel title;
        public UIGrid container;
        public BarrackItem item_template;

        /// <summary>
        /// Hole ID of the open camp; both BarrackManager and BuildingManager are looked up by it.
        /// </summary>
        private int hole_id;

        public static BarrackWindow GetWindow()
        {
            Camera camera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
            GameObject window = NGUITools.AddChild(camera.gameObject, Resources.Load(PathConst.ResUIRoot + "Recruit/BarrackWindow") as GameObject);
            return window.GetComponent<BarrackWindow>();
        }

        public void OpenCamp(int hole)
        {
            current = this;
            hole_id = hole;
            ShowWindow(WindowShowEffect.COMMON);

            Barrack barrack = BarrackManager.Instance.Get(hole);
            BuildingData building = BuildingManager.Instance.Get(hole);
            title.text = building.name;
            // Only a full camp has troops to change from; the others pay the whole price.
            army_type cur_type = barrack.Full() ? barrack.cur_army_type : army_type.NULL;
            foreach (GameConfigs.ArmyType row in GameConfigs.Config.Instance.GetTable<GameConfigs.ArmyType>().Values())
            {
                // Troop types with a barracks level of 0 or less are left out of the list.
                if (row.barracks_level <= 0)
                {
                    continue;
                }
                // The template is copied once per row and each copy is activated here, so the
                // template itself can stay inactive.
                GameObject go = NGUITools.AddChild(container.gameObject, item_template.gameObject);
                go.SetActive(true);
                go.name = "army_" + row.army_type;
                BarrackItem item = go.GetComponent<BarrackItem>();
                // Each item gets the barrack building's level and cur_type; OnClickItem later
                // reads the item's recruit_enable, des and army_type.
                item.UpdateItem((army_type)row.army_type, building.level, cur_type);
                // item is declared inside the loop, so each click handler keeps its own item.
                UIEventListener.Get(item.contain.gameObject).onClick = (GameObject o) => { OnClickItem(item); };
            }
            container.Reposition();
        }

        private void OnClickItem(BarrackItem item)
        {
            if (!item.recruit_enable)
            {
                TipShow.MsgTipError(item.des.text);
                return;
            }
            Barrack barrack = BarrackManager.Instance.Get(hole_id);
            army_type type = item.army_type;
            int gold = RecruitCostUnit.GetCostUnit(type).gold;
            if (barrack.Full())
            {
                // Changing troops costs the difference: a new type priced at 500 gold replacing
                // one priced at 300 asks 200.
                gold -= RecruitCostUnit.GetCostUnit(barrack.cur_army_type).gold;
            }
            // The window hides before the confirm dialog opens, so current is already null while
            // the player decides.
            HideWindow();
            RecruitWindow.ConfirmCost(gold, 0, 0, () =>
            {
                // Full() is read again when the player confirms, so the camp's state at that
                // moment chooses between Change and Recruit.
                if (barrack.Full())
                {
                    RecruitManager.Instance.Change(hole_id, type);
                }
                else
                {
                    RecruitManager.Instance.Recruit(hole_id, type);
                }
            });
        }

        public override void HideWindow()
        {
            // Cleared only if this window is current, so closing an older window leaves a newer
            // one in place.
            if (current == this)
            {
                current = null;
            }
            HideWindow(() =>
            {
                DestroyWindow();
            });
        }
    }
}
