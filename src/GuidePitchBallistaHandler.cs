/*
 * Guide step that points an arrow at the current army unit's hex and, when tapped, readies the
 * ballista to attack and finishes. CreateArrow locks UI touches to the GUI layer and caches the
 * unit. OnClick relies on that cached unit and unlocks the UI layer again.
 */
using Guide;
using UnityEngine;

public class GuidePitchBallistaHandler : Guide3DHandler
{
    public GuidePitchBallistaHandler(uint guideID)
        : base(guideID)
	{
	}
    private ArmyUnit unit;
    protected override void CreateArrow()
	{
		// 只有在拖动的第一步才会激活
		base.CreateArrow();

        unit = HubDataUtil.Get_CurArmyUnit();
        TouchManager.Instance.SetUICameraEventMask(ConstInGame.LayerName_GUI);

		GameObject go = gameObject;
		guide = Singleton<GuideManager>.Instance.GetGuide(GuideID);
		PlaneHexMap.HexNode node = WorldUtil.GetHexNode(unit.GetAttribute<ComAttribute>().curPosIdx);
		var posssss = new Vector3(node.GetWorldPos().x, 0.6f, node.GetWorldPos().y);
		var p = posssss;
		SetArrowPos(p);
		go.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);

	}

	public override bool OnClick(GameObject go)
	{
        var attrCom = unit.GetAttribute<ComAttribute>();

        // In newbie levels the operate panel hides after 0.1 seconds; otherwise it hides at once.
        float time = NewbiewLevelUtil.CurrentLevelIsNewbiewLevel() ? 0.1f : 0;
        ArmyOperatePanel.HidePanel(time);
        var node = WorldCoordUtil.GetBelongsHexNode(new Vector2(unit.behavior.transform.position.x, unit.behavior.transform.position.z));
        // The attack is readied only if the unit's transform sits on the hex its attributes
        // record.
        if (node != null && node.Index() == attrCom.curPosIdx)
        {
            var behavior = unit.behavior as Ballista2Behavior;
            if (behavior != null)
            {
                behavior.DoReadyforAttack();
            }
        }
        TouchManager.Instance.SetUICameraEventMask(ConstInGame.LayerName_UI);
        DestroyArrow();
        FinishGuide();

		return true;
	}
}
