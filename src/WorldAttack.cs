/*
 * Takes the player from picking a world island to running its battle scene. ViewIsland gets the
 * attacker forces, either from the server or from NewbiewLevelUtil, and hands them to DoAttack,
 * which starts an Investigation battle. DoAttackIsland checks the armies and the gold, may offer a
 * diamond purchase, and then calls AttackIsland, which starts the battle on the server, deducts
 * its costs and enters it in Normal mode. EnterBattle fetches the enemy data for the island's
 * enemy type before running BattleSceneHandler. The static _waittingNet counter is raised before
 * each of these server requests and lowered in its callback.
 */
using UnityEngine;
using Planet;
using I2.Loc;
using Thrift.Async;
using System;
using PlaneHexMap;
using System.Collections.Generic;
using System.Reflection;

public class WorldAttack
{
    /// <summary>
    /// Per-class count of outstanding requests. DoAttack and AttackIsland reset it with Clear. Each
    /// request path calls Increase before sending and Decrease in its callback.
    /// </summary>
    static public NetWaitQueue _waittingNet = new NetWaitQueue();
    static public void ViewIsland(int island)
    {
        attacker_forces pForces = null;
        WorldIslandData island_data = DataManager.Instance().worldIslands[island];
        if (island_data.data.Level_player_id == 2005)
        {                            
            // get_forces answers asynchronously, so ViewIsland returns before the battle starts.
            // DoAttack runs later, inside the callback, with the forces read from the RPC result.
            Network.Client.get_forces(
               (MethodInfo mi, System.Object obj) =>
               {
                   pForces = RpcResult.getResult<attacker_forces>(mi, obj);
                   WorldAttack.DoAttack(pForces, island_data);

               }
            );
        }
        else if (NewbiewLevelUtil.IsNewbiewLevel(island_data.data.Level_player_id))
        {
            // Newbie levels build their forces locally, so DoAttack runs at once without a server
            // round trip.
            pForces = NewbiewLevelUtil.GetForces(island_data.data.Level_player_id);
            WorldAttack.DoAttack(pForces, island_data);
          
        }
        else
        {
            Network.Client.get_forces(
               (MethodInfo mi, System.Object obj) =>
               {
                   pForces = RpcResult.getResult<attacker_forces>(mi, obj);
                   WorldAttack.DoAttack(pForces, island_data);
                  
               }
            );
        }
        
    }

    /// <summary>
    /// Reports whether _waittingNet still holds a count, that is, whether some Increase made by
    /// this class has not yet been matched by a Decrease.
    /// </summary>
    static public bool IsWaittingNet()
    {
        return _waittingNet.HasRef();
    }
    /// <summary>
    /// The BattleData gets 0 as its first argument here. AttackIsland is where battleID is later
    /// set, from the start_battle result.
    /// </summary>
    static private void DoAttack(attacker_forces forces, WorldIslandData island_data)
    {
        _waittingNet.Clear();
        BattleData battleData = new BattleData(0, island_data, forces);
        EnterBattle(battleData, InitType.Investigation);
    }
    /// <summary>
    /// Works only on WorldBattle's current battleData. The level, island and forces sent to
    /// start_battle all come from it.
    /// </summary>
    static public void AttackIsland(int islandID)
    {
        _waittingNet.Clear();
        BattleData battleData = WorldBattle.GetInstance().battleData;
        battleData.normalAttack = true;
        // The counter and the loading overlay are raised before the RPC. Every path in the
        // callback must lower both, or IsWaittingNet stays true and the overlay stays up.
        _waittingNet.Increase();
        NetLoadingHandler.Instance().StartLoading(1f);
        Network.Client.start_battle(
            battleData.island.data.Level_player_id,
            battleData.island.data.Island_id,
            battleData.forces,
            true,
            (MethodInfo mi, System.Object obj) =>
            {

                try
                {
                    start_battle_res res = RpcResult.getResult<start_battle_res>(mi, obj);
                    battleData.battleID = res.Battle_id;

                    // The costs reported by the server are subtracted locally. The diamond charge
                    // is the sum of the two diamond fields: Cost_diamond 5 and Xcost_diamond 3
                    // deduct 8 and report 8 to UM as BattleStart.
                    DataManager.Instance().Player.Gold -= res.Cost_gold;

                    int diamond = res.Cost_diamond + res.Xcost_diamond;
                    DataManager.Instance().Player.Diamond -= diamond;
                    UM.UseDiamond(DiamondUse.BattleStart, diamond);

                    // On success, the counter and the loading overlay are released only after the
                    // tween ends and EnterBattle has run. EnterBattle raises the counter again for
                    // its own data request, so it goes 1, then 2, then 1 and never touches zero in
                    // between.
                    WndRootInitializer.Instance().PlayTweenPositionReadyforStart(() =>
                    {
                        EnterBattle(battleData, InitType.Normal);
                        _waittingNet.Decrease();
                        NetLoadingHandler.Instance().EndLoading();
                    });


                }
                catch (refresh_island_exception rex)
                {
                    _waittingNet.Decrease();
                    NetLoadingHandler.Instance().EndLoading();
                    // Each failure path here, and in DoAttackIsland, sets alsoGetColliderEvent
                    // back to true on TouchManager when one exists.
                    if (TouchManager.Instance != null)
                    {
                        TouchManager.Instance.alsoGetColliderEvent = true;
                    }
                    string tipString = "Error:" + rex.Error_code.ToString();
                    WarningWindow.Warning(tipString);

                }
                catch (battle_exception bex)
                {
                    _waittingNet.Decrease();
                    NetLoadingHandler.Instance().EndLoading();
                    if (TouchManager.Instance != null)
                    {
                        TouchManager.Instance.alsoGetColliderEvent = true;
                    }

                    // Two known battle error codes get localized tips. Any other code is shown as
                    // raw "Warning:" text.
                    switch (bex.Error_code)
                    {
                        case battle_exception_errcode.DEFENDER_ONLINE:
                            TipShow.MsgTipError(ScriptLocalization.Get("DefenderOnline"));
                            break;
                        case battle_exception_errcode.ATTACK_NOT_AVAILABLE:
                            TipShow.MsgTipError(ScriptLocalization.Get("Exception/ATTACK_NOT_AVAILABLE"));
                            break;
                        default:
                            {
                                string tipString = "Warning:" + bex.Error_code.ToString();
                                WarningWindow.Warning(tipString);
                            }
                            break;
                    }
                }

            }
        );
    }

