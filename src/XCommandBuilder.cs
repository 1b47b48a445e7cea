/*
 * Creates battle commands through one shared builder per CommandType, registered once in Init.
 * Each Make method fills that builder's fields and calls Build, mostly returning whether Build
 * produced a command. Moves and attacks that travel along a path go through DismantleforMove,
 * which splits the path at cells with power kegs, chests or discoverable traps. Each split issues
 * a move plus trap-trigger commands. GeneralID hands out increasing ids, starting again from 100
 * after Unload.
 */
using System.Collections.Generic;
using PlaneHexMap;
using UnityEngine;

public class XCommandBuilder
{
    static XCommandBuilder _instance;

    Dictionary<CommandType, ICmdBuilder> _dictBuilder = new Dictionary<CommandType, ICmdBuilder>();

    /// <summary>
    /// Last id issued; GeneralID pre-increments it, so the first id after startup or Unload is 100.
    /// </summary>
    static int _idGenerator = 99;

    public static XCommandBuilder Instance()
    {
        if (_instance == null)
        {
            _instance = new XCommandBuilder();
            _instance.Init();
        }

        return _instance;
    }

    /// <summary>
    /// Dropping the singleton makes the next Instance() call rebuild every builder.
    /// </summary>
    public static void Unload()
    {
        _instance = null;

        _idGenerator = 99;
    }

    public static int GeneralID()
    {
        return ++_idGenerator;
    }

    void Init()
    {
        _dictBuilder[CommandType.Move_Command] = new MoveBuilder();
        _dictBuilder[CommandType.NormalAttack_Command] = new NormalAttackBuildier();
        _dictBuilder[CommandType.Merge_Command] = new MergeToBuilder();
        _dictBuilder[CommandType.BallisaAttack_Command] = new BallistaAttackBuilder();
        _dictBuilder[CommandType.BackTrap_Command] = new BackTrapBuilder();
        _dictBuilder[CommandType.RetrateBack_Command] = new RetreateBackBuilder();
        _dictBuilder[CommandType.CatapultAttack_Command] = new CatapultAttackBuilder();
        _dictBuilder[CommandType.Ballisa2Attack_Command] = new Ballista2AttackBuilder();
        _dictBuilder[CommandType.RoundReady_Command] = new RoundReadyBuilder();
        _dictBuilder[CommandType.Blaze_Command] = new GlobalBlazeBuilder();
        _dictBuilder[CommandType.GenArmy_Command] = new GenArmyBuilder();
        _dictBuilder[CommandType.TraTri_Command] = new TraTriBuilder();
        _dictBuilder[CommandType.DisTratri_Command] = new DiscoverTraBuilder();
        _dictBuilder[CommandType.Swap_Command] = new SwapBuilder();
    }

