/*
 * Result popup for a replayed report: DoReplay hides it and either reruns the battle editor scene
 * or restarts the battle scene in Report mode, then clears the simulator flag so the next replay
 * takes the report path unless SetSimulator is called again.
 */
using UnityEngine;
using HoneyComb;

public class ReportBattleResult : MonoBehaviour {
	public UISprite backgroundMask;

	/// <summary>
	/// true if game is object simulator
	/// </summary>
	bool isSimulator = false;
	void Awake()
	{
		backgroundMask.SetAnchor (NGUITools.GetUIRoot ().gameObject, -50, -50, 50, 50);
	}

	public void SetSimulator(bool bSimulator)
	{
		isSimulator = bSimulator;
	}

	public void DoReplay()
	{
		this.gameObject.SetActive(false);
        if (isSimulator)
        {
            BattleEditorSceneHandler.Run();
        }
        else
        {
            BattleSimulator.simulatorType = SimulatorType.Simulator_Unknown;
            BattleSceneHandler.SetArgs(new BSHandlerArgs(InitType.Report), null);
            BattleSceneHandler.Run();
        }
		this.SetSimulator (false);
	}
}
