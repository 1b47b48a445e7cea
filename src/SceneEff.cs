/*
 * On the battle init event, shows or hides all three wind objects together at random and always
 * hides transPugongying. It registers at high priority and is keyed by hash code for removal on
 * destroy.
 */
using UnityEngine;

public class SceneEff : MonoBehaviour {

	public GameObject objWind1;
	public GameObject objWind2;
	public GameObject objWind3;

	public GameObject transPugongying;
	
	void Awake() {
		EventDispatcher.RegisterEvent(BattleController.Instance().eventSys, (int)EEvent.BE_InitStartEvent, 
		                              this.GetHashCode(), OnInitStartEvent, ListenerPriority.Priority_Hight);
	}
	
	void OnDestroy() {
		EventDispatcher.RemoveAllEventsOnListener(BattleController.Instance().eventSys, this.GetHashCode());
	}

	private void OnInitStartEvent(ZentafenEventArgs args)
	{
		if (args != null && args.eventID == (int)EEvent.BE_InitStartEvent) {
			// The integer Random.Range excludes its upper bound, so this gives 0 or 1, an even
			// chance.
			bool randerIdx = (Random.Range(0, 2) == 1);
			objWind1.SetActive(randerIdx);
			objWind2.SetActive(randerIdx);
			objWind3.SetActive(randerIdx);

			randerIdx = (IBtInitializer.IsVisited() == false);
			transPugongying.SetActive(false);
		}
	}
}
