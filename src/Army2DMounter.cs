/*
 * Builds a 2D marker from a prefab under a unit's transform and fills its succor flag, merge icon
 * and life bar from the unit's attributes. It also animates a sweat icon whose tween resets the
 * icon when it finishes.
 */
using UnityEngine;

public class Army2DMounter : ArmyMounder
{
	public static Army2DMounter Create(BaseBehavior behavior, Vector3 offset)
	{
		FightAttribute fightAtt = behavior.GetAttribute<FightAttribute> ();
		GameObject go = Instantiate (Resources.Load (PathConst.ResUIRoot + "Battle/Army2DMounter")) as GameObject;
		go.transform.parent = behavior.transform;
		go.transform.localPosition = offset;
		go.transform.localScale = Vector3.one * 0.05f;
		Army2DMounter admount = go.GetComponent<Army2DMounter> ();
		admount.objFlagSuccor.SetActive(fightAtt.isSuccorUnit);

		bool isMerge = fightAtt.lstMergeDatas.Count > 0;
		admount.SetMergIconVisible (isMerge);
		ComAttribute comAtt = behavior.GetAttribute<ComAttribute> ();
		bool isShort = !fightAtt.isFacityUnit;
        // Merged units raise the bar's maximum by the number of units held. For example, two merge
        // entries with a limit of 100 give a limit of 300.
        int limitLife = fightAtt.lstMergeDatas.Count > 0 ? comAtt.limitLifeValue * (fightAtt.lstMergeDatas.Count + 1) : comAtt.limitLifeValue;
		admount.lifeBar = admount.objLifeBar.GetComponent<LifeBar>();
        admount.lifeBar.CreateLifeBar(comAtt.lifeValue, limitLife, fightAtt.nuqiVal, behavior.GetAttribute<ComAttribute>().isAI, fightAtt.belongType == BelongType.Succor, isShort);

		return admount;
	}

	public override void SetSweatActiveTrue (float during)
	{
		base.SetSweatActiveTrue (during);
		Vector3 pos = new Vector3 (objSweat.transform.localPosition.x, 0, objSweat.transform.localPosition.z);
		// The icon slides to local y 0 over 0.7 seconds. SetSweatActiveFalse then puts it back at
		// y 60 before calling the base version.
		TweenPosition.Begin (objSweat, 0.7f, pos).SetOnFinished (new EventDelegate.Callback(SetSweatActiveFalse));
	}

	protected override void SetSweatActiveFalse ()
	{
		objSweat.transform.localPosition = new Vector3(objSweat.transform.localPosition.x, 60f, objSweat.transform.localPosition.z); 
		base.SetSweatActiveFalse ();
	}
}