    /// <summary>
    /// Player-issued attack that may move first. Returns false when either unit is missing or
    /// destroyed, attack is disabled, the target is out of reach, or the move path is missing or
    /// too costly. Once the attack is attempted it returns true, even if Build returned null.
    /// </summary>
    public bool MakeAttack(int atkID, int defID, float randomVal = 0f, bool bSet = false)
    {
        var atkUnit = HubDataUtil.Get_ArmyUnit(atkID);
        var defUnit = HubDataUtil.Get_ArmyUnit(defID);

        if (atkUnit == null || defUnit == null || atkUnit.IsDestroied() || defUnit.IsDestroied())
            return false;

        var atkCmpAttr = atkUnit.GetAttribute<ComAttribute>();
        var atkFA      = atkUnit.GetAttribute<FightAttribute>();
        var defCmpAttr = defUnit.GetAttribute<ComAttribute>();
        var defFA      = defUnit.GetAttribute<FightAttribute>();

        if (!atkFA.IsAttackEnabled())
            return false;

        if (!IsValidforAttack(atkUnit, defUnit))
            return false;

        int targetIdx = -1;
        // IsNeedMoveforAttack returns false only to abort (a siege facility, or a ranged unit with
        // no cell to move to); targetIdx stays -1 when no move is needed.
        if (!IsNeedMoveforAttack(atkCmpAttr, defCmpAttr, atkFA, defFA, ref targetIdx))
            return false;
        
        float moveCost = 0f;
        if (targetIdx != -1)
        {
            var path = PathUtil.MakePath(atkCmpAttr.clientID, targetIdx, ref moveCost, true);
            // Strict comparison: with 3 action points a move costing 3 fails, so the attack always
            // needs action left after the move.
            if (path == null || atkFA.curActionVal <= moveCost)
                return false;
            
            var nlPath = new List<int>();
            // Passing -1 and forAttack true makes every trap stop on the way cost 0 action; if a
            // trap destroys the attacker, the split commands already issued count as success.
            DismantleforMove(atkUnit, -1, path, 0f, true, ref nlPath);
            if (atkUnit.IsDestroied())
                return true;
            
            var nmbder = _dictBuilder[CommandType.NormalAttack_Command] as NormalAttackBuildier;
            // Only the cells after the last trap stop are attached to the attack as its move leg.
            nmbder.SetMovePath(nlPath);
        }

        var aBuilder = _dictBuilder[CommandType.NormalAttack_Command] as NormalAttackBuildier;
        aBuilder.Set(atkID, defID, moveCost);
        // bSet lets a caller replay a known roll; otherwise a fresh roll between 0 and 1 is drawn.
        float aRand = bSet ? randomVal : IRandomUtil.Range(0f, 1f);
        aBuilder.SetRandom(aRand);
        aBuilder.SetManual(true);
        
        var aComm    = aBuilder.Build() as AttackCommand;
        // The defender is checked after Build, so this holds only when it was destroyed during
        // this call and the attacker is not ranged; the attacker then takes the defender's cell
        // with an easy move.
        var bDestory = defUnit.IsDestroied() && (atkFA.GetAttackType() != AttackType.AttackType_Remote);
        if(aComm != null)
            aComm.SetDimantle(bDestory);        //是否可以移动过去
        if(bDestory)
            Instance().MakeMoveEasy(atkCmpAttr.clientID, defCmpAttr.curPosIdx);

        return true;
    }

    /// <summary>
    /// Automatic counterpart of MakeAttack with no range, move or path checks: the attack is built
    /// as non-manual with zero move cost and the caller's random value, followed by the same
    /// occupy-on-kill step.
    /// </summary>
    public bool MakeAutoAttack(int atkID, int defID, float random)
    {
        var atkUnit = HubDataUtil.Get_ArmyUnit(atkID);
        var defUnit = HubDataUtil.Get_ArmyUnit(defID);

        if (atkUnit == null || defUnit == null || atkUnit.IsDestroied() || defUnit.IsDestroied())
            return false;

        var atkCmpAttr = atkUnit.GetAttribute<ComAttribute>();
        var atkFA = atkUnit.GetAttribute<FightAttribute>();
        var defCmpAttr = defUnit.GetAttribute<ComAttribute>();

        if (!atkFA.IsAttackEnabled())
            return false;

        var aBuilder = _dictBuilder[CommandType.NormalAttack_Command] as NormalAttackBuildier;
        aBuilder.SetManual(false);
        aBuilder.Set(atkID, defID, 0f);
        aBuilder.SetRandom(random);

        var aComm = aBuilder.Build() as AttackCommand;
        var bDestory = defUnit.IsDestroied() && (atkFA.GetAttackType() != AttackType.AttackType_Remote);
        if (aComm != null)
            aComm.SetDimantle(bDestory);

        if (bDestory)
           Instance().MakeMoveEasy(atkCmpAttr.clientID, defCmpAttr.curPosIdx);

        return true;
    }

