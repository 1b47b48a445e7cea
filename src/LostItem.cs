/*
 * Shows one lost army unit as a round icon and, when clicked, shows its description tooltip above
 * it.
 */
using UnityEngine;
using PlaneHexMap;

public class LostItem : MonoBehaviour
{
    public UITexture iconTexture;
    int objID;

    public void SetData(force data)
    {
        // Kept so the click handler can look up the army type later.
        objID = data.Army_object_id;
        int templateID = ObjectUtil.ObjectId2TemplateId(objID);
        iconTexture.mainTexture = Resources.Load(PathConst.ResArmyIconRoot + ArmyUtil.GetRoundIconName(templateID, 
            CampBelongType.Camp_Mine)) as Texture;
    }

    public void OnBtnClick()
    {
        CArmyType type = ZentafenUnitTemUtil.GetArmyType(objID);
        string text = ArmyUtil.GetDesc(type);

        UIWidget widget = GetComponent<UIWidget>();

        Camera uiCamera =  NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
        // Converts to the UI camera's local space and lifts by half the widget height, so the
        // tooltip's bottom-center corner sits at the icon's top edge.
        Vector3 pos = uiCamera.transform.InverseTransformPoint(transform.position);
        pos += new Vector3(0, widget.height / 2, 0);
        EditorTooltip.GetTooltip().ShowTooltip(text, pos, false, EditorTooltip.CornerType.CB,
            EditorTooltip.TextOverflow.ResizeHeight);
    }
}
