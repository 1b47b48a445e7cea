/*
 * Builds the retreat-back command by switching the AI controller to the Retreate strategy and
 * pointing each live unit from Get_DictArmyUnits(false) at its original position index. It then
 * registers the command for the Attacker producer and returns it.
 */
using System.Collections.Generic;
using PlaneHexMap;
public class RetreateBackBuilder : IBuildHandler, ICmdBuilder
{
	public ICommand Build()
	{
		RetrateBackCommand retreatBackCmd = null;

        AIController.Instance().curRetreatStrategy = AIRetreat.Retreate;

        Dictionary<int, ArmyUnit> dict = HubDataUtil.Get_DictArmyUnits(false);
        Dictionary<int, ArmyUnit>.Enumerator itr = dict.GetEnumerator();
        while (itr.MoveNext())
        {
            // Destroyed units keep their previous retreat target.
            if (!itr.Current.Value.IsDestroied())
            {
                ComAttribute com = itr.Current.Value.GetAttribute<ComAttribute>();
                FightAttribute fight = itr.Current.Value.GetAttribute<FightAttribute>();

                fight.retreatTargetIdx = com.originalPosIdx;
            }
        }

        //4. retreat back command initialize
        retreatBackCmd = new RetrateBackCommand(0 );
        retreatBackCmd.CaculateDependID();
        OnBuildSuccess(retreatBackCmd, CProducter.Attacker);
		
        Clear();

        return retreatBackCmd;
	}

	public void Clear()
	{
	}
}
