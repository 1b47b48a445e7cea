/*
 * Routes clicks and per-frame updates of a building's popup menu to the subsystem behind the hole.
 * Barracks go to BarrackManager and RecruitManager, ZHANZHENGXUEYUAN and TUSHUGUAN go to
 * ScienceSys research slots 1 and 2, and resource buildings go to ProductSys and BuildProduct.
 * Every method is static and keyed only by holeId, and each call reads live state from the
 * singleton managers, so results follow whatever those managers hold at that moment.
 * IsOptionBuilding and SetMenuIcon decide whether and how the option button appears, and the click
 * handlers act on it. OnMenuPanelTick refreshes the diamond cost and the collect button while the
 * menu is open.
 */
using UnityEngine;
using System;
using Construction;
using RecruitSystem;

namespace Construction
{
    public class MenuPanelUtil
    {
        /// <summary>
        /// The checks are independent ifs, so a hole matching several types runs each matching
        /// action in order; only the REQIQIU branch returns early, which skips the SHOUBEIYINGDI
        /// check after it.
        /// </summary>
        public static void OnClickOption(int holeId)
        {
            if (BarrackManager.Instance.Contain(holeId))
            {
                BarrackWindow.GetWindow().OpenCamp(holeId);
            }
            if (BuildingConfig.IsTypeInHole(building_type.ZHANZHENGXUEYUAN, holeId))
            {
                ScienceSys.CreateDlg();
            }
            if (BuildingConfig.IsTypeInHole(building_type.TUSHUGUAN, holeId))
            {
                ScienceSys.CreateTuShuGuan();
            }
            // Resource buildings collect only when ProductSys reports something to receive, and
            // the collect goes through the BuildProduct component on the building's behavior
            // GameObject, so that component must be present.
            if (BuildingConfig.IsTypeInHole(building_type.MINFANG, holeId)
                && ProductSys.Instance.HasResRecv(holeId))
            {
                BuildingManager.Instance.Get(holeId).behavior.gameObject.GetComponent<BuildProduct>().OnBtnReceive();
            }
            if (BuildingConfig.IsTypeInHole(building_type.JUMUCHANG, holeId)
                && ProductSys.Instance.HasResRecv(holeId))
            {
                BuildingManager.Instance.Get(holeId).behavior.gameObject.GetComponent<BuildProduct>().OnBtnReceive();
            }
            if (BuildingConfig.IsTypeInHole(building_type.CAISHICHANG, holeId)
                && ProductSys.Instance.HasResRecv(holeId))
            {
                BuildingManager.Instance.Get(holeId).behavior.gameObject.GetComponent<BuildProduct>().OnBtnReceive();
            }
            if (BuildingConfig.IsTypeInHole(building_type.REQIQIU, holeId))
            {
                // FindObjectOfType searches the loaded scene rather than using the hole, so when
                // no ReqiqiuSubBuilding exists no camera travel starts, but the method still
                // returns.
                if (UnityEngine.Object.FindObjectOfType<ReqiqiuSubBuilding>() != null)
                {
                    UnityEngine.Object.FindObjectOfType<ReqiqiuSubBuilding>().BeginCameraTravel();
                }
                return;
            }
            if (BuildingConfig.IsTypeInHole(building_type.SHOUBEIYINGDI, holeId))
            {
                GarrisonWindow.GetWindow().OpenGarrison(holeId,false);
            }
        }

