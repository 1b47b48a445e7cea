/// <summary>
/// Builds each command object directly from its JSON record by passing the record to that command's
/// constructor, so Convert returns a new command object for all fourteen registered types, unlike
/// DumpCmdConvert.
/// </summary>
public class ReportCmdConvert : IDataConvert {
    public ReportCmdConvert() { }
    protected override ICommand Parse_MoveCommand(LitJson.JsonData data) {
        return new MoveCommand(data);
    }
    protected override ICommand Parse_AttackCommand(LitJson.JsonData data) {
        return new AttackCommand(data);
    }
    protected override ICommand Parse_MergeCommand(LitJson.JsonData data) {
        return new MergeCommand(data);
    }
    protected override ICommand Parse_ErectAttackCommand(LitJson.JsonData data) {
        // The ErectAttack entry builds a BallisaAttackCommand, so the parser name and the command
        // class differ.
        return new BallisaAttackCommand(data);
    }
    protected override ICommand Parse_BackTrapCommand(LitJson.JsonData data) {
        return new BackTrapCommand(data);
    }
    protected override ICommand Parse_RetrateBackCommand(LitJson.JsonData data) {
        return new RetrateBackCommand(data);
    }
    protected override ICommand Parse_CatapultAttackCommand(LitJson.JsonData data) {
        return new CatapultAttackCommand(data);
    }
    protected override ICommand Parse_Ballista2AttackCommand(LitJson.JsonData data) {
        return new Ballista2AttackCommand(data);
    }
    protected override ICommand Parse_RoundReadyCommand(LitJson.JsonData data) {
        return new RoundReadyCommand(data);
    }
    protected override ICommand Parse_BlazeCommand(LitJson.JsonData data) {
        return new BlazeCommand(data);
    }
    protected override ICommand Parse_GenArmyCommand(LitJson.JsonData data) {
        return new GenArmyCommand(data);
    }
    protected override ICommand Parse_TraTriCommand(LitJson.JsonData data) {
        return new TraTriCommand(data);
    }
    /// <summary>
    /// This converter handles DisTratri_Command, which DumpCmdConvert leaves at the base null.
    /// </summary>
    protected override ICommand Parse_DiscoverTratriCommand(LitJson.JsonData data) {
        return new DisTraTriCommand(data);
    }
    protected override ICommand Parse_SwapCommand(LitJson.JsonData data) {
        return new SwapCommand(data);
    }
}
