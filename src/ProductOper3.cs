/*
 * Holds a menu's buttons and switches the operate sprite between the normal and gray icon of the
 * resource type set through the write-only ResType.
 */
using UnityEngine;

public class ProductOper3 : MonoBehaviour {
	
	public UIButton mBtnHelp;
	public UIButton mBtnUp;
	public UIButton mBtnOper;
	public UISprite mSptOper;
	
	protected resource_type mResType;
	
	public resource_type ResType
	{
		set{
			mResType = value;
		}
	}
	

	void Start () {
	}
	
	public void SetReceive(bool active)
	{
		mSptOper.spriteName = ProductRes.getResIcon(mResType,active);
	}
	
	
	
}
