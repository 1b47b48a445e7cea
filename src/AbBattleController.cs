/*
 * Runs queued battles to completion in the background, one entry per battle type, before the
 * normal game flow resumes. DoBackgroundBattle starts a coroutine chain. First the entry
 * dictionary is rebuilt from abnormal dump data and mock battle records until every entry reports
 * its data ready. Then each entry is simulated synchronously in AtomBattle, after which the
 * coroutine waits frame by frame for the result to reach the server. The entries'
 * bStarted/bFinished flags, the dictionary and the static win flag are the state these coroutines
 * share; once all entries are finished, OnFinished refreshes data and calls the caller's handler.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using BehaviorDesigner.Runtime;
using PlaneHexMap;
using UnityEngine;

/// <summary>
/// Tracks one background battle: its type, whether it was started and finished, and the payload
/// passed to the battle initializer (temData1 holds the mock record for mock battles).
/// </summary>
public class AbBTom
{
    public AbBtType btType = AbBtType.UnKnown;
    public bool bStarted;
    public bool bFinished;
    public bool bTimeoutOrError;
    public bool dataReady;
    public object temData1;
    public object temData2;

    public AbBTom(AbBtType bt)
    {
        btType = bt;
        bStarted = false;
        bFinished = false;
        bTimeoutOrError = false;
    }

    /// <summary>
    /// Exeception maps to Abnormal and Mock24HoursLogin to AbMock; any other type, including other
    /// mock types read from the mock list, maps to Unknown.
    /// </summary>
    public InitType GetInitialzieType()
    {
        if (btType == AbBtType.Exeception)
        {
            return InitType.Abnormal;
        }

        if (btType == AbBtType.Mock24HoursLogin)
        {
            return InitType.AbMock;
        }

        return InitType.Unknown;
    }
}

public class AbBattleController : MonoBehaviour
{
    /// <summary>
    /// Static state shared by all callers; OnDestroy resets both fields, so the next Instance()
    /// call builds a fresh object.
    /// </summary>
    static protected AbBattleController _ins = null;
    static protected bool _abCaculateWin = false;

    bool dataReady = false;

    protected Stopwatch sw = new Stopwatch();
    protected Dictionary<AbBtType, AbBTom> _dictItems = new Dictionary<AbBtType, AbBTom>();

    /// <summary>
    /// Lazily creates the singleton on a new GameObject, together with a BehaviorManager whose
    /// update interval is Manual, so behavior trees there tick only when driven explicitly.
    /// </summary>
    public static AbBattleController Instance()
    {
        if (_ins == null)
        {
            var parentObj = new GameObject("AbBattleController");
            var bm        = parentObj.AddComponent<BehaviorManager>();
            bm.UpdateInterval = BehaviorManager.UpdateIntervalType.Manual;
            _ins = parentObj.AddComponent<AbBattleController>();
        }
        return _ins;
    }

    public static void SetAbCaculateWin(bool val)
    {
        _abCaculateWin = val;
    }

    public static bool IsAbWin()
    {
        return _abCaculateWin;
    }

    public void DoBackgroundBattle(OnVoidHandler handler)
    {
        // Clearing the win flag first means only a win recorded during this run (through
        // SetAbCaculateWin) triggers the data refresh in OnFinished.
        SetAbCaculateWin(false);
        StartCoroutine(_DoBackground(handler));
    }

    IEnumerator _DoBackground(OnVoidHandler handler)
    {
        // The data coroutine runs on its own; this one polls the dataReady field once per frame
        // and then hands over to the battle loop.
        StartCoroutine(_WaittingforData());
        while (true)
        {
            if (dataReady)
                break;

            yield return null;
        }

        StartCoroutine(_DoBackgroundBattle(handler));
    }

    IEnumerator _WaittingforData()
    {
        while (true)
        {
            // The dictionary is cleared and rebuilt on every pass. IsDatasReady returns true for
            // an empty dictionary, and both builders set dataReady on each entry they add, so the
            // loop ends as soon as a pass completes.
            _dictItems.Clear();
            _TryExeceptionData();
            _TryMockBattles();

            if (!IsDatasReady())
            {
                yield return null;
                continue;
            }

            break;
        }

        dataReady = true;
    }

    void _TryExeceptionData()
    {
        try
        {
            // An Exeception entry is added only when the dump parser reports success; if parsing
            // throws, the dump file at IBtInitializer.GetDumpPath(false) is deleted and no entry
            // is added.
            if (!_dictItems.ContainsKey(AbBtType.Exeception) && AbnormalDataParser.Parse() == true)
            {
                _dictItems.Add(AbBtType.Exeception, new AbBTom(AbBtType.Exeception));
                _dictItems[AbBtType.Exeception].dataReady = true;
            }
        }
        catch (System.Exception)
        {
            FileHelper.RemoveFile(IBtInitializer.GetDumpPath(false));
        }
    }

    void _TryMockBattles()
    {
        List<mock_battle_data> listMocks = AbBattleMocker.Instance().data_list;
        if (listMocks == null || listMocks.Count == 0)
            return;

        // One entry per battle type: when two mock records share a Battle_type only the first is
        // queued, and a type already present, such as Exeception, is not replaced.
        for (var i = 0; i < listMocks.Count; ++i)
        {
            var md = listMocks[i];
            if (_dictItems.ContainsKey((AbBtType)md.Battle_type))
                continue;

            var ab = new AbBTom((AbBtType)md.Battle_type);
            ab.temData1 = md;
            ab.dataReady = true;
            _dictItems.Add(ab.btType, ab);
        }
    }

    /// <summary>
    /// Each pass starts every unstarted entry in turn and exits the battle once that entry is
    /// finished, before moving to the next entry. Passes repeat once per frame until IsAllFinished
    /// holds.
    /// </summary>
    IEnumerator _DoBackgroundBattle(OnVoidHandler handler)
    {
        while (true)
        {
            using (Dictionary<AbBtType, AbBTom>.Enumerator it = _dictItems.GetEnumerator())
            {
                while (it.MoveNext())
                {
                    if (!it.Current.Value.bStarted && !it.Current.Value.bFinished)
                    {
                        it.Current.Value.bStarted = true;
                        // The matching mock record is removed from AbBattleMocker as soon as the
                        // battle starts, before its outcome is known.
                        AbBattleMocker.Instance().RemoveMock((mock_battle_type)it.Current.Value.btType);
                        AtomBattle(it.Current.Value, delegate() {
                            // Runs only on error or timeout: an Exeception battle deletes its dump
                            // file, and marking the entry finished skips the wait for the server
                            // below.
                            if (it.Current.Value.btType == AbBtType.Exeception)
                                FileHelper.RemoveFile(IBtInitializer.GetDumpPath(false));

                            it.Current.Value.bFinished = true;
                        }, null);
                    }

                    if(!it.Current.Value.bFinished)
                    {
                        // Suspends this coroutine, not the frame, until BattleController reports
                        // the result sent; no timeout applies to this wait.
                        while (true)
                        {
                            if (BattleController.IsResultSendToServerSuccess())
                                break;

                            yield return null;
                        }

                        it.Current.Value.bFinished = true;
                    }

                    if (it.Current.Value.bStarted)
                    {
                        if (!it.Current.Value.bFinished)
                            break;

                        // Exit runs for each started entry once it is finished, whichever way the
                        // battle ended.
                        BattleController.Instance().Exit();
                    }
                }
            }
            if (IsAllFinished())
                break;
            else
                yield return null;
        }
        OnFinished(handler);
    }

    /// <summary>
    /// An empty dictionary counts as all finished.
    /// </summary>
    bool IsAllFinished()
    {
        bool res = true;
        using (Dictionary<AbBtType, AbBTom>.Enumerator it = _dictItems.GetEnumerator())
        {
            while (it.MoveNext())
            {
                if (!it.Current.Value.bFinished)
                {
                    res = false;
                    break;
                }
            }
        }
        return res;
    }

    /// <summary>
    /// Same scan as IsAllFinished but over dataReady; an empty dictionary counts as ready.
    /// </summary>
    bool IsDatasReady()
    {
        bool res = true;
        using (Dictionary<AbBtType, AbBTom>.Enumerator it = _dictItems.GetEnumerator())
        {
            while (it.MoveNext())
            {
                if (!it.Current.Value.dataReady)
                {
                    res = false;
                    break;
                }
            }
        }
        return res;
    }

    void Update()
    {
    }

    /// <summary>
    /// Simulates one battle within this call by stepping BattleController.Update in a tight loop
    /// until the battle goes inactive or 5000 ms pass on the stopwatch. Example: a battle still
    /// active after 5000 ms sets bErrorOrTimeOut, so ErrorOrTimeOutHandler runs; a battle ending at
    /// 1200 ms leaves the flag false and only finishedHandler, if given, runs.
    /// </summary>
    void AtomBattle(AbBTom abtom, OnVoidHandler ErrorOrTimeOutHandler, OnVoidHandler finishedHandler)
    {
        bool bErrorOrTimeOut = false;
        try
        {
            InitAbtomData(abtom.GetInitialzieType(), abtom.temData1, abtom.temData2);
            sw.Reset();
            sw.Start();
            AIController.Instance().SetAlgorithmSearchDirty(true);
            BattleController.Instance().Start(false);
            // Auto-play is passed true only for AbMock initialization, which only the
            // Mock24HoursLogin type produces.
            BattleController.Instance().AutoPlay(abtom.GetInitialzieType() == InitType.AbMock);
            while (true)
            {
                BattleController.Instance().Update();
                if (!BattleController.Instance().isActive)
                    break;

                if (sw.ElapsedMilliseconds >= 5000)
                {
                    bErrorOrTimeOut = true;
                    break;
                }
            }
            LogDebug.Log("后台战斗计算用时：" + sw.ElapsedMilliseconds);
            sw.Stop();
        }
        catch (System.Exception)
        {
            // For a Mock24HoursLogin battle that threw before any timeout was recorded, the
            // current battle report result is still sent to the server; any error from that send
            // is swallowed.
            if (!bErrorOrTimeOut && abtom.btType == AbBtType.Mock24HoursLogin)
            {
                try
                {
                    Network.Client.finish_battle(BattleReport.Instance().Result().ToServerData(), null);
                }
                catch (System.Exception)
                {
                }
            }

            bErrorOrTimeOut = true;
        }
        finally
        {
            // The finally block runs the handlers whether the battle ended, timed out or threw.
            if (bErrorOrTimeOut && null != ErrorOrTimeOutHandler)
                ErrorOrTimeOutHandler();

            if (null != finishedHandler)
                finishedHandler();
        }
    }

    /// <summary>
    /// The type and both payloads must reach the initializer before DataInit runs. When the world
    /// is created, any PlaneFowSystem on this object is destroyed immediately and a new one added,
    /// so the world loads with a single fresh component.
    /// </summary>
    void InitAbtomData(InitType iType, object temData1, object temData2)
    {
        IBtInitializer.SetInitializerType(iType);
        IBtInitializer.Ptr().SetTemData1(temData1);
        IBtInitializer.Ptr().SetTemData2(temData2);

        IBtInitializer.Ptr().DataInit();

        if (WorldBattle.GetInstance().CreateWorld(WorldBattle.WorldType.Normal))
        {
            if(this.gameObject.GetComponent<PlaneFowSystem>() != null)
            {
                GameObject.DestroyImmediate(this.gameObject.GetComponent<PlaneFowSystem>());
            }
            this.gameObject.AddComponent<PlaneFowSystem>();
            WorldBattle.GetInstance().LoadAbWorld();
        }
    }

    /// <summary>
    /// Player, resource carrier and production building data are refreshed only after a win was
    /// recorded; barracks are re-initialized every time, and military unread data is fetched when a
    /// Mock24HoursLogin battle was queued.
    /// </summary>
    void OnFinished(OnVoidHandler handler)
    {
        if (IsAbWin())
        {
            DataManager.Instance().GetPlayer();
            DataManager.Instance().GetResCarriers();
            DataManager.Instance().GetProductionBuildings();
        }


        RecruitSystem.BarrackManager.Instance.Init();

        if (_dictItems.ContainsKey(AbBtType.Mock24HoursLogin))
            DataManager.Instance().GetPlanetMilitaryUnRead();

        if (null != handler)
            handler();
    }

    /// <summary>
    /// Resets the static singleton and win flag so Instance() recreates the controller, and exits
    /// any running battle.
    /// </summary>
    void OnDestroy()
    {
        _ins            = null;
        _abCaculateWin  = false;
        _dictItems.Clear();
        BattleController.Instance().Exit();
    }
}
