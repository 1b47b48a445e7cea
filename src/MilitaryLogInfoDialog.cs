/*
 * Detail panel for one battle report, showing the attacker, the defender's resource losses, the
 * attacking army and any defender diamond reward. SetReport stores the report and the list row's
 * diamond badge, then rebuilds the army grid with one entry per template id. Forces and losses of
 * the same template are merged into that single entry. The button handlers wired in Start all read
 * the stored report: one claims the reward over the network and re-renders, one opens the server
 * report, and one hides the panel and opens the share panel. SetReport must therefore run before
 * any button is pressed.
 */
using System;
using System.Collections.Generic;
using Thrift.Async;
using UnityEngine;

public class MilitaryLogInfoDialog : MonoBehaviour
{
	public UILabel mDes;

	public UILabel mRoleName;

	public UILabel mMedalNum;

	public UILabel mRoleLv;

	public UILabel mResGold;

	public UILabel mResWood;

	public UILabel mResStone;

	public UIGrid mArmy;

	public UIGrid mResGrid;

	public UISprite mResDiamond;

	public UISprite mGetDiamondParent;

	public UILabel mGetDiamond;

	public UILabel mGetDiamondTitle;

	public GameObject mArmyItem;

	public GameObject mEnemyItem;

	public Transform mPrize;

	public Transform mTarget;

	public GameObject mResFollowEffect;

	public UIButton btnGetPrize;

	public UIButton btnView;

	public UIButton btnShare;

	public UISprite ResStone;

	protected battle_info mReport;

	/// <summary>
	/// The diamond badge on the list row that opened this panel. It is hidden once the reward is
	/// claimed.
	/// </summary>
	protected UISprite mRelateDiamond;

	private void Start()
	{
		EventDelegate.Add(this.btnGetPrize.onClick, delegate
		{
			// A claim is sent only when a reward exists and is not yet settled.
			if (!this.HasDiamond() || this.HasGetDiamond())
			{
				return;
			}
			Network.Client.settle_defender_award(this.mReport.Detail_id, new AsyncMethodCallback(delegate(System.Reflection.MethodInfo mi, object objs)
			{
				// A positive result is the claimed diamond amount, which feeds the bonus tracking
				// and the fly-to-target animation. A result of zero or less changes nothing.
				int result = RpcResult.getResult<int>(mi, objs);
				if (result > 0)
				{
					UM.GetBonus(result, Umeng.GA.BonusSource.DefendReward);
					ReceiveMotionManager.Instance().Play(resource_type.DIAMOND, result, this.mGetDiamondTitle.transform.position, ProductSys.getTarget(resource_type.DIAMOND));
					NGUITools.SetActive(this.mRelateDiamond.gameObject, false);
					// Marking the local copy as settled and re-rendering switches the title to the
					// already-claimed text, and the guard above then blocks a second claim.
					this.mReport.Defender_get_diamond_settled = 1;
					this.SetReport(this.mReport, this.mRelateDiamond);
				}
			}));
		});
		EventDelegate.Add(this.btnView.onClick, delegate
		{
			ReportParserUtil.ReadServer(this.mReport.Report_id);
		});
		EventDelegate.Add(this.btnShare.onClick, delegate
		{
			// The panel is hidden before the share panel opens at its position.
			base.gameObject.SetActive(false);
			ReportSharePanel.Shared(this.mReport.Report_id, false, base.transform.position, null, null);
		});
	}

	private void OnDestroy()
	{
	}

	private bool HasGetDiamond()
	{
		return this.mReport.Defender_get_diamond_settled == 1;
	}

	private bool HasDiamond()
	{
		return this.mReport.Defender_get_diamond > 0;
	}

	/// <summary>
	/// The army grid is emptied on both enable and disable, so entries from an earlier report never
	/// show.
	/// </summary>
	private void OnEnable()
	{
		this.ClearGrid(this.mArmy);
	}

	private void OnDisable()
	{
		this.ClearGrid(this.mArmy);
	}

