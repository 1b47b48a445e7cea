/*
 * A chest spins in place until it is first clicked. The click stops the spin, plays the open
 * animation and claims the explore reward from the server. On success it delays the next award,
 * restarts ChestMining, shows the diamond count and flies diamonds to the counter before
 * destroying the chest's parent object.
 */
using UnityEngine;
using System.Collections;
using static Network;
using I2.Loc;
using Thrift.Collections;
using Thrift.Protocol;

public class ChestMiningPrize : MonoBehaviour
{
    public ParticleSystem paticalSystem;
    public Animator animator;
    private bool play;
    /// <summary>
    /// Stays true after the first Play, so further clicks cannot claim again and the idle spin
    /// stops for good.
    /// </summary>
    private bool hasPlayed;
    private Transform cacheTrans;
    private int getDiamond = 2;
    public ChestMining cm;
    /// <summary>
    /// Spin rate in degrees per second around the local up axis.
    /// </summary>
    public float speed = 260;
    // Use this for initialization
    void Start()
    {
        cacheTrans = transform;
        animator = GetComponent<Animator>();
    }

    public void Play()
    {
        if (hasPlayed)
            return;
        hasPlayed = true;
        play = true;
    }

	 
    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime is the fixed step; at speed 260 and a 0.02 s step, each
    /// step turns 5.2 degrees.
    /// </summary>
    public void FixedUpdate()
    {
        if (play)
        {
            // The rotation is reset once on the step after Play, before the claim is sent.
            cacheTrans.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            play = false;
            PlayImp();
        }
        if (!hasPlayed)
        {
            Quaternion nowRotate = cacheTrans.rotation;
            Quaternion qu = Quaternion.AngleAxis( speed*UnityEngine.Time.deltaTime, Vector3.up);
            nowRotate *= qu;
            cacheTrans.rotation=nowRotate;
        }
    }
    void PlayImp()
    {
        animator.SetBool("GoOpen", true);
        // With no reward data, only the open animation plays and nothing is sent.
        if(DataManager.Instance().exploreReward!=null)
        Client.take_explore_reward(TimeUtil.GetDateTime(TimeUtil.Local2GMT()), DataManager.Instance().exploreReward.Diamonds, (mi, obj) =>
        {
            try
            {
                // getDiamond is overwritten with the server's count before it is shown or flown to
                // the counter; a refused claim throws here and changes nothing.
                getDiamond = RpcResult.getResult<int>(mi, obj);
                // The award time is moved forward before Restart, so ChestCheck no longer sees the
                // reward as due and the creature wanders again.
                DataManager.Instance().exploreReward.Award_time = TimeUtil.GetDateTime(TimeUtil.Local2GMT(6 * 60 * 60));
                cm.Restart();
                UM.GetBonus(getDiamond, Umeng.GA.BonusSource.ExploreReward);
                AudioManager.Play("get_chest");
                TipShow.MsgTipInfo(string.Format(ScriptLocalization.Get("WorldPlanet/OpenChestGetDiamond"), getDiamond));
                StartCoroutine(PlayOver(1f));
                paticalSystem.Play();
            }
            catch (take_explore_reward_exception e)
            {
                WarningWindow.Warning(e.ToString());
            }
             
        });
    }
	 
	IEnumerator PlayOver(float delaytime)
	{
		yield return new WaitForSeconds(delaytime);

		// Starts the flight at a point 0.5 / localScale.x beyond the chest along the planet
		// normal; a chest at distance 30 with scale 2 gives 30.25.
		Vector3 postion = cacheTrans.position.normalized * (cacheTrans.position.magnitude + 0.5f / cacheTrans.localScale.x);
		Vector3 sourcePos = NGUIMath.WorldToLocalPoint(postion, Camera.main,NGUITools.GetUIRoot().GetComponentInChildren<Camera>(),null);
			
		ReceiveMotionManager.Instance().Play(resource_type.DIAMOND, getDiamond, sourcePos, PlayerRes.Instance.mSpriteDiamond.worldCenter);        
		Destroy(cacheTrans.parent.gameObject, 0.75f);
	}
	 
    public void OnClick()
    {
        Play();
    }
}
