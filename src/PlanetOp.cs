/*
 * Sets up an island's action panel. Init finds child buttons by name and hooks each to its handler
 * delegate. It greys the buttons and the cost widget while network data is pending, and shows the
 * stone item only when the player has stone capacity. It then fills the cost, resource and tip
 * labels from the player data and from the island's entry in worldIslands. Assign the handler
 * delegates before a click; they are read when the click happens.
 */
using UnityEngine;

public class PlanetOp : MonoBehaviour
{
	public int IslandID;
	
	public OnVoidHandler OnBtnHome;
	public OnVoidHandler OnBtnAttack;
	public OnVoidHandler OnBtnChange;
	public OnVoidHandler OnBtnLogin;
	/// <summary>
	/// Read once in Init from the network wait queue. Both the greying and the click guards use
	/// this stored value, not the live queue state.
	/// </summary>
	private bool waitNetData;
	
	void SetUIWidgetActive(UIWidget w)
	{
		// Greyed colour while data is pending, normal colour otherwise.
		w.color = waitNetData? NGUIColor.Disable : NGUIColor.Normal;
	}
	
	public void Init()
	{
		waitNetData = NetWaitQueue.shareNetWaitQueue.HasRef();
		
		island_data data = null;
		if(DataManager.Instance().worldIslands.ContainsKey(IslandID)) {
			data = DataManager.Instance().worldIslands[IslandID].data; 	
		}
		
		UIButton[] l_butts;
		l_butts = this.GetComponentsInChildren<UIButton>();
		// Buttons are matched by GameObject name; a button with any other name gets no handler.
		foreach (UIButton one_butt in l_butts)
		{ 
			if (one_butt.name.Equals("Home"))
			{
				// The delegate field is read at click time, so handlers assigned after Init still
				// fire. Clicks are ignored while waitNetData is set.
				EventDelegate.Add(one_butt.onClick, delegate() {
					if(!this.waitNetData && OnBtnHome!=null)
						OnBtnHome();
				});
			}
			else if (one_butt.name.Equals("Attack"))
			{
				EventDelegate.Add(one_butt.onClick, delegate() {
					if(!this.waitNetData && OnBtnAttack!=null)
						OnBtnAttack();
				});
			}
			else if (one_butt.name.Equals("Change"))
			{
				EventDelegate.Add(one_butt.onClick, delegate() {
					if(!this.waitNetData && OnBtnChange!=null)
						OnBtnChange();
				});
			}
			else if (one_butt.name.Equals("Login"))
			{
				EventDelegate.Add(one_butt.onClick, delegate() {
					if(!this.waitNetData && OnBtnLogin!=null)
						OnBtnLogin();
				});
			}
		}
		UIWidget[] widgets;
		widgets = this.GetComponentsInChildren<UIWidget>();
		foreach (UIWidget widget in widgets)
		{ 
			if (widget.name.Equals("StoneItem"))
			{
				// The stone item is shown only when StoneCapcity is above zero.
				NGUITools.SetActive(widget.gameObject, (DataManager.Instance().Player.StoneCapcity > 0));
			}
			else if (widget.name.Equals("Home") ||
			        widget.name.Equals("Attack") ||
			        widget.name.Equals("Change") ||
			        widget.name.Equals("Login") ||
			        widget.name.Equals("Cost"))
			{
				SetUIWidgetActive(widget);
			}
		}
		
		UILabel[] labels;
		labels = this.GetComponentsInChildren<UILabel>();
		foreach (UILabel label in labels)
		{ 
			if (label.name.Equals("Cost"))
			{
				int cost = Level_Exp.GetAttackCost(DataManager.Instance().Player.Level);
				// Gold-coloured when the player can afford the attack cost for their level, red
				// otherwise. With a cost of 500 and 400 gold, the label is red.
				label.text = DataManager.Instance().Player.Gold >= cost? string.Format(@"[FFE240]{0}", cost) : string.Format(@"[F70000]{0}", cost);
			}
			else if (label.name.Equals("GoldNum") && data != null)
			{				
				int level = DataManager.Instance().Player.Level;
				// data stays null when IslandID is missing from worldIslands; these resource labels
				// are then left as they are.
				int num = data.Gold;
				label.text = "" + num;
			}
			else if (label.name.Equals("WoodNum") && data != null)
			{				
				label.text = "" + data.Wood;
			}
			else if (label.name.Equals("StoneNum") && data != null)
			{
				label.text = "" + data.Stone;
			}
			else if (label.name.Equals("SpeedTip") && data != null)
			{
				// The speed tip is visible only for resource points, whether owned or not.
				NGUITools.SetActive(label.gameObject, (data.Enemy_type==enemy_type.ResourcePoint || data.Enemy_type==enemy_type.ResourcePointOwn));
				label.text = I2.Loc.ScriptLocalization.Get("WorldPlanet/ResProductSpeed");
			}
			else if (label.name.Equals("Speed") && data != null)
			{
				// The production speed comes from ResPoint, looked up by the island's Ext_id.
				label.text = ResPoint.GetProduceSpeed(data.Ext_id).ToString();
			}
			else if (label.name.Equals("Login"))
			{
				// The Login and Res labels are localized whether or not island data was found.
				label.text = I2.Loc.ScriptLocalization.Get("WorldPlanet/LoginOwnIsland");
			}
			else if (label.name.Equals("Res"))
			{
				label.text = I2.Loc.ScriptLocalization.Get("WorldPlanet/ResAward");
			}
		}
	}
}