	public void SetReport(battle_info report, UISprite diamond)
	{
		// The stone-loss display is shown only when the player's stone capacity is non-zero.
		bool flag = DataManager.Instance().Player.StoneCapcity != 0;
		NGUITools.SetActive(this.ResStone.gameObject, flag);
		this.mReport = report;
		this.mRelateDiamond = diamond;
		this.mRoleName.text = this.mReport.Attacker_name;
		this.mRoleLv.text = this.mReport.Attacker_level.ToString();
		this.mMedalNum.text = this.mReport.Attacker_pk.ToString();
		this.mResGold.text = this.mReport.Defender_lost_resource.Gold.ToString();
		this.mResStone.text = this.mReport.Defender_lost_resource.Stone.ToString();
		this.mResWood.text = this.mReport.Defender_lost_resource.Wood.ToString();
		NGUITools.SetActive(this.mGetDiamondParent.gameObject, this.HasDiamond());
		if (this.HasDiamond())
		{
			this.mGetDiamond.text = this.mReport.Defender_get_diamond.ToString();
			this.mGetDiamondTitle.text = ((!this.HasGetDiamond()) ? I2.Loc.ScriptLocalization.Get("WorldPlanet/Mi/LogGetPrize") : I2.Loc.ScriptLocalization.Get("WorldPlanet/Mi/LogHasGetPrize"));
		}
		if (report.Enemy_type == enemy_type.Pvp)
		{
			// An Is_attacker_won value of 1 selects the "lost" title key, and any other value
			// selects the "win" key.
			this.mDes.text = ((report.Is_attacker_won != 1) ? I2.Loc.ScriptLocalization.Get("WorldPlanet/Mi/LogTitleWin") : I2.Loc.ScriptLocalization.Get("WorldPlanet/Mi/LogTitleLost"));
		}
		else if (report.Enemy_type == enemy_type.ResourcePoint)
		{
			this.mDes.text = ((report.Is_attacker_won != 1) ? I2.Loc.ScriptLocalization.Get("WorldPlanet/Mi/SpLogTitleWin") : I2.Loc.ScriptLocalization.Get("WorldPlanet/Mi/RpLogTitleLost"));
		}
		// Each of the six loops finds or creates the entry for its template id. Forces set Type
		// and losses set LostType on that same entry, so a template that was both sent and lost
		// appears once.
		this.ClearGrid(this.mArmy);
		foreach (force current in this.mReport.Attacker_forces.Own_forces)
		{
			LogInfoArmyDialog armyDialog = this.GetArmyDialog(this.mArmy.gameObject, current.Army_object_id);
			armyDialog.Type = LogInfoArmyDialog.army_type.Own;
		}
		foreach (force current2 in this.mReport.Attacker_forces.Mercenaries)
		{
			LogInfoArmyDialog armyDialog2 = this.GetArmyDialog(this.mArmy.gameObject, current2.Army_object_id);
			armyDialog2.Type = LogInfoArmyDialog.army_type.Mer;
		}
		foreach (force current3 in this.mReport.Attacker_forces.Support)
		{
			LogInfoArmyDialog armyDialog3 = this.GetArmyDialog(this.mArmy.gameObject, current3.Army_object_id);
			armyDialog3.Type = LogInfoArmyDialog.army_type.Rein;
		}
		foreach (force current4 in this.mReport.Attacker_loses.Own_forces)
		{
			LogInfoArmyDialog armyDialog4 = this.GetArmyDialog(this.mArmy.gameObject, current4.Army_object_id);
			armyDialog4.LostType = LogInfoArmyDialog.army_type.Own;
		}
		foreach (force current5 in this.mReport.Attacker_loses.Mercenaries)
		{
			LogInfoArmyDialog armyDialog5 = this.GetArmyDialog(this.mArmy.gameObject, current5.Army_object_id);
			armyDialog5.LostType = LogInfoArmyDialog.army_type.Mer;
		}
		foreach (force current6 in this.mReport.Attacker_loses.Support)
		{
			LogInfoArmyDialog armyDialog6 = this.GetArmyDialog(this.mArmy.gameObject, current6.Army_object_id);
			armyDialog6.LostType = LogInfoArmyDialog.army_type.Rein;
		}
		this.mArmy.repositionNow = true;
		this.mResGrid.repositionNow = true;
	}

	/// <summary>
	/// Does a linear search over the grid's children by template id, so two object ids that map to
	/// one template share an entry. A miss adds a new active item. Every child must carry a
	/// LogInfoArmyDialog, or the comparison dereferences null.
	/// </summary>
	private LogInfoArmyDialog GetArmyDialog(GameObject army, int ID)
	{
		int num = ObjectUtil.ObjectId2TemplateId(ID);
		for (int i = 0; i < army.transform.childCount; i++)
		{
			Transform child = army.transform.GetChild(i);
			LogInfoArmyDialog component = child.gameObject.GetComponent<LogInfoArmyDialog>();
			if (component.ID == num)
			{
				return component;
			}
		}
		GameObject gameObject = NGUITools.AddChild(army, this.mArmyItem);
		gameObject.SetActive(true);
		LogInfoArmyDialog component2 = gameObject.GetComponent<LogInfoArmyDialog>();
		component2.ID = num;
		return component2;
	}

	private void ClearGrid(UIGrid grid)
	{
		List<Transform> childList = grid.GetChildList();
		foreach (Transform current in childList)
		{
			// Detaching before DestroyImmediate removes the child from the grid at once, so the
			// GetArmyDialog searches that follow in SetReport cannot match a stale entry.
			current.parent = null;
			UnityEngine.Object.DestroyImmediate(current.gameObject);
		}
	}
}
