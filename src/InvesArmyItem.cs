/*
 * One army slot in the investigation list. InitSetData shows a localized level label and the
 * army's round icon for an object ID, and InitNone hides those and shows a localized recruit
 * sprite.
 */
using UnityEngine;

public class InvesArmyItem : MonoBehaviour
{
    public Transform transLevelBackground;
    public UILabel labelLevel;
    public UITexture iconTexture;

    public UISprite spriteNone;

    public void InitSetData(int objID)
    {
        // The object ID is converted to a template ID before the level and icon lookups.
        int tempID = ObjectUtil.ObjectId2TemplateId(objID);
        spriteNone.gameObject.SetActive(false);

        labelLevel.text = I2.Loc.ScriptLocalization.Get("Battle/InvesArmyLevel") + ArmyUtil.GetArmyLevel(tempID).ToString();
        iconTexture.mainTexture = Resources.Load(PathConst.ResArmyIconRoot + ArmyUtil.GetRoundIconName(tempID, CampBelongType.Camp_Mine)) as Texture;
    }


    public void InitNone()
    {
        transLevelBackground.gameObject.SetActive(false);
        labelLevel.gameObject.SetActive(false);
        iconTexture.gameObject.SetActive(false);
        string languageStr = I2.Loc.ScriptLocalization.Get("Normal/LanguagesSuf");
        spriteNone.spriteName = "recruit_" + languageStr;
        spriteNone.gameObject.SetActive(true);
    }


}
