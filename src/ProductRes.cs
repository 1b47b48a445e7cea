/*
 * Maps resource types to icon sprite names and localized descriptions, and drives one resource
 * button whose background center is where collected resources start their fly animation.
 */
using UnityEngine;
using I2.Loc;

public class ProductRes : MonoBehaviour {
	public static string[] mStrIcon = new string[]{ "icon_gold_normal","icon_wood_normal","icon_stone_normal", "icon_iron_normal", "icon_diamond_normal"};
	public static string[] mStrIconDisable = new string[]{ "icon_gold_small_gray","icon_wood_small_gray","icon_stone_small_gray", "icon_iron_small_gray", "icon_diamond_small_gray"};
	
	/// <summary>
	/// The array index is the enum value minus one, and values at or below one both map to index 0;
	/// an index past the arrays returns an empty string. Example: a type whose value is 3 reads
	/// index 2, and active false picks the gray variant.
	/// </summary>
	public static string getResIcon(resource_type type,bool active =true)
	{
		string icon = string.Empty;
		int num = (int)type-1;
		num = num <= 0? 0 : num;
		if(mStrIcon.Length > num){
			icon = active ? mStrIcon[num] : mStrIconDisable[num];
		}
		return icon;
	}
	
	public static string getResDesc(resource_type type)
	{
		string strResDesc = string.Empty;
		// Types without a case return an empty string.
		switch(type)
		{
        case resource_type.GOLD:
                strResDesc = ScriptLocalization.Get("RestipDesc/GoldResDesc");break;
        case resource_type.STONE:
                strResDesc = ScriptLocalization.Get("RestipDesc/StoneResDesc");break;
        case resource_type.WOOD:
                strResDesc = ScriptLocalization.Get("RestipDesc/WoodResDesc");break;
        case resource_type.PK:
                strResDesc = ScriptLocalization.Get("RestipDesc/PKResDesc");break;
		}
		return strResDesc;
	}
	
	public UISprite mRes;
	public UISprite mBG;
	public UIButton mBtnRes;
	
	protected ProduceInfo mProduceInfo = null;
	public ProduceInfo ProduceInfo
	{
		get{
			return mProduceInfo;
		}
		// Assigning records this panel's background center as animatorSpawn, which ReceiveProduce
		// later uses as the animation source, and shows the type's active icon.
		set{
			mProduceInfo = value;
			mProduceInfo.animatorSpawn = GetCenterPos();
			mRes.spriteName = getResIcon(mProduceInfo.Produce_type,true);
		}
	}
	
	
	public Vector3 GetCenterPos()
	{
		return mBG.worldCenter;
	}

	void Awake()
	{
		mBtnRes = GetComponent<UIButton> ();
	}

    public void UpdateUI()
    {
    }
	
	/// <summary>
	/// Swaps the button's normal background between green and red.
	/// </summary>
	public void SetReceive(bool active)
	{
		mBtnRes.normalSprite = active ? "res_bg_green" : "res_bg_red";
	}

    void FixedUpdate()
    {
        UpdateUI();
    }
	
}
