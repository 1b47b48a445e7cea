/*
 * Keeps the list of resource blocks on the map, loads it once from the server and handles
 * harvesting them. Init fills the list asynchronously and sets the ready flag, so callers should
 * check Ready before relying on Get, Contain or BindTreePanel. Reap looks up a block's config,
 * shows the block dialog, asks for confirmation when the yield would exceed storage, and then
 * calls ConfirmReap. ConfirmReap plays the resource animations, removes the block locally, charges
 * gold or diamonds and then reports the harvest to the server.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Thrift.Async;
using System.Reflection;

namespace Construction
{
    public class BlockManager
    {
        private static BlockManager instance;
        /// <summary>
        /// Created lazily on first access; the constructor stays public, so other instances with
        /// their own lists can still be created.
        /// </summary>
        public static BlockManager Instance
        {
            get
            {
                if(instance == null)
                {
                    instance = new BlockManager();
                }
                return instance;
            }
        }
        private bool ready = false;
        /// <summary>
        /// Holds every loaded block; it is filled only by the Init callback and shrinks as blocks
        /// are reaped.
        /// </summary>
        private List<BlockData> blocks = new List<BlockData>();
        public BlockManager()
        {

        }
        /// <summary>
        /// 地图模块调用查询是否含有blocks，按照instance_id查询
        /// </summary>
        /// <param name="instance_id"></param>
        /// <returns></returns>
        public bool Contain(int instance_id)
        {
            // Linear search by instance_id, so the cost grows with the number of blocks.
            int indexOf = blocks.FindIndex(target => target.instance_id == instance_id);
            return indexOf >= 0;
        }

        public List<BlockData> Get()
        {
            // Returns the live list, so any change a caller makes is seen by this manager.
            return blocks;
        }

        public BlockData Get(int instance_id)
        {
            // Gives null when no block has this instance_id; Reap relies on that to report a
            // missing block.
            return blocks.Find(block => block.instance_id == instance_id);
        }
        /// <summary>
        /// 获取BLock列表是异步过程，ready返回真才可以
        /// </summary>
        /// <returns></returns>
        public bool Ready()
        {
            // The ready flag only becomes true inside the Init callback, so this is false until
            // the server reply has been processed.
            return ready && !(blocks.Count < 0);
        }

        public void Clear()
        {
            blocks.Clear();
            ready = false;
        }
        /// <summary>
        /// 注册block信息，将block信息保存到block数组中，地图模块初始化的时候调用注册block
        /// </summary>
        public void Init()
        {
            // Once a load has succeeded, calling Init again neither reloads nor clears the list.
            if (Ready())
            {
                return;
            }
            // Drops any leftover data before the request so the reply does not add duplicates.
            Clear();
           Network.Client.get_resource_blocks(new AsyncMethodCallback((MethodInfo mi, object client) =>
            {
                try
                {
                    List<resource_block> result = RpcResult.getResult<List<resource_block>>(mi, client);
                    for (var i = 0; i < result.Count; i++)
                    {
                        // The server's Block_id is shifted by a fixed base to form the instance_id
                        // that the map and ConstructionManager use.
                        BlockData block = new BlockData(result[i].Block_id + zentafenConstants.resource_block_instanceid_base, result[i].Block_type);
                        blocks.Add(block);
                    }
                    ready = true;
                }
                catch (resource_block_exception e)
                {
                    LogDebug.LogError("获取block数据错误");
                    LogDebug.LogError(e.Error_code);
                    // On failure ready stays false, so a later Init call sends the request again.
                    Network.network.Destroy();
                }
            }));
        
        }
        /// <summary>
        /// 收取指定instance_id的Block
        /// </summary>
        /// <param name="instance_id"></param>
        public void Reap(int instance_id)
        {
            BlockData block = blocks.Find(target => target.instance_id == instance_id);
            if (block == null)
            {
                // Throws when the id is unknown instead of showing the dialog.
                throw new System.ArgumentException("找不到block: " + instance_id);
            }
            var confg = GameConfigs.Config.Instance.Get<GameConfigs.BlockType>(block.block_type);
            BlockWindow.ShowDialog(instance_id, () =>
            {
                // For example, wood_get 300 with 800 wood and capacity 1000 gives 1100, so the
                // player is first asked to accept losing the overflow.
                if (confg.wood_get + DataManager.Instance().Player.Wood > DataManager.Instance().Player.WoodCapcity
                || confg.stone_get + DataManager.Instance().Player.Stone > DataManager.Instance().Player.StoneCapcity)
                {
                    ConfirmWindow dialog = ConfirmWindow.GetDialog();
                    dialog.ShowDialog(true, I2.Loc.ScriptLocalization.Get("AbandonResourceDes"), I2.Loc.ScriptLocalization.Get("AbandonResource"), (ok) => { 
                        if(ok)
                        {
                            ConfirmReap(instance_id, confg);
                        }});
                }
                else
                {
                    ConfirmReap(instance_id, confg);
                }
            });
        }
        private void ConfirmReap(int instance_id, GameConfigs.BlockType config)
        {
            NewMajorCity.Instance.SelectedModel = null;
            ConstructionModel model = ConstructionManager.Instance.GetPlayerModel(instance_id);
            // The hex grid cell of the model is turned into a world position, which is the start
            // point of the resource animations.
            Vector3 world_0 = Extensions.XZToWorld(HoneyComb.HexCoordinates.HexToWorld(Extensions.ToVector3i(model.GridXY)));
            if (config.wood_get > 0)
            {
                // Projects the map position through the main camera into the UI root's camera
                // space, so the animation starts where the block is on screen.
                Vector3 local = NGUIMath.WorldToLocalPoint(world_0, Camera.main, NGUITools.GetUIRoot().GetComponentInChildren<Camera>(), null);
                ReceiveMotionManager.Instance().Play(resource_type.WOOD, config.wood_get, local, ProductSys.getTarget(resource_type.WOOD));
            }
            if (config.stone_get > 0)
            {
                Vector3 local = NGUIMath.WorldToLocalPoint(world_0, Camera.main, NGUITools.GetUIRoot().GetComponentInChildren<Camera>(), null);
                ReceiveMotionManager.Instance().Play(resource_type.STONE, config.stone_get, local, ProductSys.getTarget(resource_type.STONE));
            }
            model = null;
            // The block is taken out of the list and the map before the server answers; the reply
            // below only reports errors.
            blocks.RemoveAll(x => x.instance_id == instance_id);

            ConstructionManager.Instance.RemovePlayerModel(instance_id);
            ConstructionManager.Instance.RemoveMapData(instance_id);


            // If gold does not cover gold_cost, the lacking gold is charged in diamonds through
            // ResourceConvert and gold drops to 0. For example, a cost of 500 with 200 gold prices
            // the missing 300. With 600 gold, the player keeps 100.
            int cost = config.gold_cost - DataManager.Instance().Player.Gold;
            if(cost > 0)
            {
                // The conversion is given the whole gold_cost, not only the shortfall stored in
                // cost.
                DataManager.Instance().Player.Diamond -= ResourceConvert.ResourceToDiamondsInBuilding(resource_type.GOLD, config.gold_cost, true);
                DataManager.Instance().Player.Gold = 0;
            }
            else
                DataManager.Instance().Player.Gold -= config.gold_cost;
            // Requests fresh player data after the local resource change.
            PlayerRes.RequestPlayerInfo();

         
            Network.Client.reap_block(instance_id, new AsyncMethodCallback((MethodInfo mi, object client) =>
            {
                try
                {
                    // The result is read only so that a failed call raises the exception handled
                    // below.
                    reap_block_res result = RpcResult.getResult<reap_block_res>(mi, client);
                }
                catch (resource_block_exception e)
                {
                    LogDebug.LogError(e.Error_code);
                    WarningWindow warn = WarningWindow.GetDialog();
                    var label = I2.Loc.ScriptLocalization.Get("NetworkErrorAndReconnect");
                    warn.ShowDialog(true, label, () => {
                        // The warning's callback starts a full reconnect of the game.
                        Singleton<Game>.Instance.Reconnect();
                    }
                       );
                    warn.BringToTop();
                }
            }));
        }


        /// <summary>
        /// 为Blocks中的模型添加砍树面板
        /// </summary>
        public void BindTreePanel()
        {
            // This reads the list through the singleton, so on any other instance it is not that
            // instance's own field.
            var blocks = Construction.BlockManager.Instance.Get();
            foreach (BlockData block in blocks)
            {
                ConstructionModel model = ConstructionManager.Instance.GetPlayerModel(block.instance_id);
                var config = GameConfigs.Config.Instance.Get<GameConfigs.BlockType>(block.block_type);
                var objectId = config.o_id;
                // The model is switched to the object id from the block type's config, and only
                // when the two differ.
                if (model.ObjectId != objectId)
                {
                    model.ObjectId = objectId;
                }

                // A cut-tree panel is loaded from resources and attached to each block model at
                // its origin with zero rotation, inactive until something enables it.
                GameObject obj = UnityEngine.GameObject.Instantiate(Resources.Load(PathConst.GetCutTreePanel()) as GameObject) as GameObject;
                obj.transform.parent = model.transform;
                obj.transform.localEulerAngles = new Vector3(0, 0, 0);
                obj.transform.localPosition = Vector3.zero;
                obj.SetActive(false);
                obj.name = "cut_tree_panel";
            }
        }
    }
}
