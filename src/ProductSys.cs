/*
 * Coordinates resource collection for production buildings. While the game is connected,
 * FixedUpdate asks DataManager every updateFrequency seconds to recompute production and carriers.
 * ReceiveProduce settles a hole's ProduceInfo against server time and reports the gain with the
 * pre-collection values to DataManager. It then starts a fly animation from the panel's spawn
 * point to the matching resource counter. Static menu helpers tint the operate button by whether
 * anything can be collected, and PreSelect lets a tap collect directly instead of opening the
 * menu.
 */
using UnityEngine;
using Construction;

public class ProductSys : Singleton<ProductSys> {
	protected float mNextUpdate = 0;
	public float updateFrequency = 2.5f;
	public GameObject mSource;
	public GameObject mTarget;

	public void ReceiveProduce(int holdID) 
	{
		ProduceInfo p =  DataManager.Instance().GetProduceInfo(holdID);
		if (p == null) return;

        ///为了服务器状态与客户端状态一致，客户端计算都使用服务器的时间
        System.DateTime Now = TimeUtil.Local2GMT_Seconds();
		
		// receiveNum must run before receive: it refreshes produce from the elapsed time, while
		// receive resets it.
		int nrecv = p.receiveNum(Now);
		
		///用于服务器验证
		datetime p_Finish_time = TimeUtil.GetDateTime(p.Finish_time);
		int p_Temp_depot = p.Temp_depot;
		int p_produce_speed = p.produce_speed;
		
		int recv = p.receive(nrecv,Now);
		// A zero amount, from nothing produced or everything over capacity, is neither reported
		// nor animated.
		if(recv == 0) return;
		reap_gain gain = new reap_gain();
		gain.Gain = recv;
		gain.Settle_time = p_Finish_time;
		gain.Temp_depot = p_Temp_depot;
		gain.Speed = p_produce_speed;
		DataManager.Instance().GetBuildProduce(holdID,gain,Now);

		Singleton<ProductSys>.Instance.Play(p.Produce_type,p.animatorSpawn,recv);
	}
	
	public void UpdateProduct(int hole_id)
	{
		if(BuildingManager.Instance.Contain(hole_id))
		{
			BuildingData data = BuildingManager.Instance.Get(hole_id);
			// Only the three production building types request a refresh; other buildings and
			// empty holes are ignored.
			if(data.type == building_type.MINFANG || data.type == building_type.JUMUCHANG || data.type == building_type.CAISHICHANG)
			{
                DataManager.Instance().GetProductionBuild(hole_id);
			}
		}
	}

    /// <summary>
    /// Behaves like the one-argument overload; the bool is not read.
    /// </summary>
    public void UpdateProduct(int hole_id, bool shit)
    {
        if (BuildingManager.Instance.Contain(hole_id))
        {
            BuildingData data = BuildingManager.Instance.Get(hole_id);
            if (data.type == building_type.MINFANG || data.type == building_type.JUMUCHANG || data.type == building_type.CAISHICHANG)
            {
                DataManager.Instance().GetProductionBuild(hole_id);
            }
        }
    }
	
	void Start()
	{
		mNextUpdate = Time.time;
	}

    public void Init()
    {
    }

    public void Play(resource_type type,Vector3 source,int num)
	{
		// The source is seen by the main camera and is converted to a local point under the UI
		// camera, so the icons start at the panel on screen.
		Vector3 sourcePos = NGUIMath.WorldToLocalPoint(source, UnityEngine.Camera.main, NGUITools.GetUIRoot().GetComponentInChildren<Camera>(), null);
		ReceiveMotionManager.Instance().Play(type, num, sourcePos,getTarget(type));
	}

	public bool HasResRecv(int hold_id)
	{
		ProduceInfo p = DataManager.Instance().GetProduceInfo(hold_id);
		if(p != null && p.canReceive())
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Returns the world center of the player's counter sprite for the type, or Vector3.zero for
	/// any other type.
	/// </summary>
	public  static Vector3 getTarget(resource_type type)
	{
		if(type == resource_type.GOLD)
		{
			return PlayerRes.Instance.mSpriteGold.worldCenter;
		}else if(type == resource_type.WOOD)
		{
			return PlayerRes.Instance.mSpriteWood.worldCenter;
		}else if(type == resource_type.STONE)
		{
			return PlayerRes.Instance.mSpriteStone.worldCenter;
		}else if(type == resource_type.DIAMOND)
		{
			return PlayerRes.Instance.mSpriteDiamond.worldCenter;
		}else if(type == resource_type.PK)
        {
            return PlayerRes.Instance.mPK.worldCenter;
        }
        return Vector3.zero;
	}
	
	private void OnClickedRes()
	{
	}

    private void FixedUpdate()
    {
        if (!Singleton<Game>.Instance.isConnected)
            return;

        if (mNextUpdate <= Time.time)
        {
            mNextUpdate = Time.time + updateFrequency;
            DataManager.Instance().CalcProduce();
            DataManager.Instance().CalcCarriers();
        }
    }
	
	/*
	 * 建筑生产信息相关的入口
	 * */
	public static bool ProduceMenuHandler(int hole_id,bool selected,Construction.ProgressPanel progress,Construction.MenuPanel menu)
	{
		// Only a selected hole holding one of the three production building types gets Btn3 tinted
		// normal or disabled by HasResRecv; the handler returns false in every case.
		if(selected && 
			(Construction.BuildingConfig.IsTypeInHole(building_type.MINFANG,hole_id) ||
			Construction.BuildingConfig.IsTypeInHole(building_type.JUMUCHANG,hole_id) ||
			Construction.BuildingConfig.IsTypeInHole(building_type.CAISHICHANG,hole_id))
		   )
		{
			UISprite sprOper = menu.Btn3.GetComponent<UISprite>();
			if(null != sprOper)
			{
				sprOper.color = Singleton<ProductSys>.Instance.HasResRecv(hole_id) ? NGUIColor.Normal : NGUIColor.Disable;
			}
		}
		return false;
	}
	
	public static void ReceiveProduct(int hole_id)
	{
		Singleton<ProductSys>.Instance.ReceiveProduce(hole_id);
	}
	
	/// <summary>
	/// A tap collects at once and skips the menu only when the building is not operating, has
	/// something to collect, and GoThroughMessage is false; any other case, including an empty
	/// hole, shows the menu.
	/// </summary>
	public bool PreSelect(int hole_id)
	{
        if(BuildingManager.Instance.Contain(hole_id))
        {
            Construction.BuildingData data = BuildingManager.Instance.Get(hole_id);
            if(!data.IsOperating())
            {
                if(BuildProduct.HasResourceRecv(hole_id) && !BuildProduct.GoThroughMessage(hole_id))
                {
                    data.behavior.gameObject.GetComponentInChildren<BuildProduct>().OnBtnReceive();
                    return false; /// 不需要弹出菜单
                }
            }
        }
        return true; /// 弹出菜单
	}
}