    //使用部队移动指令
    public bool MakeMove(int actorID, int targetIdx, bool ignoreStartPos = true)
    {
        var atkUnit   = HubDataUtil.Get_ArmyUnit(actorID);
        // Only state 0 allows the move; any other state refuses it.
        if (atkUnit.IsDestroied() || (int)atkUnit.state != 0) //非空闲状态
            return false;

        var atkFA   = atkUnit.GetAttribute<FightAttribute>();

        if (atkFA.curActionVal <= 0)
            return false;

        float costVal = 0f;
        var path = PathUtil.MakePath(actorID, targetIdx, ref costVal, ignoreStartPos);
        // Unlike MakeAttack, a cost equal to the remaining action is allowed: 3 points cover a
        // move costing 3.
        if (path == null || path.Count == 0 || atkFA.curActionVal < costVal)
            return false;
        
        var nlPath = new List<int>();
        DismantleforMove(atkUnit, targetIdx, path, costVal, false, ref nlPath);
        // An empty remainder means the path ended on a trap stop whose segment DismantleforMove
        // already issued, so the call still counts as success.
        if (atkUnit.IsDestroied() || nlPath.Count == 0)
            return true;

        var mBuilder = _dictBuilder[CommandType.Move_Command] as MoveBuilder;
        // The final leg carries the full path cost, while split legs are built with cost 0.
        mBuilder.Set(actorID, nlPath, null, costVal);
        mBuilder.SetTargetIdx(targetIdx);
        mBuilder.SetEasyMove(false);
        return mBuilder.Build() != null;

    }

    //轻量级移动（当前目标地有守军或建筑等不可穿越设施，需要轻量级移动到目标点）
    //由于该方式会无视是否可以穿越该目标地的地形
    public bool MakeMoveEasy(int actorID, int targetIdx)
    {
        var atkUnit = HubDataUtil.Get_ArmyUnit(actorID);
        if (atkUnit.IsDestroied())
            return false;
        // The path is only the target cell at zero cost, but it still goes through
        // DismantleforMove, so a trap or chest on that cell is triggered there.
        var path = new List<int>();
        path.Add(targetIdx);
        var nlPath = new List<int>();
        DismantleforMove(atkUnit, targetIdx, path, 0f, false, ref nlPath);
        if (atkUnit.IsDestroied() || nlPath.Count == 0)
            return true;

        var mBuilder = _dictBuilder[CommandType.Move_Command] as MoveBuilder;
        mBuilder.Set(actorID, nlPath, null, 0f);
        mBuilder.SetTargetIdx(targetIdx);
        mBuilder.SetEasyMove(true);
        return mBuilder.Build() != null;
    }

    public bool MakeTratri(int actorID, int idx, TrapType tt)
    {
        var tBuilder = _dictBuilder[CommandType.TraTri_Command] as TraTriBuilder;
        tBuilder.Set(actorID, idx, 0f, tt);                         //此处action可设置为0，因为判断会设置为不消耗行动力，后续不会计算行动力消耗
        return tBuilder.Build() != null;
    }

    public bool MakeRoundReady(float incNuQi, float cityHurtVal)
    {
        var rBuilder = _dictBuilder[CommandType.RoundReady_Command] as RoundReadyBuilder;
        rBuilder.Set(incNuQi, cityHurtVal);
        return rBuilder.Build() != null;
    }

    public bool MakeMergeTo(int targetUID, int srcUID)
    {
        var mBuilder = _dictBuilder[CommandType.Merge_Command] as MergeToBuilder;
        mBuilder.Set(targetUID, srcUID);
        return mBuilder.Build() != null;
    }

    public bool MakeBallistaAttack(int attackerID, List<AtomAttack> lstAtomTarget, List<Vector3> lstDirs)
    {
        var ballistaBuilder = _dictBuilder[CommandType.BallisaAttack_Command] as BallistaAttackBuilder;
        ballistaBuilder.Set(attackerID, lstAtomTarget, lstDirs);
        return ballistaBuilder.Build() != null;
    }

    public bool MakeBallistaAttack(int attackerID, Dictionary<int, List<AtomAttack>> dictAtomAttacks, List<Vector3> lstDirs)
    {
        var ballistaBuilder = _dictBuilder[CommandType.BallisaAttack_Command] as BallistaAttackBuilder;
        ballistaBuilder.Set(attackerID, dictAtomAttacks, lstDirs);
        return ballistaBuilder.Build() != null;
    }

