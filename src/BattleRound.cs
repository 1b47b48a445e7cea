/*
 * Holds the commands issued during one battle round in three lists, chosen by who produced them:
 * attacker, attacker's assister or defender. A round can start from a single command and grow
 * through AddRoundCommand, or it can be built at once from three prepared lists. The getters
 * return the internal lists themselves, so a caller that adds to them changes the round.
 */
using System.Collections.Generic;



public class BattleRound
{
    private int mRoundIndex;
    private List<ICommand> mlstAttackerCommandDatas;
    private List<ICommand> mlstAssisterCommandDatas;
    private List<ICommand> mlstDefencerCommandDatas;

    /// <summary>
    /// Creates a round that already contains its first command, filed under the given producer.
    /// </summary>
    public BattleRound(ICommand command, int iRoundIndex, CProducter producter)
    {
        mlstAttackerCommandDatas= new List<ICommand>();
        mlstAssisterCommandDatas = new List<ICommand>();
        mlstDefencerCommandDatas = new List<ICommand>();

        mRoundIndex = iRoundIndex;
        AddRoundCommand(command, producter);
    }

    /// <summary>
    /// Copies the given lists into new ones, so later changes to the caller's lists do not reach
    /// this round. A null list leaves that side empty.
    /// </summary>
    public BattleRound(int roundIndex,List<ICommand> lstAttackerCommands, List<ICommand> lstAssisterComamnds ,List<ICommand> lstDefencersCommands)
    {
        mlstAttackerCommandDatas = new List<ICommand>();
        mlstAssisterCommandDatas = new List<ICommand>();
        mlstDefencerCommandDatas = new List<ICommand>();

        mRoundIndex = roundIndex;
        if (lstAttackerCommands != null)
        {
            mlstAttackerCommandDatas.AddRange(lstAttackerCommands);
        }

        if (lstAssisterComamnds != null)
        {
            mlstAssisterCommandDatas.AddRange(lstAssisterComamnds);
        }

        if (lstDefencersCommands != null)
        {
            mlstDefencerCommandDatas.AddRange(lstDefencersCommands);

        }
    }

    public int roundIndex
    {
        get { return mRoundIndex; }
    }

    public List<ICommand> lstAttackerCommands
    {
        get { return mlstAttackerCommandDatas; }
    }

    public List<ICommand> lstAssisterCommands
    {
        get { return mlstAssisterCommandDatas; }
    }

    public List<ICommand> lstDefencerCommands
    {
        get { return mlstDefencerCommandDatas; }
    }


    /// <summary>
    /// Producer values other than the three handled here are dropped without any error.
    /// </summary>
    public void AddRoundCommand(ICommand command,CProducter Producter)
    {
        switch(Producter)
        {
            case CProducter.Attacker:
                mlstAttackerCommandDatas.Add(command);
                break;
            case CProducter.Attacker_Assister:
                mlstAssisterCommandDatas.Add(command);
                break;
            case CProducter.Defencer:
                mlstDefencerCommandDatas.Add(command);
                break;
        }
    }
}
