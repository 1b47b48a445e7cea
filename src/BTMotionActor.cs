/*
 * Plays a batch of resource pickup animations and then reports back. Callers queue one receiver
 * per resource type with AddMotion, which records the player's current amount for that type. Play
 * starts every queued receiver toward a random point above this object and starts a timer for the
 * completion handler. Update ticks the receivers each frame so they can spawn their staggered
 * pieces. Each receiver's finish callback removes it from the queue and hands the resource display
 * the recorded amount and the player's current amount.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BTMotionActor : MonoBehaviour
{
    #region member var ====================
    protected OnVoidHandler OnFinishedHandler;  //当完成的时候调用该回调
    /// <summary>
    /// Receivers still running: AddMotion fills this list and OnMotionFinish removes entries one at
    /// a time.
    /// </summary>
    protected List<MotReceiver> mMotions = new List<MotReceiver>();
    /// <summary>
    /// Maps a resource type to the name of the pooled prefab its receiver spawns. Awake fills it,
    /// so AddMotion relies on Awake having run.
    /// </summary>
    protected Dictionary<resource_type, string> resType2Name = new Dictionary<resource_type, string>();

    /// <summary>
    /// Amounts queued by the TestPlay context-menu entry.
    /// </summary>
    public int testGoldCount = 10;
    public int testPK = 1;
    public int testStrone = 10;
    public int testWood = 10;
    /// <summary>
    /// Seconds Play waits before calling the completion handler. This timer does not depend on when
    /// the receivers actually finish.
    /// </summary>
    public float delayFinishTime = 1.3f;
    /// <summary>
    /// Min and max of the random per-receiver target offset on each axis. With these defaults a
    /// target lands 0.8 to 1.15 units up and at most 0.2 units sideways.
    /// </summary>
    public Vector2 roundX = new Vector2(-0.2f, 0.2f);
    public Vector2 roundY = new Vector2(0.8f, 1.15f);
    public Vector2 roundZ = new Vector2(-0.2f, 0.2f);
    #endregion

    void Awake()
    {
        if (resType2Name != null)
        {
            // Clearing first means the Add calls below cannot hit an existing key.
            resType2Name.Clear();
        }
        resType2Name.Add(resource_type.GOLD, "ProductGold3D");
        resType2Name.Add(resource_type.WOOD, "ProductWood3D");
        resType2Name.Add(resource_type.STONE, "ProductStone3D");
        resType2Name.Add(resource_type.PK, "ProductMedal3D");
    }

    public void AddMotion(resource_type type, int num)
    {
        // Zero or negative amounts queue nothing, so no pieces fly for an empty reward.
        if (num <= 0)
        {
            return;
        }
        MotReceiver r = new MotReceiver();
        mMotions.Add(r);
        r.mParent = transform;
        r.mResNum = num;
        r.mResType = type;
        // The type must be one of the four mapped in Awake, otherwise the dictionary indexer
        // throws KeyNotFoundException.
        r.mStrGameObject = resType2Name[type];
        r.OnFinish = new OnVoidHandler<MotReceiver>(OnMotionFinish);
        // Records the player's amount at queue time. OnMotionFinish later passes it on as the
        // starting value.
        SetPlayerPreSlot(r);
    }

    [ContextMenu("TestPlay")]
    public void TestPlay()
    {
        AddMotion(resource_type.GOLD, testGoldCount);
        AddMotion(resource_type.PK, testPK);
        AddMotion(resource_type.STONE, testStrone);
        AddMotion(resource_type.WOOD, testWood);
        this.Play(delegate() 
        { 
            Debug.Log("===>Finished...."); 
        });
    }

    public void Play(OnVoidHandler handler)
    {
        // With nothing queued, the handler runs at once and no delay follows.
        if (mMotions.Count == 0 && handler != null)
        {
            handler();
            return;
        }
        // Stored for the delayed coroutine; a later Play call replaces it.
        OnFinishedHandler = handler;
        // Every receiver starts at the local origin and only the target is randomized. For
        // example, sub (0.1, 1.0, -0.05) aims a receiver at that offset.
        Vector3 sourcePos = Vector3.zero;
        Vector3 sub = Vector3.zero;
        for (int i = 0; i < mMotions.Count; i++)
        {
            MotReceiver motion = mMotions[i];
            sub.Set(UnityEngine.Random.Range(roundX.x, roundX.y), UnityEngine.Random.Range(roundY.x, roundY.y),
                UnityEngine.Random.Range(roundZ.x, roundZ.y));
            motion.Play(sourcePos, sourcePos + sub);
        }
        StartCoroutine(WaitforFinishedHandler(delayFinishTime));
    }

    System.Collections.IEnumerator WaitforFinishedHandler(float delay)
    {
        yield return new WaitForSeconds(delay);
        if (OnFinishedHandler != null)
        {
            OnFinishedHandler();
        }
    }

    private MotReceiver GetMotion(resource_type type)
    {
        return new MotReceiver();
    }

    private void SetPlayerPreSlot(MotReceiver r)
    {
        // Without a player, preSlotNum keeps its default of 0.
        if (DataManager.Instance().Player == null)
        {
            return;
        }
        if (r.mResType == resource_type.GOLD)
        {
            r.preSlotNum = DataManager.Instance().Player.Gold;
        }
        else if (r.mResType == resource_type.WOOD)
        {
            r.preSlotNum = DataManager.Instance().Player.Wood;
        }
        else if (r.mResType == resource_type.STONE)
        {
            r.preSlotNum = DataManager.Instance().Player.Stone;
        }
        else if (r.mResType == resource_type.DIAMOND)
        {
            r.preSlotNum = DataManager.Instance().Player.Diamond;
        }
        else if (r.mResType == resource_type.PK)
        {
            r.preSlotNum = DataManager.Instance().Player.Pk;
        }
    }

    private void OnMotionFinish(MotReceiver motion)
    {
        // Removing here is what empties the queue, so Update stops ticking finished receivers.
        mMotions.Remove(motion);
        if (PlayerRes.Instance != null && DataManager.Instance().Player != null)
        {
            if (motion.mResType == resource_type.GOLD)
            {
                PlayerRes.Instance.GoldUpdate(motion.preSlotNum, DataManager.Instance().Player.Gold);
            }
            else if (motion.mResType == resource_type.WOOD)
            {
                PlayerRes.Instance.WoodUpdate(motion.preSlotNum, DataManager.Instance().Player.Wood);
            }
            else if (motion.mResType == resource_type.STONE)
            {
                PlayerRes.Instance.StoneUpdate(motion.preSlotNum, DataManager.Instance().Player.Stone);
            }
            else if( motion.mResType == resource_type.DIAMOND)
            {
                PlayerRes.Instance.DiamondUpdate(motion.preSlotNum, DataManager.Instance().Player.Diamond);
            }
            else if (motion.mResType == resource_type.PK)
            {
                // Medals refresh through a full resource update rather than a from/to count.
                PlayerRes.Instance.UpdateRes();
            }
        }
    }

    void Update()
    {
        // Receivers spawn their delayed pieces only when this loop calls them.
        for (int i = 0; i < mMotions.Count; i++)
        {
            mMotions[i].Update();
        }
    }
}
