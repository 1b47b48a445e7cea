/*
 * One slot in a pre-battle force roster; setting its properties updates the linked widgets, so the
 * army icon, mercenary mark and not-ready label follow the slot's state.
 */
using UnityEngine;

public class OwnForceItem : MonoBehaviour {
    public UITexture army_icon;
	public UISprite mercenary_mark; //佣兵标记
	public UISprite noReadySprite; //未上阵标记
	public UILabel noReadyLabel; //未上阵文字
	public int posIndex = -1; //该兵团在战斗中的位置
	public bool isReady; //该兵团是否已上阵
	
	private bool isMercenary; //本兵团是否有佣兵出战
    public int merPosIndex = -1; //该佣兵在战斗中的位置
    private int template_id = -1; //兵团模板的ID
    public int MerPosIndex {
        get {
            return merPosIndex;
        }
        set {
			merPosIndex = value;
        }
    }

    public bool IsReady {
		get {
			return isReady;
		}
		set {
			isReady = value;
			noReadyLabel.enabled = !value;
		}
	}

    public int Template_id {
		get {
			return template_id;
		}
		set {
			template_id = value;
            // Ids of zero or below clear the icon instead of loading one; the code uses -1 to mark
            // an empty slot.
            if (template_id > 0)
            {
				army_icon.mainTexture = Resources.Load<Texture>(PathConst.ResArmyIconRoot + ArmyUtil.GetRoundIconName(template_id, CampBelongType.Camp_Mine));
			}else {
				army_icon.mainTexture = null;
			}
		}
	}
	
	public bool IsMercenary {
		get {
			return isMercenary;
		}
		set {
			isMercenary = value;
			mercenary_mark.enabled = value;
		}
	}
	
	/// <summary>
	/// Each enable blanks the widgets, but the backing fields keep their old values.
	/// </summary>
	void OnEnable() {
		army_icon.mainTexture = null;
		noReadyLabel.enabled = false;
		mercenary_mark.enabled = false;
	}
}