    public bool MakeBallista2Attack(int attackerID, Vector3 direction, Vector3 lockDir, List<int> lstTargetIdx)
    {
        // Converts target cell indices into atom attacks, then delegates to the list overload.
        var lstAttack = Ballista2AttackBuilder.MakeAtomAttacks(attackerID, lstTargetIdx);

        return MakeBallista2Attack(attackerID, direction, lockDir, lstAttack);
    }

    public bool MakeBallista2Attack(int attackerID, Vector3 direction, Vector3 lockDir, List<Ballista2AtomAttack> lstAtomTarget)
    {
        var ballistaBuilder = _dictBuilder[CommandType.Ballisa2Attack_Command] as Ballista2AttackBuilder;

        ballistaBuilder.Set(attackerID, direction, lockDir, lstAtomTarget);

        return null != ballistaBuilder.Build();
    }

    public bool MakeCatapultAttack(int attackerID, int targetIdx, Vector3 shotPos, float ranVal, bool randValid)
    {
        var catapultBuilder = _dictBuilder[CommandType.CatapultAttack_Command] as CatapultAttackBuilder;

        // As in MakeAttack, randValid replays a supplied roll instead of drawing a new one.
        float rand = randValid ? ranVal : IRandomUtil.Range(0f, 1f);
        catapultBuilder.Set(attackerID, targetIdx, rand, shotPos);

        return catapultBuilder.Build() != null;
    }

    //回退指令
    public bool MakeBackStep(ICommand lastCommand)
    {
        var backStepBuider = _dictBuilder[CommandType.BackTrap_Command] as BackTrapBuilder;

        backStepBuider.Set(lastCommand);

        return null != backStepBuider.Build();
    }

    //简单的重置为某一个状态，比如原点
    public bool MakeBackStep(int actorID, int newPos, float acVal)
    {
        var backStepBuider = _dictBuilder[CommandType.BackTrap_Command] as BackTrapBuilder;

        backStepBuider.Set(actorID, newPos, acVal);

        return null != backStepBuider.Build();
    }

    //交换坐标位置
    public bool MakeBackStep(int actorID, int swapID, int t0, int t1, float a0, float a1)
    {
        var backStepBuider = _dictBuilder[CommandType.BackTrap_Command] as BackTrapBuilder;

        backStepBuider.Set(actorID, swapID, t0, t1, a0, a1);

        return null != backStepBuider.Build();
    }

    //撤退 
    public bool MakeRetreateBack()
    {
        var retreatBuilder = _dictBuilder[CommandType.RetrateBack_Command] as RetreateBackBuilder;

        return null != retreatBuilder.Build();
    }

    //全局狂暴
    public bool MakeGlobalBlaze(int unitID, int buff, float angerVal)
    {
        var blazeBuilder = _dictBuilder[CommandType.Blaze_Command] as GlobalBlazeBuilder;
        blazeBuilder.Set(unitID, buff, angerVal);
        return null != blazeBuilder.Build();
    }

    public bool MakeGenArmy(int actorID, int insID, int objID, int angerID, int idx, bool isAI)
    {
        var genArmyBuilder = _dictBuilder[CommandType.GenArmy_Command] as GenArmyBuilder;
        genArmyBuilder.Set(actorID, insID, objID, angerID, idx, isAI);
        return null != genArmyBuilder.Build();
    }

    public bool MakeSwap(int actorID, int swapID)
    {
        var swapBuilder = _dictBuilder[CommandType.Swap_Command] as SwapBuilder;

        swapBuilder.Set(actorID, swapID);

        return null != swapBuilder.Build();
    }

    #region

