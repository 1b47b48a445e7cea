/*
 * Shows a description, an icon and a value through NGUI widgets, with setter-only properties that
 * write straight into them. Clicking the button shows the stored tooltip text in the shared
 * EditorTooltip, placed at the icon.
 */
using UnityEngine;

public class ItemAtti: MonoBehaviour
{
    public UILabel Des;
    public UISprite Icon;
    public UILabel Value;
    public UIButton btnClick;
    protected string tooltip = string.Empty;

	public string StrDes{
		set{ this.Des.text = value;}
	}

	public string StrValue{
		set{ this.Value.text = value; }
	}

	public string ToolTip{
		set{ this.tooltip = value;}
	}

	public string StrIcon{
		set{this.Icon.spriteName = value;}
	}

    void Start()
    {
        EventDelegate.Add(btnClick.onClick, delegate {
            var cam = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));

            // NGUI lists worldCorners as bottom-left, top-left, top-right, bottom-right, so
            // averaging [1] and [2] gives the icon's top-centre. That point is then moved into the
            // UI camera's local space.
            Vector3 target = cam.transform.InverseTransformPoint((Icon.worldCorners[1] + Icon.worldCorners[2]) / 2.0f);
            EditorTooltip.GetTooltip().ShowTooltip(tooltip, target, false, EditorTooltip.CornerType.CB, EditorTooltip.TextOverflow.ResizeHeight);
        });
    }
}