        public static void OnClickCancel(int holeId)
        {

            // Construction or upgrade work on the building comes first: the cancel goes to
            // BuildingCancel and the method returns, so recruit and research cancels are reached
            // only when the building itself is not operating.
            if (BuildingManager.Instance.Contain(holeId) && BuildingManager.Instance.Get(holeId).IsOperating())
            {
                BuildingCancel.RequestCancel(holeId);
                return;
            }
            if (BarrackManager.Instance.Contain(holeId))
            {
                RecruitManager.Instance.Cancel(holeId);
            }
            if (BuildingConfig.IsTypeInHole(building_type.ZHANZHENGXUEYUAN, holeId))
            {
                // Slot 1 belongs to ZHANZHENGXUEYUAN and slot 2 to TUSHUGUAN, the same pairing
                // used by OnMenuPanelTick and IsOperating.
                ScienceSys.CancelBuiding(1);
            }
            if (BuildingConfig.IsTypeInHole(building_type.TUSHUGUAN, holeId))
            {
                ScienceSys.CancelBuiding(2);
            }
        }
        public static void OnClickSpeedup(int holeId)
        {
            // Same precedence as OnClickCancel: a building speedup returns before any recruit or
            // research speedup is considered.
            if (BuildingManager.Instance.Contain(holeId) && BuildingManager.Instance.Get(holeId).IsOperating())
            {
                BuildingSpeedup.Speedup(holeId);
                return;
            }
            if (BarrackManager.Instance.Contain(holeId))
            {
                RecruitManager.Instance.Speedup(holeId);
            }
            if (BuildingConfig.IsTypeInHole(building_type.ZHANZHENGXUEYUAN, holeId))
            {
                ScienceSys.Speedup(1);
            }
            if (BuildingConfig.IsTypeInHole(building_type.TUSHUGUAN, holeId))
            {
                ScienceSys.Speedup(2);
            }

        }
        /// <summary>
        /// Returns true when the hole's option button should be usable, and a hole unknown to
        /// BuildingManager is always false. Each check is independent, so a barrack that is
        /// recruiting falls through to the later type checks rather than returning false at once.
        /// The research buildings only need to be not Constructing, while the other listed types
        /// need IsOperating to be false. Example: a JUMUCHANG hole whose building reports
        /// IsOperating fails every branch and returns false.
        /// </summary>
        public static bool IsOptionBuilding(int holeId)
        {
            if (!BuildingManager.Instance.Contain(holeId)) return false;
            if (BarrackManager.Instance.Contain(holeId) &&
                !BarrackManager.Instance.Get(holeId).Recruiting()
                && !BuildingManager.Instance.Get(holeId).IsOperating()
                )
            {
                return true;
            }
            if (BuildingConfig.IsTypeInHole(building_type.ZHANZHENGXUEYUAN, holeId) &&
                !BuildingManager.Instance.Get(holeId).Constructing()
                )
            {
                return true;
            }
            if (BuildingConfig.IsTypeInHole(building_type.TUSHUGUAN, holeId) &&
                !BuildingManager.Instance.Get(holeId).Constructing()
                )
            {
                return true;
            }
            if (BuildingConfig.IsTypeInHole(building_type.SHOUBEIYINGDI, holeId) && !BuildingManager.Instance.Get(holeId).IsOperating())
            {
                return true;
            }
            if (!BuildingManager.Instance.Get(holeId).IsOperating())
            {
                if (BuildingConfig.IsTypeInHole(building_type.MINFANG, holeId))
                {
                    return true;
                }
                if (BuildingConfig.IsTypeInHole(building_type.JUMUCHANG, holeId))
                {
                    return true;
                }
                if (BuildingConfig.IsTypeInHole(building_type.CAISHICHANG, holeId))
                {
                    return true;
                }
            }
            // REQIQIU is tested through the building data's type field rather than through
            // BuildingConfig.IsTypeInHole.
            if (!BuildingManager.Instance.Get(holeId).IsOperating()
                && BuildingManager.Instance.Get(holeId).type == building_type.REQIQIU
                )
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// The first matching type wins and returns, and a hole of any other type leaves the
        /// button's sprite and color untouched. For resource buildings the icon is dimmed with
        /// NGUIColor.Disable when ProductSys has nothing to collect, matching the collect check in
        /// OnClickOption.
        /// </summary>
        public static void SetMenuIcon(UIButton sprite, int holeId)
        {
            if (BuildingConfig.IsTypeInHole(building_type.YUANZHENGYINGDI, holeId))
            {
                sprite.normalSprite = "recruit";
                return;
            }
            if (BuildingConfig.IsTypeInHole(building_type.ZHANZHENGXUEYUAN, holeId))
            {
                sprite.normalSprite = "search";
                return;
            }
            if (BuildingConfig.IsTypeInHole(building_type.TUSHUGUAN, holeId))
            {
                sprite.normalSprite = "search";
                return;
            }

            if (BuildingConfig.IsTypeInHole(building_type.MINFANG, holeId))
            {
                sprite.normalSprite = "icon_gold_normal";
                sprite.defaultColor = ProductSys.Instance.HasResRecv(holeId) ? NGUIColor.Normal : NGUIColor.Disable;
                return;
            }
            if (BuildingConfig.IsTypeInHole(building_type.JUMUCHANG, holeId))
            {
                sprite.normalSprite = "icon_wood_normal";
                sprite.defaultColor = ProductSys.Instance.HasResRecv(holeId) ? NGUIColor.Normal : NGUIColor.Disable;
                return;
            }
            if (BuildingConfig.IsTypeInHole(building_type.CAISHICHANG, holeId))
            {
                sprite.normalSprite = "icon_stone_normal";
                sprite.defaultColor = ProductSys.Instance.HasResRecv(holeId) ? NGUIColor.Normal : NGUIColor.Disable;
                return;
            }
            if (BuildingConfig.IsTypeInHole(building_type.REQIQIU, holeId))
            {
                sprite.normalSprite = "reqiqiu";
                return;
            }
            if (BuildingConfig.IsTypeInHole(building_type.SHOUBEIYINGDI, holeId))
            {
                sprite.normalSprite = "defense";
                return;
            }
        }
        /// <summary>
        /// Recomputes the speedup diamond cost shown on the menu. Each active source overwrites
        /// num, so the last active one wins, in the order building work, recruit, TUSHUGUAN
        /// research, ZHANZHENGXUEYUAN research; with nothing active the panel shows 0.
        /// </summary>
        public static void OnMenuPanelTick(MenuPanel menuPanel, int holeId)
        {
            int num = 0;
            var data = Construction.BuildingManager.Instance.Get(holeId);
            if (data != null && data.IsOperating())
            {
                num = ResourceConvert.TimeToDiamondsInBuilding(data.RemainMins(), data.OperationMins());
            }
            Barrack b = BarrackManager.Instance.Get(holeId);
            if (b != null && b.Recruiting())
            {
                num = ResourceConvert.TimeToDiamondsInRecruit(b.RemainMins(), b.RecruitMins());
            }
            // Research cost comes from ScienceSys; the finish time it also returns is not used
            // here.
            if (BuildingConfig.IsTypeInHole(building_type.TUSHUGUAN, holeId))
            {
                if (ScienceSys.Instance().Researching(2) != null)
                {
                    DateTime FinishTime;
                    num = ScienceSys.Instance().GetResearchingCost(2, out FinishTime);
                }
            }
            if (BuildingConfig.IsTypeInHole(building_type.ZHANZHENGXUEYUAN, holeId))
            {
                if (ScienceSys.Instance().Researching(1) != null)
                {
                    DateTime FinishTime;
                    num = ScienceSys.Instance().GetResearchingCost(1, out FinishTime);
                }
            }
            menuPanel.SetDiamond(num);
            // IsOperating also counts recruiting and research, so the collect state is applied
            // only when nothing on the hole is running; in every other case Btn3 is set back to
            // Normal.
            if (!IsOperating(holeId) &&
                ((BuildingConfig.IsTypeInHole(building_type.MINFANG, holeId)) ||
                (BuildingConfig.IsTypeInHole(building_type.JUMUCHANG, holeId)) ||
                (BuildingConfig.IsTypeInHole(building_type.CAISHICHANG, holeId))))
            {
                // Btn3 is the collect button for idle resource buildings and follows whether a
                // collect is available.
                if (ProductSys.Instance.HasResRecv(holeId))
                {
                    menuPanel.Btn3.SetState(UIButtonColor.State.Normal, true);
                }
                else
                {
                    menuPanel.Btn3.SetState(UIButtonColor.State.Disabled, true);
                }
            }
            else
            {
                menuPanel.Btn3.SetState(UIButtonColor.State.Normal, true);
            }
        }
        /// <summary>
        /// True when any work on the hole is running: building work, a barrack recruit, or the
        /// research slot tied to a TUSHUGUAN (2) or ZHANZHENGXUEYUAN (1) hole. Null building or
        /// barrack data counts as idle.
        /// </summary>
        public static bool IsOperating(int holeId)
        {
            var data = Construction.BuildingManager.Instance.Get(holeId);
            if (data != null && data.IsOperating())
            {
                return true;
            }
            Barrack b = BarrackManager.Instance.Get(holeId);
            if (b != null && b.Recruiting())
            {
                return true;
            }
            if (BuildingConfig.IsTypeInHole(building_type.TUSHUGUAN, holeId))
            {
                if (ScienceSys.Instance().Researching(2) != null)
                {
                    return true;
                }
            }
            if (BuildingConfig.IsTypeInHole(building_type.ZHANZHENGXUEYUAN, holeId))
            {
                if (ScienceSys.Instance().Researching(1) != null)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
