/*
 * Shows a battle log. It listens for event 1011 on the battle controller's event system, and for
 * the player's own army units it appends a row with the unit's round icon and a localized leave
 * message. Each row is a child of an NGUI table, created from the ReportItem prefab.
 */
using UnityEngine;

using I2.Loc;

public class BattlefieldReport : MonoBehaviour {

	public UITable reportTable;
	public GameObject itemPre;
	private TweenPosition tween;
	/// <summary>
	/// Numbers the rows, so child names increase in the order they are added.
	/// </summary>
	private int i = 0;
	int height;

	public void Start () {
		height = itemPre.GetComponent<UIWidget>().height;
		// The registration is keyed by this component's hash code; OnDestroy removes listeners by
		// the same key, so both must use it.
		EventDispatcher.RegisterEvent(BattleController.Instance().eventSys, 1011, base.GetHashCode(), OnUnitDeathUINotify, ListenerPriority.Priority_Normal);
	}

	void OnDestroy()
	{
		EventDispatcher.RemoveAllEventsOnListener(BattleController.Instance().eventSys,base.GetHashCode());
	}
	
	[ContextMenu("Add Item")]
	public void AddReport () {

		GameObject obj = NGUITools.AddChild(reportTable.gameObject, Resources.Load(PathConst.ResUIRoot + "Battle/ReportItem") as GameObject);

		obj.name = (i++).ToString();
		
		reportTable.Reposition();
		obj.GetComponent<ReportItem>().SetChildShow(true);
	}

	[ContextMenu("Del Item")]
	public void DelReport()
	{
		// Destroys the last child and moves the table up by one item height, then asks the table
		// to reposition.
		reportTable.onReposition = null;
		Transform obj = reportTable.GetChildList()[reportTable.GetChildList().Count - 1];
		Destroy(obj.gameObject);
		Vector2 pos = new Vector2(reportTable.transform.localPosition.x, reportTable.transform.localPosition.y + height);
		reportTable.transform.localPosition = pos;
		reportTable.repositionNow = true;
	}

	public void AddReport(string spriteName, string text)
	{
		GameObject obj = NGUITools.AddChild(reportTable.gameObject, Resources.Load(PathConst.ResUIRoot + "Battle/ReportItem") as GameObject);

		obj.name = (i++).ToString();
		
		reportTable.Reposition();
		obj.GetComponent<ReportItem>().SetData(spriteName, text);
		obj.GetComponent<ReportItem>().SetChildShow(true);

	}

	private void OnUnitDeathUINotify(ZentafenEventArgs args)
	{
		if (args != null && args.eventID == 1011)
		{
			// These casts expect the keys to be present with these types; a missing key or a
			// different type throws.
			bool isMineArmy = (bool)args.argumets["isMineArmy"];
			if (isMineArmy == true)
			{
				int objID = (int)args.argumets["objID"];
				// skip building
				if (ObjectUtil.ObejctId2Type(objID) == editor_object_type.ARMY)
				{
                    int unitID = (int)args.argumets["unitID"];
					int templateID = ObjectUtil.ObjectId2TemplateId(objID);								
					bool isSuccor = (bool)args.argumets["isSuccor"];
					string from = ArmyUtil.GetName(templateID);
                    string msg = string.Empty;
                    if (isSuccor == true)
                    {
                        // Reinforcement units take their name from the config row keyed by unitID
                        // instead of from the army template.
                        from = GameConfig.GeneralConfig[ConfigTableName.Reinforcemennt_Instance][unitID.ToString()][Reinforcemennt_Instance.Friend_name];
                        msg = string.Format(ScriptLocalization.Get("Battle/AssisterQuit"), from);
                    }
                    else
                    {
                        msg = string.Format(ScriptLocalization.Get("Battle/MyArmyQuit"), from);
                    }

                    this.AddReport(ArmyUtil.GetRoundIconName(templateID, CampBelongType.Camp_Mine), msg);
                }
			}
		}
	}
}
