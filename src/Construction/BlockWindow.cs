/*
 * Shows the confirmation dialog for removing a map block. The block's type config supplies the
 * castle level required, the wood and stone gained and the gold price. Removal is refused with an
 * error tip when the castle level is too low. On confirm, the caller's success callback runs
 * directly when gold suffices. Otherwise a second dialog offers to cover the gold shortfall with
 * diamonds, and sends the player to recharge if diamonds are short too.
 */
using UnityEngine;
using Construction;
using System.Collections.Generic;
using System;

namespace Construction
{
    class BlockWindow : BuyResWindow
    {

        /// <summary>
        /// 弹出一个确认移除方块的窗口
        /// </summary>
        /// <param name="instance_id">方块的全局ID</param>
        /// <param name="succeed">移除成功的回调</param>
        public static void ShowDialog(int instance_id, OnVoidHandler succeed)
        {
            BlockData block = BlockManager.Instance.Get(instance_id);

            // An unknown instance ID throws ArgumentException before any UI appears.
            if (block == null)
                throw (new System.ArgumentException("找不到block: " + instance_id));


            GameConfigs.BlockType BlockConfig = GameConfigs.Config.Instance.Get<GameConfigs.BlockType>(block.block_type);
            int castle_level = BlockConfig.castle_level;

            //判断是否需要提升城堡等级
            if (castle_level > BuildingManager.Instance.GetCastle().level)
            {
                // The required castle level is formatted into the localized message, and no dialog
                // opens on this path.
                string test = string.Format(I2.Loc.ScriptLocalization.Get("UpgradCastleCutMore"), castle_level);
                TipShow.MsgTipError(test);
                return;
            }

            BuyResWindow window = BuyResWindow.GetDialog();

            //添加输出提示
            if (BlockConfig.wood_get > 0)
                window.AddItem((int)resource_type.WOOD, BlockConfig.wood_get);

            // Wood above and stone here are listed only when positive, so a block yielding nothing
            // shows no item rows.
            if (BlockConfig.stone_get > 0)
                window.AddItem((int)resource_type.STONE, BlockConfig.stone_get);

            window.SetPrice((int)resource_type.GOLD, BlockConfig.gold_cost);

            window.SetTitle(I2.Loc.ScriptLocalization.Get("REMOVE"));
            window.SetDes(I2.Loc.ScriptLocalization.Get("RemoveAndGain"));
            // The red price text warns up front that gold is short; the real check runs again on
            // confirm.
            if (DataManager.Instance().Player.Gold >= BlockConfig.gold_cost)
            {
                window.priceAmount.color = Color.white;
            }
            else
            {
                window.priceAmount.color = Color.red;
            }

            window.ok += delegate()
            {
                // Gold is read again at click time, since the balance may differ from when the
                // dialog opened.
                if (DataManager.Instance().Player.Gold >= BlockConfig.gold_cost)
                {
                    succeed();
                }
                else
                {
                    //否则判断粮食
                    int need_diamonds = ResourceConvert.ResourceToDiamondsInBuilding(resource_type.GOLD, BlockConfig.gold_cost, true);
                    List<ResourceData> lack_res = new List<ResourceData>();
                    // The lacking amount is the gold cost minus the current gold: a cost of 500
                    // with 320 owned lists 180 gold.
                    lack_res.Add(new ResourceData((int)resource_type.GOLD, BlockConfig.gold_cost - DataManager.Instance().Player.Gold));
                    BuyResWindow.GetDialog().ShowDialog(true, I2.Loc.ScriptLocalization.Get("SpendDiamonds"), I2.Loc.ScriptLocalization.Get("SpendDiamondsDes"),
                        need_diamonds, lack_res, delegate()
                        {
                            //钻石数不够
                            if (need_diamonds > DataManager.Instance().Player.Diamond)
                            {
                                // Diamonds are compared only when the second dialog is confirmed;
                                // with too few, recharge opens and succeed is not called.
                                GotoRecharge.Show();
                            }
                            else
                            {
                                //发送消息给服务端
                                succeed();
                            }
                        });
                }
            };
            // The dialog is shown only after every handler above is attached.
            window.ShowDialog(true);
        }
    }
}
