/*
 * Shows one reward resource as an icon and a count. Clicking it shows that resource's description
 * tooltip next to the item. PK rewards use a fixed medal sprite, and other types ask ProductRes
 * for their icon. resTye keeps the type so the click handler can look up its description.
 */
using UnityEngine;

public class WinItem : MonoBehaviour {


    protected resource_type resTye;

    public UISprite iconSprit;
    public UILabel lateText;

	public void SetResInfo(resource_type type, int count)
    {
        resTye = type;
        lateText.text = count.ToString();

        if (type == resource_type.PK)
        {
            iconSprit.spriteName = "medal2";
        }
        else
        {
            iconSprit.spriteName = ProductRes.getResIcon(type, true);
        }
	}

    public void BtnOnClick()
    {
        WinItem item = GetComponent<WinItem>();
        UIWidget w = item.GetComponent<UIWidget>();

        Camera cmr = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));

        // Converts the item's world position into the UI camera's local space and shifts it right
        // by half the widget width, so the tooltip anchors at the item's right edge.
        Vector3 pos = cmr.transform.InverseTransformPoint(transform.position);
        pos += new Vector3(w.width / 2, 0, 0);
        string str = ProductRes.getResDesc(resTye);
        EditorTooltip.GetTooltip().
            ShowTooltip(str,
            pos, false, EditorTooltip.CornerType.CB, EditorTooltip.TextOverflow.ResizeFreely);
    }
}