    /// <summary>
    /// Checks reachability in three tiers. The defender may already be in attack range, or
    /// reachable by moving: a path is searched and accepted only when the cell GetTarget picks
    /// within the action budget has army id 0. A ranged non-erect unit whose target cell holds no
    /// building passes when GetRemoteCloseToTargetPath finds a cell; anything else is rejected.
    /// </summary>
    private bool IsValidforAttack(ArmyUnit attacker, ArmyUnit defencer)
    {
        var aca = attacker.GetAttribute<ComAttribute>();
        var afa = attacker.GetAttribute<FightAttribute>();

        var dca = defencer.GetAttribute<ComAttribute>();

        if (WorldAttackUtil.TargetAllowAttack(aca.clientID, aca.curPosIdx, dca.curPosIdx, 0f, afa.maxAttackRan))
            return true;

        if (WorldMoveUtil.TargetInMove(aca.clientID, aca.curPosIdx, dca.curPosIdx, afa.curActionVal))
        {
            float moveCost;
            var search = AIController.Instance().AlgorithmSearch(attacker);
            var path = search.GetPathToTarget(dca.curPosIdx, out moveCost);
            // The predicate marks cells holding an army; -1 from GetTarget means no cell was
            // chosen and the attack is rejected.
            var tgIdx = search.search.GetTarget(path, afa.curActionVal, (int id) => {
                var hexNode = WorldUtil.GetHexNode(id);
                return WorldArmyUtil.HasArmy(hexNode);
            });
            var tarHex = tgIdx == -1 ? null : WorldUtil.GetHexNode(tgIdx);
 
            return tarHex != null && WorldArmyUtil.GetArmyID(tarHex) == 0;
        }
        else if (afa.GetAttackType() == AttackType.AttackType_Remote && !afa.isErectUnit)
        {
            if (WorldBuildingUtil.HasBuilding(WorldUtil.GetHexNode(dca.curPosIdx)))
                return false;

            GraphSearch search = AIController.Instance().AlgorithmSearch(attacker);
            return -1 != WorldPathUtil.GetRemoteCloseToTargetPath(aca.clientID, aca.curPosIdx, dca.curPosIdx, afa.curActionVal, search);
        }

        return false;
    }

    //【通过算法来寻求返回，因此该方法不一定有效，因为移动目标点不一定是合法的，如有守军，不可穿越的建筑】
    private bool IsNeedMoveforAttack(ComAttribute aca, ComAttribute dca, FightAttribute afa, FightAttribute dfa, ref int targetIdx)
    {
        // The return value says whether the attack may go ahead; targetIdx says where to move
        // first, -1 meaning nowhere.
        targetIdx = -1;
        //是攻城器械
        if (afa.belongType == BelongType.FightFacility) {
            return false;
        }

        // 区分近战和远程
        if (afa.attackType == (int)AttackType.AttackType_Remote && !afa.isErectUnit)
        {
            if (!PathUtil.IsPointInAttackRange(aca.clientID, aca.curPosIdx, dca.curPosIdx, afa.maxAttackRan))
            {
                // Out of range, the ranged unit must find a cell to move to; finding none aborts
                // the attack.
                targetIdx = PathUtil.GetStepNodeInMoveArrangeAndOutofAttackArrangeByIndexRemote(aca.clientID, aca.curPosIdx, dca.curPosIdx, afa.curActionVal, afa.maxAttackRan);
                return targetIdx != -1;
            }
            else if (WorldBuildingUtil.HasBuilding(WorldUtil.GetHexNode(dca.curPosIdx))) //目标为建筑时可能出现的排他性问题
            {
                // In range against a building, a closer cell may be picked, but -1 here still lets
                // the attack go ahead from the current cell.
                targetIdx = PathUtil.GetPathNodeInMoveRangeCloseToBuildingByRemote(aca.clientID, aca.curPosIdx, dca.curPosIdx, afa.curActionVal, afa.maxAttackRan);
            }
        }
        else
        {
            // Melee and erect units: -1 here means attack without moving, and the result is still
            // true.
            targetIdx = PathUtil.GetStepNodeInMoveArrangeAndOutofAttackArrangeByIndex(aca.clientID, aca.curPosIdx, dca.curPosIdx, afa.curActionVal, afa.maxAttackRan);
        }
        return true;
    }

