/*
 * Runs a resource carrier as a BuildProduct whose data comes from DataManager's carrier entry for
 * mResType instead of a slot. OnEnter tweens it from point 0 to point 1, and Node1Finished tweens
 * it on to point 2. OnArrive then snaps it there and allows the collect panel. After a collection,
 * OnReceive, Node2Finished and Node3Finished tween it through points 3, 4 and 5 in turn. At the
 * end it plays a smoke effect and despawns to the scene pool. Each leg's position, rotation and
 * duration come from the lookup tables by type and offset.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
//资源押送，视觉表现，和数据关联展示
public class CarrierProduct : BuildProduct {

    //资源类型
    public resource_type mResType;

    //金币
    public GameObject gold;
    //木头
    public GameObject wood;
    //石油
    public GameObject stone;

    /// <summary>
    /// Found in the children on Awake; its move flag is on while travelling and off while parked.
    /// </summary>
    private Animator carrierAni;

    private Transform mCacheTrans;

    [HideInInspector]
    public bool ArriveShowPanel = false;

    protected bool checkPanel;


    /// <summary>
    /// Five leg durations per type, in type order; the three groups hold the same values.
    /// </summary>
    List<float> mMoveTime = new List<float>()
    {
        2.6f, 4.8f, 2.4f, 1.6f, 3.4f,
        2.6f, 4.8f, 2.4f, 1.6f, 3.4f,
        2.6f, 4.8f, 2.4f, 1.6f, 3.4f,
    };

    /// <summary>
    /// Twelve entries per type: offsets 0 to 5 are route positions, and the next six are the
    /// matching Euler rotations.
    /// </summary>
    List<Vector3> mMovePosAndRot = new List<Vector3>()
    {
        new Vector3( -0.84f  , 0 , 9.059f  ),
        new Vector3( -1.522f , 0 , 8.047367f),
        new Vector3( -2.7f   , 0 , 6.3f    ),
        new Vector3( -4.533f , 0 , 4.964f  ),
        new Vector3( -5.497f , 0 , 4.536f  ),//4
        new Vector3( -8.58f  , 0 , 4.58f   ),
        new Vector3( 0       , 210 , 0     ),
        new Vector3( 0       , 213.6667f , 0),
        new Vector3( 0       , 220 , 0     ),
        new Vector3( 0       , 247.32f , 0 ),
        new Vector3( 3.882004f  , 267.2162f , 0.8713531f ),//10
        new Vector3( 3.882f  , 267.216f , 0.87135f ),

        new Vector3( -0.84f   , 0 , 9.059f    ),    //12
        new Vector3( -1.937f  , 0 , 7.165f    ),
        new Vector3( -4.56f   , 0 , 4.96f     ),
        new Vector3( -5.61f   , 0 , 4.3f      ),
        new Vector3( -6.437055f   , 0 , 4.58f ),
        new Vector3( -8.58f   , 0 , 4.37f     ),
        new Vector3( 0        , 210 , 0       ),
        new Vector3( 0        , 221.2732f , 0 ),    //19
        new Vector3( 0        , 240.745f , 0  ),
        new Vector3( 0        , 270.8609f , 0 ),
        new Vector3( 0        , 270.8609f , 0 ),      //22
        new Vector3( 0        , 270.8609f , 0 ),

        new Vector3( -0.61f   , 0 , 8.92f     ),      //24
        new Vector3( -1.669667f   , 0 , 7.702667f     ),
        new Vector3( -3.5f    , 0 , 5.6f      ),
        new Vector3( -4.527f  , 0 , 4.884f    ),
        new Vector3( -5.786706f   , 0 , 4.636225f     ),
        new Vector3( -8.54f   , 0 , 4.37f     ),
        new Vector3( 0        , 210 , 0       ),
        new Vector3( 0        , 217.1159f , 0 ),
        new Vector3( 0        , 229.407f , 0  ),      //32
        new Vector3( 0        , 241.0736f , 0 ),
        new Vector3( 0        , 252.5109f , 0 ),
        new Vector3( 0        , 252.5109f , 0 ),
    };

	//获取移动时间
	float GetMoveTime(resource_type type , int offset ){
		// The type's integer value must be 1 to 3 for the index to stay inside the tables; for
		// example, value 2 with offset 3 reads duration 5+3=8.
		int index = 5 * (int)(type - 1) + offset;

		return mMoveTime[index];
	}

	//获取偏移位置
	Vector3 GetMovePos(resource_type type , int offset ){
		// Value 2 with offset 3 gives 12+3=15; GetMoveRot adds 6, giving 21.
		int index = 12 * (int)(type - 1) + offset;

		return mMovePosAndRot[index];
	}

	//获取移动方向
	Vector3 GetMoveRot(resource_type type , int offset ){
		int index = 12 * (int)(type - 1) + 6 + offset;

		return mMovePosAndRot[index];
	}

    void Awake()
    {
		mCacheTrans = transform;
		// Parks the carrier at -999 on every axis until OnEnter starts its route.
		mCacheTrans.position = Vector3.one*-999;
        carrierAni = GetComponentInChildren<Animator>();
        HideCarry();
        ShowCarry();
        NGUITools.SetActive(mProductRes.gameObject, false);
    }

    void HideCarry()
    {
        if (gold != null)
        {
            gold.SetActive(false);
        }
        if (wood != null)
        {
            wood.SetActive(false);
        }
        if(stone != null)
        {
            stone.SetActive(false);
        }
    }

    void ShowCarry()
    {
        if(mResType == resource_type.GOLD && gold != null)
        {
            gold.SetActive(true);
        }
        else if (mResType == resource_type.WOOD && wood != null)
        {
            wood.SetActive(true);
        }
        else if (mResType == resource_type.STONE && stone != null)
        {
            stone.SetActive(true);
        }
    }

    /// <summary>
    /// Carrier data is keyed by resource type, so mHoldId plays no part in the lookup or in the
    /// receive below.
    /// </summary>
    protected override ProduceInfo GetProduceInfo()
    {
        return DataManager.Instance().GetCarrier(mResType);
    }

    protected override void ReceiveRes(reap_gain expectGain, DateTime now)
    {
        if (mProduceInfo != null)
        {
            DataManager.Instance().GetResCarrier(mProduceInfo.Produce_type, expectGain, now);
        }
    }

    /// <summary>
    /// Declared in place of the base FixedUpdate: it also needs ArriveShowPanel, and it calls only
    /// UpdatePanel, not UpdateUI.
    /// </summary>
    void FixedUpdate()
    {
        if (!BuildProduct.ShowPanel || !ArriveShowPanel)
        {
            if (NGUITools.GetActive(mProductRes.gameObject))
            {
                NGUITools.SetActive(mProductRes.gameObject, false);
            }
            return;
        }
        UpdatePanel();
    }

	/// <summary>
	/// Runs after a collection: it hides the cargo, blocks the panel and starts the leg from point
	/// 2 to point 3, whose finish chains to Node2Finished.
	/// </summary>
	[ContextMenu("test")]
    public override void OnReceive()
    {
        HideCarry();
        ArriveShowPanel = false;
        carrierAni.SetBool("move", true);
        //前往目标地点的运动
		TweenRotation rot = TweenRotation.Begin(gameObject , GetMoveTime( mResType , 2 ), Quaternion.Euler( GetMoveRot(mResType , 3) ) );
		rot.from = GetMoveRot(mResType , 2 );
		rot.method = UITweener.Method.Linear;
		rot.style = UITweener.Style.Once;
		
		TweenPosition til = TweenPosition.Begin(gameObject , GetMoveTime( mResType , 2) , GetMovePos( mResType , 3)  );
		til.from = GetMovePos(mResType , 2);
		til.delay = 0.0f;
		til.method = UITweener.Method.Linear;
		til.style = UITweener.Style.Once;
        EventDelegate ed = new EventDelegate(Node2Finished);
        ed.oneShot = true;
        til.SetOnFinished(ed);
    }

    /// <summary>
    /// Leg from point 3 to point 4, using duration offset 3, then Node3Finished.
    /// </summary>
    void Node2Finished()
    {

		TweenRotation rot = TweenRotation.Begin(gameObject , GetMoveTime( mResType , 3), Quaternion.Euler( GetMoveRot(mResType , 4)));
		rot.from = GetMoveRot(mResType , 3);
		
		TweenPosition til = TweenPosition.Begin(gameObject , GetMoveTime( mResType , 3), GetMovePos(mResType , 4) );
		til.from = GetMovePos(mResType , 3);

        EventDelegate vv = new EventDelegate(Node3Finished);
        vv.oneShot = true;
        til.SetOnFinished(vv);
    }

	void Node3Finished()
    {
		TweenRotation rot = TweenRotation.Begin(gameObject , GetMoveTime( mResType , 4), Quaternion.Euler( GetMoveRot(mResType , 5)));
		rot.from = GetMoveRot(mResType , 4);
		
		TweenPosition til = TweenPosition.Begin(gameObject , GetMoveTime( mResType , 4), GetMovePos(mResType , 5) );
		til.from = GetMovePos(mResType , 4);
        // The final leg plays the smoke at the point where it ends, then returns the object to the
        // pool.
        til.SetOnFinished(()=>{
			PlayEff(mCacheTrans.position);
			Scene.GetPool().Despawn(transform);
		});
    }

    /// <summary>
    /// Snaps exactly to point 2, so the return route in OnReceive starts from the same place the
    /// tween ended.
    /// </summary>
    public void OnArrive()
    {
        ArriveShowPanel = true;
        carrierAni.SetBool("move", false);

        mCacheTrans.position = GetMovePos( mResType , 2 );
		mCacheTrans.rotation = Quaternion.Euler(GetMoveRot(mResType , 2 ));
    }

    public void OnExit()
    {
    }

    public void OnEnter()
    {
		//从左边出发,逆时针方向 , 
        mCacheTrans.position = Vector3.one*-999;
        // The cargo is reset for mResType each time, because a collection hides it.
        HideCarry();
        ShowCarry();

		//运动一段距离,再转向目标地点

		TweenRotation rot = TweenRotation.Begin(gameObject , GetMoveTime( mResType , 0 ), Quaternion.Euler( GetMoveRot(mResType , 1) ) );
		rot.from = GetMoveRot(mResType , 0 );
		rot.method = UITweener.Method.Linear;
		rot.style = UITweener.Style.Once;
		
		TweenPosition til = TweenPosition.Begin(gameObject , GetMoveTime( mResType , 0), GetMovePos( mResType , 1) );
		til.from = GetMovePos(mResType , 0);
		// Only the position waits 0.55 seconds; the rotation tween has no delay.
		til.delay = 0.55f;
		til.method = UITweener.Method.Linear;
		til.style = UITweener.Style.Once;
        EventDelegate ev = new EventDelegate(Node1Finished);
        ev.oneShot = true;
        til.SetOnFinished(ev);
        // Smoke plays at the route's starting point.
        PlayEff(til.from);

        carrierAni.SetBool("move", true);
    }

	void Node1Finished(){
		TweenRotation rot = TweenRotation.Begin(gameObject , GetMoveTime( mResType , 1), Quaternion.Euler( GetMoveRot(mResType , 2)));
		rot.from = GetMoveRot(mResType , 1);
		
		TweenPosition til = TweenPosition.Begin(gameObject , GetMoveTime( mResType , 1), GetMovePos(mResType , 2));
		til.from = GetMovePos(mResType , 1);
		til.delay = 0.0f;
        EventDelegate ed = new EventDelegate(OnArrive);
        ed.oneShot = true;
        til.SetOnFinished(ed);
    }

    void PlayEff(Vector3 pos)
    {
        AudioManager.Play("retreat", null, 0f);
        BattleEffectManager.Instance().PlayEff("yanwudan_Pre", pos, 1, 0, 3);
    }

    private void OnClick()
    {
        Debug.Log("11111111111111111111");
    }
}
