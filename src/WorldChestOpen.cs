/*
 * A chest on the world planet that spins until clicked, then opens once. OnClick calls Play, which
 * only sets flags; the next FixedUpdate resets the rotation and calls PlayImp. PlayImp starts the
 * open animation and asks the server to open the chest. The callback stores the diamonds, gives
 * feedback and starts PlayOver, which flies a diamond icon to the HUD and destroys the chest's
 * parent object.
 */
using UnityEngine;
using System;
using System.Collections;

public class WorldChestOpen : MonoBehaviour
{
    public int IslandID = 0;
    public ParticleSystem paticalSystem;
    public Animator animator = null;

    private bool play = false;
    private bool hasPlayed = false;
    private Transform cacheTrans;
    /// <summary>
    /// Overwritten by the server's reply before PlayOver reads it.
    /// </summary>
    private int getDiamond = 2;

    public float speed = 260f;                          // 旋转速度

    // Use this for initialization
    void Start()
    {
        cacheTrans = transform;
        animator = GetComponent<Animator>();
    }
    public void Play()
    {
        // hasPlayed makes repeat clicks do nothing, so each instance asks the server to open only
        // once.
        if (hasPlayed)
            return;
        hasPlayed = true;
        play = true;
    }
    public void FixedUpdate()
    {
        if (play)
        {
            cacheTrans.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            play = false;
            PlayImp();
        }

        if (!hasPlayed)
        {
            // 获得星球旋转角度
            Quaternion q = cacheTrans.rotation;
            // Inside FixedUpdate, deltaTime is the fixed step. At 0.02 s and speed 260, each step
            // turns the chest 5.2 degrees. Right-multiplying applies the turn about the chest's
            // own up axis.
            Quaternion quat = Quaternion.AngleAxis(Time.deltaTime * speed, Vector3.up);
            // 四元素相乘，等效矩阵相乘: Quaternion.AngleAxis就是生成一个用于旋转坐标系的Quaternion.    
            q = q * quat;
            cacheTrans.rotation = q;
        }

    }

    private void PlayImp()
    {
        animator.SetBool("GoOpen", true);
        Network.Client.open_treasure_case(IslandID, (System.Reflection.MethodInfo mi1, System.Object obj1) =>
        {
            getDiamond = RpcResult.getResult<Int32>(mi1, obj1);
            UM.GetBonus(getDiamond, Umeng.GA.BonusSource.WorldCase);
            AudioManager.Play("get_chest", null, 0f);
            TipShow.MsgTipInfo(string.Format(I2.Loc.ScriptLocalization.Get("WorldPlanet/OpenChestGetDiamond"), getDiamond));
            StartCoroutine(PlayOver(1.0f));
            paticalSystem.Play();
        });
    }

    IEnumerator PlayOver(float delaytime)
    {
        yield return new WaitForSeconds(delaytime);
        // Pushes the point outward along its direction from the origin by 0.5 divided by the x
        // scale. Position (0,0,10) with scale 2 gives (0,0,10.25).
        UnityEngine.Vector3 postion = cacheTrans.position.normalized * (cacheTrans.position.magnitude + 0.5f / cacheTrans.localScale.x);
        Vector3 sourcePos = NGUIMath.WorldToLocalPoint(postion, Camera.main, NGUITools.GetUIRoot().GetComponentInChildren<Camera>(), null);
        ReceiveMotionManager.Instance().Play(resource_type.DIAMOND, getDiamond, sourcePos, PlayerRes.Instance.mSpriteDiamond.worldCenter);
        // Destroys the parent, and with it this component, 0.75 seconds after the icon starts.
        GameObject.Destroy(cacheTrans.parent.gameObject, 0.75f);
    }

    public void OnClick()
    {
        Play();
    }
}
