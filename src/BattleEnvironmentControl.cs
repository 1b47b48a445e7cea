/*
 * Keeps one of two environment objects for a battle: the PvP one or the other one.
 */
using UnityEngine;

public class BattleEnvironmentControl : MonoBehaviour
{
    public GameObject enPvp;
    public GameObject enNotPvp;

    public BattleEnvironmentControl() { }
	// Use this for initialization
	public void SetUp () 
    {
        bool isPvp = PlaneHexMap.WorldBattle.GetInstance().IsBattlePvp();
        if (isPvp)
        {
            Destroy(enNotPvp);
        }
        else
        {
            Destroy(enPvp);
        }
	}
}
