/*
 * Walks a creature from tile to tile over a hex planet and, once the explore reward is due, stops
 * it so the player can pick a neighbouring tile where a chest is then placed. ChestCheck is the
 * entry point and needs mPlanet set first. It either starts wandering through PitchTarget,
 * SphereMove and HaveARest, or goes to RecvChestCheck and RecvChest. From there OnClick spawns
 * pooled markers, SelectPuzzle records the pick, and OnAttackOverEvent leads to PlaceChest. The
 * start tile and chosen chest tile live in mLocation and are saved as JSON in PlayerConfig, so a
 * chosen chest is placed again after a reload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Planet;
using Thrift.Collections;
using LitJson;
using I2.Loc;
using Thrift.Protocol;

public class ChestMining : BaseActionEvtController
{
    /// <summary>
    /// Both fields are indices into mPlanet.Hexes, with -1 meaning none; the struct is
    /// round-tripped through JsonMapper into PlayerConfig.
    /// </summary>
    private struct Location
    {
        public int srcIdx;
        public int chestIdx;
    }

    private SphereMove mMover;
    public ActionFSM mFsm;
    [HideInInspector]
    public PlanetIsland mPlanet;
    private int mNextTargetId;
    private Transform mCacheTrans;
    private bool initTrans = false;
    private Location mLocation = new Location { srcIdx = -1, chestIdx = -1 };
    private List<Transform> mPuzzles = new List<Transform>();
    /// <summary>
    /// Valid neighbours of the current start tile, filled by RecvChest; OnClick spawns one marker
    /// per entry.
    /// </summary>
    private List<int> mTargetNeighbors = new List<int>();
    /// <summary>
    /// Countdown of moves still to make after the reward becomes due before the creature stops; it
    /// starts at 0.
    /// </summary>
    private int recvChestAfterRound;
    public int recvChestAfterRoundRandom = 2;
    private int defHomeId;
    private BubbleTipShow mBTW;
    private BubbleTipShow mBTS_Tips;

    /// <summary>
    /// JSON of a Location with both indices at -1, built in Awake and used as the fallback when
    /// PlayerConfig has no saved record.
    /// </summary>
    private string mDefRecord = string.Empty;
    public bool recvChest
    {
        // Re-evaluated on every read: true only when the reward data exists, is enabled and its
        // award time is at or before the current GMT time.
        get
        {
            explore_reward d = DataManager.Instance().exploreReward;
            if (d != null && d.Enable && TimeUtil.GetDateTime(d.Award_time) <= TimeUtil.Local2GMT())
            {
                return true;
            }
            return false;
        }

    }

    void Awake()
    {
        mCacheTrans = transform;
        mMover = GetComponent<SphereMove>();
        mFsm.state = ActionFSM.ActionState.Idle;

        Location loc;
        loc = new Location();
        loc.srcIdx = -1;
        loc.chestIdx = -1;
        mDefRecord = JsonMapper.ToJson(loc);
    }
    /// <summary>
    /// Remembers homeIdx as the tile to wander from when no saved location is usable; does nothing
    /// while no planet is assigned.
    /// </summary>
    public void ChestCheck(int homeIdx)
    {
        if (mPlanet == null) return;

        defHomeId = homeIdx;

        if (recvChest)
        {
            RecvChestCheck();
        }
        else
        {
            PitchTarget(homeIdx);
        }
    }

    /// <summary>
    /// Prefers the in-memory start tile, then the saved record. If neither is valid, it wanders
    /// from home and sets the countdown; with recvChestAfterRoundRandom at 2, the int Range(0, 2)
    /// gives 0 or 1, so the creature stops after 1 or 2 moves.
    /// </summary>
    void RecvChestCheck()
    {
        if (!IsLocationIDValid(mLocation.srcIdx))
        {
            string record = PlayerConfig.Instance().Get(PlayerConfig.Keys.WorldChestMining, mDefRecord);
            mLocation = JsonMapper.ToObject<Location>(record);
            if (IsLocationIDValid(mLocation.srcIdx))
            {
                RecvChest();
            }
            else
            {
                PitchTarget(defHomeId);
                recvChestAfterRound = 1 + UnityEngine.Random.Range(0, recvChestAfterRoundRandom);
            }
        }
        else
        {
            RecvChest();
        }
    }

    /// <summary>
    /// Clears the chest choice and saves it before calling ChestCheck from the current tile, so a
    /// later reload does not place the old chest again.
    /// </summary>
    public void Restart()
    {
        mLocation.chestIdx = -1;
        PlayerConfig.Instance().Set(PlayerConfig.Keys.WorldChestMining, JsonMapper.ToJson(mLocation));
        ChestCheck(mLocation.srcIdx);
    }

    void RecvChest()
    {
        //保存起始点
        PlayerConfig.Instance().Set(PlayerConfig.Keys.WorldChestMining, JsonMapper.ToJson(mLocation));

        // Snaps to the start tile only once; a creature that has already walked (PitchTarget sets
        // initTrans) keeps its position.
        if (!initTrans)
        {
            initTrans = true;

            HexTile t = mPlanet.Hexes[mLocation.srcIdx];
            // Places the object on the sphere at the mover's radius, with up along the tile
            // normal.
            mCacheTrans.position = t.normalize * mMover.radius;
            mCacheTrans.up = t.normalize;
        }

        mTargetNeighbors = GetNeighbors(mLocation.srcIdx);

        //收到宝箱
        if (!mTargetNeighbors.Contains(mLocation.chestIdx))
        {
            // The bubble is only created when a UI camera and its root exist.
            Camera rootCamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
            if (rootCamera != null && NGUITools.GetRoot(rootCamera.gameObject) != null)
            {
                BubbleTipShow.Create(transform, delegate (BubbleTipShow bst)
                {
                    mBTW = bst;
                    bst.ShowTip(ScriptLocalization.Get("WorldPlanet/ChestMiningTip"), TipShowStyle.FadeInScale, CornerMark.CornerMark_Left, 0);
                });
            }
        }
        else
        {
            // A saved chest tile is still a valid neighbour, so the chest is shown again without
            // asking.
            PlaceChest();
        }
    }

    /// <summary>
    /// Negative indices are invalid; a tile that is not a PlanetIslandTile casts to null, which
    /// IsRightIsland rejects.
    /// </summary>
    bool IsLocationIDValid(int idx)
    {
        if (idx >= 0)
        {
            PlanetIslandTile i = mPlanet.Hexes[idx] as PlanetIslandTile;
            return IsRightIsland(i);
        }
        return false;
    }

    public void PitchTarget(int srcIdx)
    {
        // Ignored while a move is running, so a second call cannot restart the current tween.
        if (mFsm.state == ActionFSM.ActionState.Run)
            return;
        mLocation.srcIdx = srcIdx;
        List<int> neighs = GetNeighbors(srcIdx);
        if (neighs.Count == 0)
        {
            LogDebug.LogError("ChestMining " + srcIdx + " Neibors count zero");
            return;
        }

        // Marks the transform as placed so a later RecvChest does not snap it back to the start
        // tile.
        initTrans = true;

        mFsm.mState = ActionFSM.ActionState.Run;
        // The int overload of Random.Range excludes its upper bound, so any neighbour index can be
        // chosen.
        mNextTargetId = neighs[UnityEngine.Random.Range(0, neighs.Count)];
        mMover.MoveTo(mPlanet.Hexes[srcIdx].position, mPlanet.Hexes[mNextTargetId].position);
        // Arrival comes from a later Update of the mover, so the callback is in place before it
        // can fire.
        mMover.OnArriveTarget = OnArriveTarget;
    }

    /// <summary>
    /// Returns a new list of neighbour ids, skipping null entries and tiles that fail
    /// IsRightIsland; it may be empty.
    /// </summary>
    List<int> GetNeighbors(int srcIdx)
    {
        List<int> neighs = new List<int>();
        List<int> neighsTmp = mPlanet.Hexes[srcIdx].neighbors;
        for (int i = 0; i < neighsTmp.Count; i++)
        {
            if (mPlanet.Hexes[neighsTmp[i]] == null)
                continue;
            PlanetIslandTile tile = mPlanet.Hexes[neighsTmp[i]] as PlanetIslandTile;
            if (IsRightIsland(tile))
            {
                neighs.Add(tile.id);
            }
        }
        return neighs;
    }

    public void OnArriveTarget()
    {
        StartCoroutine("HaveARest");
    }

    /// <summary>
    /// When the reward is due there is no pause. The arrived tile becomes the start tile and the
    /// countdown drops; for example, 1 becomes 0, so RecvChestCheck finds this valid tile and stops
    /// there. Otherwise the creature idles for 5–10 s, shows IdleEx for 2–4 s, then moves on.
    /// </summary>
    IEnumerator HaveARest()
    {
        mFsm.mState = ActionFSM.ActionState.Idle;
        if (recvChest)
        {
            mLocation.srcIdx = mNextTargetId;
            --recvChestAfterRound;
            if (recvChestAfterRound <= 0)
            {
                // Clamps to 0 because a countdown that was never set drops to -1 here.
                recvChestAfterRound = 0;
                RecvChestCheck();
            }
            else
            {
                PitchTarget(mNextTargetId);
            }
        }
        else
        {
            float idleTime = UnityEngine.Random.Range(5f, 10f);
            yield return new WaitForSeconds(idleTime);

            mFsm.mState = ActionFSM.ActionState.IdleEx;
            float idleExTime = UnityEngine.Random.Range(2f, 4f);
            yield return new WaitForSeconds(idleExTime);
            PitchTarget(mNextTargetId);
        }
    }

    /// <summary>
    /// A tile is walkable only if it exists, its fog is open, it holds no Island, its terrain is
    /// not water and no foreground key matches IsMountainPath or IsPathYiji.
    /// </summary>
    bool IsRightIsland(PlanetIslandTile t)
    {
        if (t == null) return false;
        if (!t.fogIsOpen)
        {
            return false;
        }
        if (t.Island != null)
            return false;
        if (t.IsWaterPath(t.TerrainName))
        {
            return false;
        }
        foreach (var kvp in t.Forground)
        {
            if (t.IsMountainPath(kvp.Key))
            {
                return false;
            }

            if (t.IsPathYiji(kvp.Key))
            {
                return false;
            }
        }

        return true;
    }


    /// <summary>
    /// 显示tip autohide==0 不移除
    /// </summary>
    /// <param name="tip"></param>
    /// <param name="autoHideTime"></param>
    void ShowTip(string tip, float autoHideTime)
    {
        if (mBTS_Tips == null)
        {
            BubbleTipShow.Create(transform, delegate (BubbleTipShow bst)
            {
                mBTS_Tips = bst;
                bst.ShowTip(tip, TipShowStyle.FadeInScale, CornerMark.CornerMark_Left, autoHideTime);
            });
        }
        else
        {
            mBTS_Tips.ShowTip(tip, TipShowStyle.FadeInScale, CornerMark.CornerMark_Left, autoHideTime);
        }
    }

    /// <summary>
    /// When no chest has been chosen, spawns one marker per valid neighbour; each marker is tied
    /// back to this object and its tile index, and slides from the start tile to its tile over 0.4
    /// s.
    /// </summary>
    void OnClick()
    {
        if (!recvChest)
        {
            ShowTip(ScriptLocalization.Get("WorldPlanet/ChestMiningAskToWait"), 2);
            return;
        }
        if (mBTW != null)
        {
            NGUITools.Destroy(mBTW.gameObject);
            mBTW = null;
        }

        if (mLocation.chestIdx == -1)
        {
            // Clears earlier markers first so repeated clicks do not stack them.
            DespawnPuzzles();
            var srcPos = mPlanet.Hexes[mLocation.srcIdx].position;
            for (int i = 0; i < mTargetNeighbors.Count; i++)
            {
                Transform puzzle = Scene.GetPool().Spawn("ChestMiningGetPrize");
                mPuzzles.Add(puzzle);
                puzzle.gameObject.GetComponent<ChestMiningGetPrize>().cm = this;
                puzzle.gameObject.GetComponent<ChestMiningGetPrize>().idx = mTargetNeighbors[i];

                var tarPos = mPlanet.Hexes[mTargetNeighbors[i]].position;
                puzzle.up = tarPos.normalized;

                var place = TweenPosition.Begin(puzzle.gameObject, 0.4f, tarPos);
                place.from = srcPos;
            }
        }
        else
        {
            ShowTip(ScriptLocalization.Get("WorldPlanet/ChestMiningCheckBox"), 2f);
        }
    }

    /// <summary>
    /// Called by ChestMiningGetPrize after confirmation; the choice is saved before striking, so a
    /// reload resumes through RecvChest and PlaceChest.
    /// </summary>
    public void SelectPuzzle(int idx)
    {
        DespawnPuzzles();
        mFsm.state = ActionFSM.ActionState.Strike;

        mLocation.chestIdx = idx;
        PlayerConfig.Instance().Set(PlayerConfig.Keys.WorldChestMining, JsonMapper.ToJson(mLocation));

        Vector3 n = mCacheTrans.position.normalized;
        // The cross of the surface normal and the target normal is the turning axis; crossing it
        // with the normal again gives the tangent that points toward the chosen tile, which
        // becomes the facing direction.
        Vector3 axis = Vector3.Cross(n, mPlanet.Hexes[idx].normalize);
        mCacheTrans.rotation = Quaternion.LookRotation(Vector3.Cross(axis, n), n);
    }

    public override void OnAttackOverEvent()
    {
        base.OnAttackOverEvent();
        mFsm.state = ActionFSM.ActionState.Idle;
        // The chest appears only when the strike animation reports that it is over.
        PlaceChest();
    }

    public void PlaceChest()
    {
        PlanetIslandTile t = mPlanet.Hexes[mLocation.chestIdx] as PlanetIslandTile;
        BattleEffectManager.Instance().PlayEff("yanwudan_Pre", t.position, 1, 0, 3);
        StartCoroutine("DelayPlaceBox");
    }

    /// <summary>
    /// Waits 0.8 s after the effect, then pops the chest from scale 1 to 1.4 and back over 0.6 s
    /// and gives it this controller so its claim can call Restart.
    /// </summary>
    IEnumerator DelayPlaceBox()
    {
        yield return new WaitForSeconds(0.8f);
        GameObject sChestMiningPrize = Asset.Get<GameObject>("Prefab/WorldPlanet/ChestMiningPrize.prefab");
        GameObject o = Instantiate(sChestMiningPrize) as GameObject;
        PlanetIslandTile t = mPlanet.Hexes[mLocation.chestIdx] as PlanetIslandTile;
        o.transform.position = t.position;
        o.transform.up = t.normalize;
        TweenScale ts = TweenScale.Begin(o, 0.6f, Vector3.one * 1.4f);
        ts.from = Vector3.one;
        ts.style = UITweener.Style.PingPongOnce;
        ChestMiningPrize cp = o.GetComponentInChildren<ChestMiningPrize>();
        cp.cm = this;
    }

    /// <summary>
    /// Returns markers to the pool, skipping destroyed entries, and empties the list.
    /// </summary>
    void DespawnPuzzles()
    {
        for (int i = 0; i < mPuzzles.Count; i++)
        {
            if (mPuzzles[i] != null)
            {
                Scene.GetPool().Despawn(mPuzzles[i]);
            }
        }
        mPuzzles.Clear();
    }

    public void OnTapSomeone(GameObject g)
    {
        // Tapping anything else while markers are showing and no chest is chosen removes them;
        // RecvChestCheck then shows the tip bubble again, because -1 is never a neighbour.
        if (g != gameObject && mPuzzles.Count > 0 && recvChest && mLocation.chestIdx == -1)
        {
            DespawnPuzzles();
            RecvChestCheck();
        }
    }
}
