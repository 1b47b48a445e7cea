/*
 * Turns one JSON command record into a command by reading its type from key e and calling the
 * parser registered for that type in dictConverParser. The base parsers all return null, and
 * subclasses such as ReportCmdConvert and DumpCmdConvert override them to give each record type
 * its behaviour.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class IDataConvert {
    public delegate ICommand ParseFunc(JsonData data);
    /// <summary>
    /// Maps each CommandType to its parser; types without an entry are not converted.
    /// </summary>
    public Dictionary<CommandType, ParseFunc> dictConverParser = new Dictionary<CommandType, ParseFunc>();

    public IDataConvert() {
        Init();
    }
    public virtual ICommand Convert(JsonData data) {
        ICommand retCommand = null;
        // A record whose e value has no registered parser returns null rather than throwing; a
        // non-numeric e throws from int.Parse.
        int iCmdType = int.Parse(data["e"].ToString());
        CommandType cmdType = (CommandType)iCmdType;
        if (dictConverParser.ContainsKey(cmdType)) {
            retCommand = dictConverParser[cmdType](data);
        }
        return retCommand;
    }
    /// <summary>
    /// Called from the constructor. Each entry is a delegate to a virtual method, which C# binds to
    /// the most derived override even here, so a subclass only needs to override the Parse_ method.
    /// Indexer assignment means a repeated Init overwrites entries instead of throwing.
    /// </summary>
    protected void Init() {
        dictConverParser[CommandType.Move_Command] = Parse_MoveCommand;
        dictConverParser[CommandType.NormalAttack_Command] = Parse_AttackCommand;
        dictConverParser[CommandType.Merge_Command] = Parse_MergeCommand;
        dictConverParser[CommandType.BallisaAttack_Command] = Parse_ErectAttackCommand;
        dictConverParser[CommandType.BackTrap_Command] = Parse_BackTrapCommand;
        dictConverParser[CommandType.RetrateBack_Command] = Parse_RetrateBackCommand;
        dictConverParser[CommandType.CatapultAttack_Command] = Parse_CatapultAttackCommand;
        dictConverParser[CommandType.Ballisa2Attack_Command] = Parse_Ballista2AttackCommand;
        dictConverParser[CommandType.RoundReady_Command] = Parse_RoundReadyCommand;
        dictConverParser[CommandType.Blaze_Command] = Parse_BlazeCommand;
        dictConverParser[CommandType.GenArmy_Command] = Parse_GenArmyCommand;
        dictConverParser[CommandType.TraTri_Command] = Parse_TraTriCommand;
        dictConverParser[CommandType.DisTratri_Command] = Parse_DiscoverTratriCommand;
        dictConverParser[CommandType.Swap_Command] = Parse_SwapCommand;
    }
    protected virtual ICommand Parse_MoveCommand(JsonData data) {
        return null;
    }
    protected virtual ICommand Parse_AttackCommand(JsonData data) {
        return null;
    }
    protected virtual ICommand Parse_MergeCommand(JsonData data) {
        return null;
    }
    protected virtual ICommand Parse_ErectAttackCommand(JsonData data) {
        return null;
    }
    protected virtual ICommand Parse_BackTrapCommand(JsonData data) {
        return null;
    }
    protected virtual ICommand Parse_RetrateBackCommand(JsonData data) {
        return null;
    }
    protected virtual ICommand Parse_CatapultAttackCommand(JsonData data) {
        return null;
    }
    protected virtual ICommand Parse_Ballista2AttackCommand(JsonData data) {
        return null;
    }
    protected virtual ICommand Parse_RoundReadyCommand(JsonData data) {
        return null;
    }
    protected virtual ICommand Parse_BlazeCommand(JsonData data) {
        return null;
    }
    protected virtual ICommand Parse_GenArmyCommand(JsonData data) {
        return null;
    }
    protected virtual ICommand Parse_TraTriCommand(JsonData data) {
        return null;
    }
    protected virtual ICommand Parse_DiscoverTratriCommand(JsonData data) {
        return null;
    }
    protected virtual ICommand Parse_SwapCommand(JsonData data) {
        return null;
    }
}