    /// <summary>
    /// Runs the checks before any spending. Armies are counted after InitForces, then
    /// battleData.HasArmy is tested. A failed check shows a tip and returns without contacting the
    /// server.
    /// </summary>
    static public void DoAttackIsland(int islandID)
    {
        BattleData battleData = WorldBattle.GetInstance().battleData;

        // FindObjectOfType returns null when the scene has no EmBattle, and the next line would
        // then throw.
        EmBattle battle = GameObject.FindObjectOfType<EmBattle>();
        battle.InitForces(battleData.forces);

        if (battle.armys.Count == 0)
        {
            TipShow.MsgTipError(ScriptLocalization.Get("Battle/NoArmyTipInfo"));

            if (TouchManager.Instance != null)
            {
                TouchManager.Instance.alsoGetColliderEvent = true;
            }
            return;
        }

        if (!battleData.HasArmy)
        {
            TipShow.MsgTipError(ScriptLocalization.Get("Battle/ArmyNotEm"));

            if (TouchManager.Instance != null)
            {
                TouchManager.Instance.alsoGetColliderEvent = true;
            }
            return;
        }

        if (!battleData.HasArmy)
        {
            TipShow.MsgTipError(ScriptLocalization.Get("Battle/NoArmyTipInfo"));

            if (TouchManager.Instance != null)
            {
                TouchManager.Instance.alsoGetColliderEvent = true;
            }
            return;
        }

        // The attack cost depends on the player's level. When gold is short, the diamond price is
        // computed for the full attackCost, while the dialog lists only the shortfall: cost 1000
        // with 600 gold lists 400.
        int attackCost = Level_Exp.GetAttackCost(DataManager.Instance().Player.Level);
        if (attackCost > DataManager.Instance().Player.Gold)
        {
            int costDiamond = ResourceConvert.ResourceToDiamondsInBuilding(resource_type.GOLD, attackCost, true);
            List<ResourceData> cost = new List<ResourceData>();
            cost.Add(new ResourceData(1, attackCost - DataManager.Instance().Player.Gold));

            BuyResWindow.GetDialog().ShowDialog(true, ScriptLocalization.Get("SpendDiamonds"), ScriptLocalization.Get("LackOfRes"), costDiamond, cost,
                delegate
                {
                    // The confirm callback deducts no gold itself. If diamonds fall short of
                    // costDiamond, it opens recharge; otherwise AttackIsland runs and the server
                    // result decides the actual costs.
                    if (costDiamond > DataManager.Instance().Player.Diamond)
                    {
                        GotoRecharge.Show();
                        if (TouchManager.Instance != null)
                        {
                            TouchManager.Instance.alsoGetColliderEvent = true;
                        }
                    }
                    else
                    {
                        AttackIsland(islandID);
                    }
                }
            );
        }
        else
        {
            AttackIsland(islandID);
        }
    }

