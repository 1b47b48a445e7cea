/*
 * Builds a 3D marker from a prefab under a unit's transform, with a succor flag, a life bar sized
 * per object id and an optional client id label. It also animates a sweat icon that resets when
 * its tween ends.
 */
using UnityEngine;

public class Army3DMounter : ArmyMounder
{
    /// <summary>
    /// Length in seconds of the sweat tween started in SetSweatActiveTrue.
    /// </summary>
    public float tem = 1.5f;
	public static Army3DMounter Create(BaseBehavior behavior, Vector3 offset)
	{
        ComAttribute comAtt = behavior.GetAttribute<ComAttribute>();
		FightAttribute att = behavior.GetAttribute<FightAttribute> ();
		int id = behavior.GetAttribute<ComAttribute> ().objID;
		bool isSuccor = att.belongType == BelongType.Succor;

		GameObject go = Instantiate (Resources.Load (PathConst.ResUIRoot + "Battle/Army3DMounter")) as GameObject;
		go.transform.parent = behavior.transform;
		go.transform.localPosition = offset;
		Army3DMounter mount = go.GetComponent<Army3DMounter> ();
		mount.objFlagSuccor.SetActive (isSuccor);

		bool isShort = !att.isFacityUnit;
        // One merge entry doubles the bar's limit, so 100 becomes 200; with no merge entries the
        // base limit is used as is.
        int limitLife = att.lstMergeDatas.Count > 0 ? comAtt.limitLifeValue * (att.lstMergeDatas.Count + 1) : comAtt.limitLifeValue;
		mount.lifeBar = mount.objLifeBar.GetComponent<LifeBar>();
        mount.lifeBar.CreateLifeBar(comAtt.lifeValue, limitLife, att.nuqiVal, comAtt.isAI, att.belongType == BelongType.Succor, isShort);
		mount.lifeBar.SetScale (ArmyMounder.GetLifebarScaleX(id), ArmyMounder.GetLifebarScaleY(id));
		// The client id label appears only when testShow is set on the prefab's component.
		if (mount.testShow) 
		{
			mount.labelText.gameObject.SetActive (true);
			mount.labelText.text = behavior.GetAttribute<ComAttribute> ().clientID.ToString ();
		}
		return mount;
	}

	public override void SetSweatActiveTrue (float during)
	{
		base.SetSweatActiveTrue (during);

        Vector3 pos = new Vector3(objSweat.transform.localPosition.x, -40f, objSweat.transform.localPosition.z);
        // The icon slides to local y -40 over tem seconds. SetSweatActiveFalse then snaps it back
        // to y 30 before calling the base version.
        TweenPosition.Begin(objSweat, tem, pos).SetOnFinished(new EventDelegate.Callback(SetSweatActiveFalse));
	}

	protected override void SetSweatActiveFalse ()
	{
		objSweat.transform.localPosition = new Vector3(objSweat.transform.localPosition.x, 30, objSweat.transform.localPosition.z); 
		base.SetSweatActiveFalse ();
	}
}
