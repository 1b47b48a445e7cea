/*
 * Replays dumped command records by rebuilding each command through XCommandBuilder instead of
 * returning an object. Each Parse_ method here reads the short JSON keys, runs the AI search for
 * the acting unit where the record names one, calls the matching builder method and returns null.
 * So IDataConvert.Convert hands back no command for these types. Parse_DiscoverTratriCommand is
 * not overridden, so that type keeps the base behaviour of returning null without building
 * anything.
 */
using UnityEngine;

public class DumpCmdConvert : IDataConvert {
    public DumpCmdConvert() { }
	/// <summary>
	/// Runs before the builder call so the AI search for that unit is redone on replay; the unit
	/// passed may be null if the id is not found.
	/// </summary>
	protected void DumpPreAlgorithmSearch(int actorID){
        ArmyUnit unit = HubDataUtil.Get_ArmyUnit(actorID);
        AIController.Instance().AlgorithmSearch(unit);
	}
    protected override ICommand Parse_MoveCommand(LitJson.JsonData data) {
        // Values are read through ToString and parsed, so a malformed value throws from Parse
        // instead of falling back to a default.
        int iArmyID = int.Parse(data["a"].ToString());
        int iHexIndex = int.Parse(data["p"].ToString());
        bool bIsEasy = bool.Parse(data["y"].ToString());
		DumpPreAlgorithmSearch(iArmyID);
        // y set to true replays through MakeMoveEasy; otherwise MakeMove is called with its third
        // argument set to true.
        if (bIsEasy) {
            XCommandBuilder.Instance().MakeMoveEasy(iArmyID, iHexIndex);
        } else {
            XCommandBuilder.Instance().MakeMove(iArmyID, iHexIndex, true);
        }
        return null;
    }
    protected override ICommand Parse_AttackCommand(LitJson.JsonData data) {
        int iSrcActorID = int.Parse(data["a"].ToString());
        int iDestActorID = int.Parse(data["d"].ToString());
        float fInitRatio = float.Parse(data["r"].ToString());
        bool bNormalAttack = bool.Parse(data["y"].ToString());
        DumpPreAlgorithmSearch(iSrcActorID);
        // In the attack record y set to true means a normal attack; false replays it through
        // MakeAutoAttack with the same ratio r.
        if (bNormalAttack) {
            XCommandBuilder.Instance().MakeAttack(iSrcActorID, iDestActorID, fInitRatio, true);
        } else {
            XCommandBuilder.Instance().MakeAutoAttack(iSrcActorID, iDestActorID, fInitRatio);
        }
        return null;
    }
    protected override ICommand Parse_MergeCommand(LitJson.JsonData data) {
        int iSrcActorID = int.Parse(data["a"].ToString());
        int iDestIndex = int.Parse(data["i"].ToString());
		DumpPreAlgorithmSearch(iSrcActorID);
        XCommandBuilder.Instance().MakeMergeTo(iSrcActorID, iDestIndex);
        return null;
    }
    protected override ICommand Parse_ErectAttackCommand(LitJson.JsonData data) {
        int iSrcActorID = int.Parse(data["a"].ToString());
        var listAtomAttack = SerializeUtil.ToListErectAtomAttacks(data["ls"]);
        var listVec3 = SerializeUtil.ToListVector3(data["ld"]);
		DumpPreAlgorithmSearch(iSrcActorID);
        XCommandBuilder.Instance().MakeBallistaAttack(iSrcActorID, listAtomAttack, listVec3);
        return null;
    }
    protected override ICommand Parse_BackTrapCommand(LitJson.JsonData data) {
        // s holds the inner command type as an int; only Move_Command and Swap_Command are
        // replayed, and any other value builds nothing and still returns null.
        CommandType commandType = (CommandType)(int.Parse(data["s"].ToString()));
        if(commandType == CommandType.Move_Command){
            int iArmyID = int.Parse(data["a"].ToString());
            int iHexIndex = int.Parse(data["p"].ToString());
            float fMoveCost = float.Parse(data["c"].ToString());
            XCommandBuilder.Instance().MakeBackStep(iArmyID, iHexIndex, fMoveCost);
        }else if (commandType == CommandType.Swap_Command){
            int iArmyID = int.Parse(data["a"].ToString());
            // The swap variant takes its hex from si rather than p, along with two move costs (c0,
            // c1) and two trap types (t0, t1).
            int iHexIndex = int.Parse(data["si"].ToString());
            float fMoveCost0 = float.Parse(data["c0"].ToString());
            float fMoveCost1 = float.Parse(data["c1"].ToString());
            int iTrapType0 = int.Parse(data["t0"].ToString());
            int iTrapType1 = int.Parse(data["t1"].ToString());
            XCommandBuilder.Instance().MakeBackStep(iArmyID, iHexIndex, iTrapType0, iTrapType1, fMoveCost0, fMoveCost1);
        }
        return null;
    }
    protected override ICommand Parse_RetrateBackCommand(LitJson.JsonData data) {
        XCommandBuilder.Instance().MakeRetreateBack();
        return null;
    }
    protected override ICommand Parse_CatapultAttackCommand(LitJson.JsonData data) {
        int iSrcArmyID = int.Parse(data["a"].ToString());
		// Only the idx of the first entry in the l list is used as the target, so the list must
		// hold at least one entry.
		int iDestActorID = SerializeUtil.ToListErectAtomAttacks(data["l"])[0].idx;
        Vector3 curVec3 = SerializeUtil.ToVector3(data["p"]);
		
		DumpPreAlgorithmSearch(iSrcArmyID);
        XCommandBuilder.Instance().MakeCatapultAttack(iSrcArmyID, iDestActorID, curVec3, -1f, false);
        
        return null;
    }
    protected override ICommand Parse_Ballista2AttackCommand(LitJson.JsonData data) {
        int iSrcArmyID = int.Parse(data["a"].ToString());
        Vector3 curVec3 = SerializeUtil.ToVector3(data["d"]);
        Vector3 logStagingVec3 = SerializeUtil.ToVector3(data["lo"]);
        var listAtomAttacks = Ballista2AttackCommand.ToListErectAtomAttacks(data["ls"]);
		
		DumpPreAlgorithmSearch(iSrcArmyID);
        XCommandBuilder.Instance().MakeBallista2Attack(iSrcArmyID, curVec3, logStagingVec3, listAtomAttacks);
        return null;
    }
    protected override ICommand Parse_RoundReadyCommand(LitJson.JsonData data) {
        float normalValue = float.Parse(data["nv"].ToString());
        float heroPrecent = float.Parse(data["hp"].ToString());
        XCommandBuilder.Instance().MakeRoundReady(normalValue, heroPrecent);
        return null;
    }
    protected override ICommand Parse_BlazeCommand(LitJson.JsonData data) {
        int iSrcArmyID = int.Parse(data["a"].ToString());
        int iBlazeEffectIndex = int.Parse(data["b"].ToString());
        float fPrecent = float.Parse(data["n"].ToString());
		DumpPreAlgorithmSearch(iSrcArmyID);
        XCommandBuilder.Instance().MakeGlobalBlaze(iSrcArmyID, iBlazeEffectIndex, fPrecent);
        return null;
    }
    protected override ICommand Parse_GenArmyCommand(LitJson.JsonData data) {
        int iSrcArmyID = int.Parse(data["a"].ToString());
        int iSoldierNum = int.Parse(data["g"].ToString());
        int iCampID = int.Parse(data["o"].ToString());
        bool bIsWizard = bool.Parse(data["i"].ToString());
        int iDestHexIndex = int.Parse(data["n"].ToString());
        int iHeroID = int.Parse(data["p"].ToString());
		DumpPreAlgorithmSearch(iSrcArmyID);
        // The argument order differs from the key order: the hex n comes before the hero p, and
        // the wizard flag i is passed last.
        XCommandBuilder.Instance().MakeGenArmy(iSrcArmyID, iSoldierNum, iCampID, iDestHexIndex, iHeroID, bIsWizard);
        return null;
    }
    protected override ICommand Parse_TraTriCommand(LitJson.JsonData data) {
        int iSrcArmyID = int.Parse(data["a"].ToString());
        int iDestHexIndex = int.Parse(data["i"].ToString());
        // tt is cast straight to TrapType with no range check, so an unlisted number becomes an
        // unnamed enum value.
        TrapType iTrapType = (TrapType)(int.Parse(data["tt"].ToString()));
		DumpPreAlgorithmSearch(iSrcArmyID);
        XCommandBuilder.Instance().MakeTratri(iSrcArmyID, iDestHexIndex, iTrapType);
        return null;
    }
    protected override ICommand Parse_SwapCommand(LitJson.JsonData data) {
        int iSrcArmyID = int.Parse(data["a"].ToString());
        int iTrapHexIndex = int.Parse(data["s"].ToString());
		DumpPreAlgorithmSearch(iSrcArmyID);
        XCommandBuilder.Instance().MakeSwap(iSrcArmyID, iTrapHexIndex);
        return null;
    }
}