    //用于移动指令拆分
    void DismantleforMove(ArmyUnit unit, int targetIdx, List<int> lstPath, float acVal, bool forAttack, ref List<int> nlPath)
    {
        nlPath.Clear();
        var comAttr = unit.GetAttribute<ComAttribute>();
        var fAttr   = unit.GetAttribute<FightAttribute>();

        for (int i = 0; i < lstPath.Count; i++)
        {
            bool bTraTri = false;
            int id = lstPath[i];
            var hexNode = WorldUtil.GetHexNode(id);
            bool bHPowderkeg = false;
            if (!comAttr.isAI && WorldPowerKegUtil.GetPowerKeg(hexNode) != null)                //中途移动，需要拆分
            {
                bTraTri = true;
                var trapType = Trap_Template.GetTrapType(ObjectUtil.Object2TrapTempID(WorldPowerKegUtil.GetPowerKeg(hexNode).objID));
                // Trap type 1 sets bHPowderkeg, which keeps the HugePowderKey trigger below at
                // zero cost even on the last cell.
                if (trapType == 1)
                    bHPowderkeg = true;
            }

            bool bChest = false;
            if (!comAttr.isAI && WorldChestUtil.GetChest(hexNode) != null)
            {
                bTraTri = true;
                bChest = true;
            }

            bool bDis = false;
            if (DiscoverTraBuilder.IsDiscoverTra(comAttr, fAttr, id))
            {
                bTraTri = true;
                bDis = true;
            }

            nlPath.Add(id);
            if (!bTraTri)
                continue;

            bool bDone  = !forAttack && (i == lstPath.Count - 1); //是否是最后的行动
            // bKson is set only for a chest on the final cell of a plain move.
            bool bKson  = bDone && bChest;

            var mBuilder = _dictBuilder[CommandType.Move_Command] as MoveBuilder;
            mBuilder.Set(comAttr.clientID, nlPath, null, 0f);
            mBuilder.SetTargetIdx(targetIdx);
            mBuilder.SetDismantle(true);
            mBuilder.SetEasyMove(false);
            // Only the segment that ends the whole move is dumped for the log.
            mBuilder.SetDumpforlog(bDone);
            mBuilder.Build();
            // A stop in the middle of the path, or any stop on an attack move, costs 0 and is
            // marked dismantled. On the last cell of a plain move a trigger takes acVal and is not
            // dismantled unless its flag applies. Example: a chest there sets bKson, so both
            // powder-keg triggers get 0. The discover trigger gets acVal, and so does Chest unless
            // the cell is also a discover cell.
            bool bAct = !bDone || bHPowderkeg || bKson;
            float val = bAct ? 0f : acVal;
            var tBuilder = _dictBuilder[CommandType.TraTri_Command] as TraTriBuilder;
            tBuilder.Set(comAttr.clientID, id, val, TrapType.HugePowderKey);
            tBuilder.SetDismantle(bAct);
            tBuilder.SetDumpforlog(false);
            tBuilder.Build();
            // A destroyed unit ends the walk at once, leaving nlPath holding the segment just
            // issued; callers check IsDestroied before using it.
            if (unit.IsDestroied())
                break;

            bAct = !bDone || bKson;
            val = bAct ? 0f : acVal;
            tBuilder.Set(comAttr.clientID, id, val, TrapType.PowderKeg);
            tBuilder.SetDismantle(bAct);
            tBuilder.SetDumpforlog(false);
            tBuilder.Build();
            if (unit.IsDestroied())
                break;

            bAct = !bDone || bDis;
            val = bAct ? 0f : acVal;
            tBuilder.Set(comAttr.clientID, id, val, TrapType.Chest);
            tBuilder.SetDismantle(bAct);
            tBuilder.SetDumpforlog(false);
            tBuilder.Build();

            bAct = !bDone;
            val = bAct? 0f : acVal;
            var dBuilder = _dictBuilder[CommandType.DisTratri_Command] as DiscoverTraBuilder;
            dBuilder.Set(comAttr.clientID, id, val);
            dBuilder.SetDismantle(bAct);
            dBuilder.SetDumpforlog(false);
            dBuilder.Build();

            // Clearing starts the next segment at the following cell, so each cell belongs to
            // exactly one issued leg.
            nlPath.Clear();
        }
    }

    #endregion
}
