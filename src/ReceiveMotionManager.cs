/*
 * Plays the fly-to-counter effect when the player receives gold, wood, stone, diamonds or medals,
 * and keeps player data and the resource bar in step with it. Play creates a motion object,
 * records the player's amount before the gain, credits the gain at once in DataManager, and plays
 * a sound. Update drives every active motion each frame. When a motion finishes, the resource bar
 * is animated from the recorded amount to the current one. The component acts as a singleton
 * through the static instance set in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReceiveMotionManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Instance() returns null while no manager exists.
    /// </summary>
    protected static ReceiveMotionManager instance;

    protected GameObject mGoldPrefab;
    protected GameObject mWoodPrefab;
    protected GameObject mStonePrefab;
    protected GameObject mDiamondPrefab;
    protected GameObject mPrizePrefab;

    /// <summary>
    /// Motions in flight; Update advances each one.
    /// </summary>
    protected List<ReceiveMotionBase> mMotions = new List<ReceiveMotionBase>();

    /// <summary>
    /// Maps each supported resource type to the name stored on the motion as mStrGameObject.
    /// </summary>
    protected Dictionary<resource_type, string> resType2Name = new Dictionary<resource_type, string>();

    public static ReceiveMotionManager Instance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
        // Clearing before Add keeps Dictionary.Add from throwing on keys that are already present.
        if (resType2Name != null)
            resType2Name.Clear();
        resType2Name.Add(resource_type.GOLD, "ProductGold");
        resType2Name.Add(resource_type.WOOD, "ProductWood");
        resType2Name.Add(resource_type.STONE, "ProductStone");
        resType2Name.Add(resource_type.DIAMOND, "ProductDiamond");
        resType2Name.Add(resource_type.PK, "ProductMedal");
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void Play(resource_type type, int num, Vector3 sourcePos, Vector3 targetPos)
    {
        // Only the five mapped types are handled; any other type makes GetMotion return null, and
        // the assignments below then fail.
        ReceiveMotionBase motion = GetMotion(type);
        mMotions.Add(motion);
        motion.mResNum = num;
        motion.mResType = type;
        motion.mStrGameObject = resType2Name[type];
        motion.OnFinish = OnMotionFinish;
        motion.Play(sourcePos, targetPos);
        // preSlotNum must be read before PlayerGetRes adds the gain. With 100 gold and num 50,
        // preSlotNum is 100 and GoldG grows by 50; on finish, GoldUpdate receives 100 and the
        // then-current Gold.
        SetPlayerPreSlot(motion);
        PlayerGetRes(motion);
        PlayGetAudio(type);
    }

    private void PlayGetAudio(resource_type type)
    {
        string audioPath = string.Empty;
        if (type == resource_type.GOLD)
            audioPath = "coin_in";
        else if (type == resource_type.WOOD)
            audioPath = "wood_in";
        else if (type == resource_type.STONE)
            audioPath = "stone_in";
        else if (type == resource_type.DIAMOND)
            audioPath = "for_diamond";
        else if (type == resource_type.PK)
            audioPath = "honor";

        if (!string.IsNullOrEmpty(audioPath))
            AudioManager.Play(audioPath);
    }

    /// <summary>
    /// Variant with a caller-supplied finish callback. It records preSlotNum, but it neither
    /// credits the player nor plays audio, and OnMotionFinish is not attached, so the resource bar
    /// is not updated here.
    /// </summary>
    public void Play(resource_type type, int num, Vector3 sourcePos, Vector3 targetPos, ReceiveMotionBase.CallBack finishedDelegate)
    {
        ReceiveMotionBase motion = GetMotion(type);
        mMotions.Add(motion);
        motion.mResNum = num;
        motion.mResType = type;
        motion.mStrGameObject = resType2Name[type];
        motion.OnFinish = finishedDelegate;
        motion.Play(sourcePos, targetPos);
        SetPlayerPreSlot(motion);
    }

    /// <summary>
    /// Loads each prefab from Resources on first request and caches it in its field; other types
    /// return null.
    /// </summary>
    GameObject GetResPrefab(resource_type type)
    {
        if (type == resource_type.GOLD)
        {
            if (mGoldPrefab == null)
            {
                mGoldPrefab = Resources.Load(PathConst.ResUIRoot + "ProductSystem/ProductGold") as GameObject;
            }
            return mGoldPrefab;
        }
        else if (type == resource_type.WOOD)
        {
            if (mWoodPrefab == null)
            {
                mWoodPrefab = Resources.Load(PathConst.ResUIRoot + "ProductSystem/ProductWood") as GameObject;
            }
            return mWoodPrefab;
        }
        else if (type == resource_type.STONE)
        {
            if (mStonePrefab == null)
            {
                mStonePrefab = Resources.Load(PathConst.ResUIRoot + "ProductSystem/ProductStone") as GameObject;
            }
            return mStonePrefab;
        }
        else if (type == resource_type.DIAMOND)
        {
            if (mDiamondPrefab == null)
            {
                mDiamondPrefab = Resources.Load(PathConst.ResUIRoot + "ProductSystem/ProductDiamond") as GameObject;
            }
            return mDiamondPrefab;
        }
        else if (type == resource_type.PK)
        {
            if (mPrizePrefab == null)
            {
                mPrizePrefab = Resources.Load(PathConst.ResUIRoot + "ProductSystem/ProductGold") as GameObject;
            }
            return mPrizePrefab;
        }


        return null;
    }

    private ReceiveMotionBase GetMotion(resource_type type)
    {
        if (type == resource_type.GOLD)
            return new ReceiveMotionGold();
        else if (type == resource_type.WOOD)
            return new ReceiveMotionGold();
        else if (type == resource_type.STONE)
            return new ReceiveMotionGold();
        else if (type == resource_type.DIAMOND)
            return new ReceiveMotionGold();
        else if (type == resource_type.PK)
            return new ReceiveMotionGold();

        return null;
    }

    /// <summary>
    /// Snapshots the player's current amount of the motion's type; PK reads Pk, which PlayerGetRes
    /// also changes directly.
    /// </summary>
    private void SetPlayerPreSlot(ReceiveMotionBase r)
    {
        if (r.mResType == resource_type.GOLD)
            r.preSlotNum = DataManager.Instance().Player.Gold;
        else if (r.mResType == resource_type.WOOD)
            r.preSlotNum = DataManager.Instance().Player.Wood;
        else if (r.mResType == resource_type.STONE)
            r.preSlotNum = DataManager.Instance().Player.Stone;
        else if (r.mResType == resource_type.DIAMOND)
            r.preSlotNum = DataManager.Instance().Player.Diamond;
        else if (r.mResType == resource_type.PK)
            r.preSlotNum = DataManager.Instance().Player.Pk;
    }

    /// <summary>
    /// Gold, wood, stone and diamond are credited through the G-suffixed properties, while PK adds
    /// to Pk itself.
    /// </summary>
    private void PlayerGetRes(ReceiveMotionBase r)
    {
        if (r.mResType == resource_type.GOLD)
            DataManager.Instance().Player.GoldG += r.mResNum;
        else if (r.mResType == resource_type.WOOD)
            DataManager.Instance().Player.WoodG += r.mResNum;
        else if (r.mResType == resource_type.STONE)
            DataManager.Instance().Player.StoneG += r.mResNum;
        else if (r.mResType == resource_type.DIAMOND)
            DataManager.Instance().Player.DiamondG += r.mResNum;
        else if (r.mResType == resource_type.PK)
            DataManager.Instance().Player.Pk += r.mResNum;
    }

    private void OnMotionFinish(ReceiveMotionBase motion)
    {
        mMotions.Remove(motion);
        // Without a resource bar on screen nothing is animated; the gain was already credited in
        // Play.
        if (PlayerRes.Instance == null)
            return;

        // Each type animates its counter from preSlotNum to the current value, except PK, which
        // only refreshes the bar with UpdateRes.
        if (motion.mResType == resource_type.GOLD)
            PlayerRes.Instance.GoldUpdate(motion.preSlotNum, DataManager.Instance().Player.Gold);
        else if (motion.mResType == resource_type.WOOD)
            PlayerRes.Instance.WoodUpdate(motion.preSlotNum, DataManager.Instance().Player.Wood);
        else if (motion.mResType == resource_type.STONE)
            PlayerRes.Instance.StoneUpdate(motion.preSlotNum, DataManager.Instance().Player.Stone);
        else if (motion.mResType == resource_type.DIAMOND)
            PlayerRes.Instance.DiamondUpdate(motion.preSlotNum, DataManager.Instance().Player.Diamond);
        else if (motion.mResType == resource_type.PK)
            PlayerRes.Instance.UpdateRes();
    }

    void Update()
    {
        for (int i = 0; i < mMotions.Count; i++)
        {
            mMotions[i].Update();
        }
    }
}
