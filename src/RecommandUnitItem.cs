/*
 * Displays one recommended unit: a localized level label and a round icon loaded from Resources
 * for the template id, plus a marker shown only when the recommendation is reached.
 */
using UnityEngine;

public class RecommandUnitItem : MonoBehaviour {

	public UITexture _iconTexture;

	public UISprite _iconReachTo;

	public UILabel _labelLevel;

	public void SetArmyInfo(int tempID)
	{
		_labelLevel.text = I2.Loc.ScriptLocalization.Get ("Battle/InvesArmyLevel") + ArmyUtil.GetArmyLevel (tempID).ToString ();
		_iconTexture.mainTexture = Resources.Load(PathConst.ResArmyIconRoot + ArmyUtil.GetRoundIconName (tempID, CampBelongType.Camp_Mine)) as Texture;
	}

	public void SetReachTo(bool reachTo)
	{
		NGUITools.SetActive (_iconReachTo.gameObject, reachTo);
	}
}
