 
public partial class BattleEvents
{
    /// <summary>
    /// Every ID carries an explicit number, so adding an entry never shifts existing values.
    /// Logic-layer events use 1000-1003 and display events start at 1004, so a new ID should take
    /// the next free number.
    /// </summary>
    public enum ID{
        ///战斗逻辑层事件的映射
        Evt_CmdMakeSuccess = 1000,        	// 战斗指令制作完成
        Evt_CmdExecuteFinished = 1001,    	// 战斗指令表演完成
		Evt_DumpCmdExecuteFinished = 1002,  // dump战斗指令表演完成
        Evt_BattleFinished = 1003,        	// 战斗结束

        ///战斗表现层事件
        UIEvt_InitStarted = 1004,       	// 战场初始化(先发一条记录)
		UIEvt_ArmyUnitMerge = 1005,     	// 部队合并
		UIEvt_OnRoundSwape = 1006,      	// 轮次交换动画
		UIEvt_OnBeforRoundSwapeAnim = 1007, // 交换轮次动画之前
		UIEvt_RoundExecutorChanged = 1008,	// 轮次行动者改变
		UIEvt_AutoPlay = 1009,          	// 自动战斗
		UIEvt_OnUnitSelected = 1010,		// 指令施放者选中
		UIEvt_UnitDeathNotify = 1011,   	// 指令施放者死亡(等待表演结束才真正销毁)
		UIEvt_KillShotNotify = 1012,    	// 指令死亡动画开始表演
		UIEvt_SuccorAIStart = 1013,     	// 增援开始
		UIEvt_AutoRoundSwitch = 1014,   	// 设置自动战斗按钮
        UIEvt_ViewUnitDetailInfo = 1015, 	// 查看部队详细信息
		UIEvt_StartRetreating = 1016,   	// 开始撤退
		UIEvt_ChangeEmbattle = 1017,    	// 战前改变部队阵型
        UIEvt_DumpAutoPlayExecuteOver = 1018,       	// dump指令表演完成(开始自动战斗)
        UIEvt_DumpNextRoundExecuteOver = 1019,       	// dump指令轮次结束(执行下一个dump指令)
    }
}
