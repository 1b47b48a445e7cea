/*
 * In battles on a visited island, fills the level, name and enemy medal count from the world
 * battle's island data when UI initialisation starts. Other battle kinds leave the labels
 * untouched. The rank button opens the ranking window.
 */
using Planet;
using UnityEngine;


public class VisitTopLeftMenu : MonoBehaviour
{
	public UILabel labelLevel;
	public UILabel labelName;
	public UILabel labelEnemyMedalCount;
	
	#region
	void Awake()
	{
		EventManager eventSys = BattleController.Instance().eventSys;
		EventDispatcher.RegisterEvent(eventSys, (int)BattleEvent.BattleUIInitStart, GetHashCode(),
		                              OnUIInitStartEvent, ListenerPriority.Priority_Normal);
		
	}
	
	void OnDestroy()
	{
		EventDispatcher.RemoveAllEventsOnListener(BattleController.Instance().eventSys, GetHashCode());
	}
	
	#endregion
	
	void OnUIInitStartEvent(ZentafenEventArgs args)
	{
		if(args == null || args.eventID != (int)BattleEvent.BattleUIInitStart || !IBtInitializer.IsVisited())
			return; 
		
		WorldIslandData data = PlaneHexMap.WorldBattle.GetInstance().battleData.island;
		// The medal label shows the island data's Pk value.
		labelEnemyMedalCount.text = data.data.Pk.ToString();
		labelLevel.text = data.data.Level.ToString();
		labelName.text = data.data.Name;
	}
	
	public void OnBtnRankClick()
	{
		RankWindowSP.ShowRanks();
	}
}
