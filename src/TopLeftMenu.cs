/*
 * Top-left battle HUD that shows the island's level and name. Awake registers for the UI-init and
 * battle-finish events, keyed by the component's hash code so that OnDestroy removes both. The
 * init event fills both labels from the current island data, and the finish event hides the menu
 * in normal battles.
 */
using UnityEngine;

public class TopLeftMenu : MonoBehaviour {

	public UILabel labelLevel;

    public UILabel labelName;

    void Awake()
    {
        EventManager sys = BattleController.Instance().eventSys;
        EventDispatcher.RegisterEvent(sys, (int)BattleEventEnum.BEE_BATTLE_UI_INIT_START, this.GetHashCode(), OnUIInitStartEvent, ListenerPriority.Priority_Normal);
        EventDispatcher.RegisterEvent(sys, (int)BattleEventEnum.BEE_BATTLE_FINISH_DONE, this.GetHashCode(), OnBattleFinished, ListenerPriority.Priority_Normal);
	}
        
    void OnDestroy()
    {
        EventDispatcher.RemoveAllEventsOnListener(BattleController.Instance().eventSys, this.GetHashCode());
	}

	void OnUIInitStartEvent(ZentafenEventArgs args)
	{
		if (args == null || args.eventID != (int)BattleEventEnum.BEE_BATTLE_UI_INIT_START)
			return;

		labelLevel.text = PlaneHexMap.WorldBattle.GetInstance().battleData.island.data.Level.ToString ();

        labelName.text = InvesTopLeftMenu.GetIslandName(PlaneHexMap.WorldBattle.GetInstance().battleData.island.data);
	}

	void OnBattleFinished(ZentafenEventArgs args)
	{
	    // In other kinds of battle the menu stays visible after the battle ends.
	    if (!IBtInitializer.IsNormal ()
	        || args == null
	        || args.eventID != (int)BattleEventEnum.BEE_BATTLE_FINISH_DONE)
	        return;

	    gameObject.SetActive (false);
	}
}