    /// <summary>
    /// Clears the shared wait queue, then picks a request by enemy type. Activity, Boss and Creeps
    /// use PvE data, Pvp uses PvP data, and ResourcePoint uses get_pvr_battle_data. Any other enemy
    /// type makes no request and runs no scene.
    /// </summary>
    static public void EnterBattle(BattleData battleData, InitType iType)
    {
        NetWaitQueue.shareNetWaitQueue.Clear();
        if (battleData.island.data.Enemy_type == enemy_type.Activity || battleData.island.data.Enemy_type == enemy_type.Boss || battleData.island.data.Enemy_type == enemy_type.Creeps)
        {
            // Both this class's counter and the shared counter are raised. Each callback lowers
            // both before reading the RPC result.
            _waittingNet.Increase();
            NetWaitQueue.shareNetWaitQueue.Increase();
            NetLoadingHandler.Instance().StartLoading(1f);
            Network.Client.get_pve_battle_data(
                (int)battleData.island.data.Level_player_id,
                battleData.island.data.Island_id,
                (MethodInfo mi1, System.Object obj1) =>
                    {
                        _waittingNet.Decrease();
                        NetWaitQueue.shareNetWaitQueue.Decrease();
                        LogDebug.Log("pve_battle_data begin 1");
                        NetLoadingHandler.Instance().EndLoading();
                        LogDebug.Log("pve_battle_data begin 2");
                        pve_battle_data pve_data = RpcResult.getResult<pve_battle_data>(mi1, obj1);
                        LogDebug.Log("pve_battle_data is null ? : " + (pve_data == null));
                        
                        battleData.pve_data = pve_data;
                        // The PvE branch passes extra arguments from LevelExUtil.GetArgs2, keyed
                        // by level id. The PvP and ResourcePoint branches pass null instead.
                        BattleSceneHandler.SetArgs(
                            new BSHandlerArgs(battleData, iType),
                            LevelExUtil.GetArgs2(battleData.island.data.Level_player_id));
                        BattleSceneHandler.Run();
                    }
            );
        }
        else if (battleData.island.data.Enemy_type == enemy_type.Pvp)
        {
            _waittingNet.Increase();
            NetWaitQueue.shareNetWaitQueue.Increase();
            NetLoadingHandler.Instance().StartLoading(1f);
            Network.Client.get_pvp_battle_data(battleData.island.data.Level_player_id,
                                               battleData.island.data.Island_id,
                (MethodInfo mi2, System.Object obj2) =>
                {
                    _waittingNet.Decrease();
                    NetWaitQueue.shareNetWaitQueue.Decrease();
                    NetLoadingHandler.Instance().EndLoading();
                    pvp_battle_data pvp_data = RpcResult.getResult<pvp_battle_data>(mi2, obj2);
                    /// 最新的阵容来了
                    battleData.pvp_objs = pvp_data;
                    BattleSceneHandler.SetArgs(new BSHandlerArgs(battleData, pvp_data, iType, false), null);
                    BattleSceneHandler.Run();
                });
        }
        else if (battleData.island.data.Enemy_type == enemy_type.ResourcePoint)
        {
            _waittingNet.Increase();
            NetWaitQueue.shareNetWaitQueue.Increase();
            NetLoadingHandler.Instance().StartLoading(1f);
            Network.Client.get_pvr_battle_data(
                battleData.island.data.Level_player_id,
                battleData.island.data.Island_id,
                (MethodInfo mi2, System.Object obj2) =>
                {
                    _waittingNet.Decrease();
                    NetWaitQueue.shareNetWaitQueue.Decrease();
                    NetLoadingHandler.Instance().EndLoading();
                    // The resource-point result is read as pvp_battle_data and stored in pvp_objs,
                    // just as the Pvp branch does.
                    pvp_battle_data pvp_data = RpcResult.getResult<pvp_battle_data>(mi2, obj2);
                    /// 最新的阵容来了
                    battleData.pvp_objs = pvp_data;
                    BattleSceneHandler.SetArgs(new BSHandlerArgs(battleData, pvp_data, iType, false), null);
                    BattleSceneHandler.Run();
                });
        }
    }
}
