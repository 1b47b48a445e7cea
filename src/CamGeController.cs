/*
 * Tracks generator buildings on the battle map and makes each one spawn its paired force through
 * XCommandBuilder. Add and Remove keep a map of units with buildType 29, keyed by clientID. The
 * first Generator call runs Init, which in a PVP battle pairs each registered unit with a defender
 * garrison force on the same hex. On each Generator call, a paired unit in normal state spawns
 * when an enemy is in its vision and its GCD has not triggered, or when its round cooldown has
 * expired. Every public call does nothing unless the controller was created in normal or abnormal
 * mode.
 */
using UnityEngine;
using System.Collections.Generic;
using PlaneHexMap;
using GameConfigs;

public class CamGeController
{
    protected bool _init;
    /// <summary>
    /// Fixed when the singleton is created, so only Unload followed by Instance recomputes it.
    /// </summary>
    protected bool _active = false;
    protected Dictionary<int, ArmyUnit> _dictSbydUnits = new Dictionary<int, ArmyUnit>();
    /// <summary>
    /// Forces paired with each generator, keyed by the same clientID as _dictSbydUnits. Only
    /// InitPVP fills it, so outside PVP it stays empty and no unit ever spawns.
    /// </summary>
    protected Dictionary<int, List<force>> _dictForces = new Dictionary<int, List<force>>();

    protected static CamGeController _instance = null;

    public static CamGeController Instance()
    {
        if (_instance == null)
        {
            _instance = new CamGeController();
            _instance._active = IBtInitializer.IsNormal() || IBtInitializer.IsAmbormal();
        }
        
        return _instance;
    }

    public static void Unload()
    {
        _instance = null;
    }

    /// <summary>
    /// A unit whose clientID is already registered is ignored, which keeps the first unit added
    /// under that ID.
    /// </summary>
    public void Add(ArmyUnit unit)
    {
        if (!_active)
        {
            return;
        }

        if (unit != null)
        {
            ComAttribute attr = unit.GetAttribute<ComAttribute>();

            BuildingAttribute building = unit.GetAttribute<BuildingAttribute>();

            if (building.buildType == 29 && !_dictSbydUnits.ContainsKey(attr.clientID))
            {
                _dictSbydUnits.Add(attr.clientID, unit);
            }
        }
    }

    public void Remove(int unitID)
    {
        if (!_active)
        {
            return;
        }

        if (_dictSbydUnits.ContainsKey(unitID))
        {
            _dictSbydUnits.Remove(unitID);
        }
    }

    private void Init()
    {
        // Runs once per instance, so generators added after the first Generator call are never
        // paired with a force.
        if (!_init)
        {
            _init = true;

            if (PlaneHexMap.WorldBattle.GetInstance().IsBattlePvp())
            {
                InitPVP();
            }
        }
    }

    public void Generator()
    {
        if (!_active)
        {
            return;
        }

        Init();

        Dictionary<int, ArmyUnit>.Enumerator it = _dictSbydUnits.GetEnumerator();

        while(it.MoveNext())
        {
            if (!it.Current.Value.IsDestroied())
            {
                if (_dictForces.ContainsKey(it.Current.Key))
                {
                    ComAttribute com = it.Current.Value.GetAttribute<ComAttribute>();

                    if (!com.IsStateNormal())
                    {
                        continue;
                    }

                    FightAttribute f_attr = it.Current.Value.GetAttribute<FightAttribute>();

                    // When the GCD has not triggered, an enemy in vision makes the unit spawn at
                    // once. The continue then skips the round cooldown path, so a unit spawns at
                    // most once per call.
                    if (!f_attr.IsTriggerGCD())
                    {
                        if (HasEnemyInVisible(it.Current.Value))
                        {
                            it.Current.Value.SetGenTriCD(true);

                            DoGenArmy(it.Current.Value);

                            continue;
                        }
                    }

                    if (!f_attr.IsLimitRoundsCDforAttack())
                    {
                        DoGenArmy(it.Current.Value);

                        // Restarts the round cooldown at limitRoundAttackCD after a timed spawn.
                        f_attr.SetRoundsCDforAttack(f_attr.limitRoundAttackCD, false);
                    }
                }
            }
        }
    }
    private void DoGenArmy(ArmyUnit unit)
    {
        ComAttribute com = unit.GetAttribute<ComAttribute>();

        force _force = _dictForces[com.clientID][0];//generator default produces only one force
        int army_anger_id = _force.Anger_id;
        int objID = _force.Army_object_id;
        // A free hex near the generator for the new army, or -1 when none is found; -1 is passed
        // on unchanged.
        int curPosIdx = GetGenPosIdx(objID, com.curPosIdx);

        XCommandBuilder.Instance().MakeGenArmy(com.clientID, _force.Ext_id, objID, army_anger_id, curPosIdx, com.isAI);
    }

    /// <summary>
    /// Searches rings of radius 1 to 7 around cPosIdx, nearest first. On each ring the six starting
    /// directions are tried in random order, each by walking the ring with TravelRing. The callback
    /// accepts a hex on the map that holds no army and whose terrain object is not mutually
    /// exclusive with newObjID, and records its index. The search stops at the first ring where a
    /// direction finds such a hex, and returns -1 once all seven rings fail.
    /// </summary>
    private int GetGenPosIdx(int newObjID,int cPosIdx)
    {
        int val = -1;
        bool bFind = false;

        HoneyComb.HexDir.Dir dir;
        HoneyComb.Vector3i temp_pos;

        var curNode = WorldUtil.GetHexNode(cPosIdx);

        HoneyComb.Vector3i pos = curNode.position;

        for (int i = 0; i < 7; ++i)
        {
            bool tempFind = false;
            bool waiting = false;

            List<HoneyComb.HexDir.Dir> _Dirs = new List<HoneyComb.HexDir.Dir>
            {
                HoneyComb.HexDir.Dir.UpRight,
                HoneyComb.HexDir.Dir.UpLeft,
                HoneyComb.HexDir.Dir.Left,
                HoneyComb.HexDir.Dir.DownLeft,
                HoneyComb.HexDir.Dir.DownRight,
                HoneyComb.HexDir.Dir.Right,
            };

            while (_Dirs.Count > 0)
            {
                if (!waiting)
                {
                    // waiting is reset after each TravelRing call, so every pass of this loop
                    // draws a new direction until one finds a hex or all six are used.
                    waiting = true;

                    // Random.Range with int arguments excludes the upper bound, so every
                    // remaining direction can be picked.
                    dir = _Dirs[UnityEngine.Random.Range(0, _Dirs.Count)];

                    _Dirs.Remove(dir);

                    var ith = i + 1;

                    HoneyComb.HexNeighbors.TravelRing(pos, dir, ith, (HoneyComb.Vector3i hex) => {
                        bool canJudge = false;

                        temp_pos = hex;

                        PlaneHexMap.HexNode node = WorldUtil.GetHexNode(temp_pos);

                        // Hexes off the map are rejected rather than ending the search.
                        if (node == null)
                        {
                            waiting = false;
                            return false;
                        }

                        if (!WorldArmyUtil.HasArmy(node) && !Construction.ConstructionExclusion.IsMutex(newObjID, node.terrainObjectID))
                        {
                            val = node.Index();
                            bFind = true;
                            tempFind = true;
                            canJudge = true;
                        }

                        waiting = false;

                        return canJudge;

                    });

                    waiting = false;
                }

                if (tempFind)
                {
                    break;
                }

            }

            if (bFind)
            {
                break;
            }
        }
        return val;
    }

    /// <summary>
    /// Scans every hex within curVision of the unit. An enemy is an army that is not destroyed and
    /// whose isAI flag differs from this unit's.
    /// </summary>
    private bool HasEnemyInVisible(ArmyUnit unit)
    {
        bool bRet = false;

        ComAttribute com = unit.GetAttribute<ComAttribute>();
        FightAttribute f_attr = unit.GetAttribute<FightAttribute>();

        HoneyComb.Vector3i pos = WorldUtil.GetHexNode(com.curPosIdx).position;

        List<HoneyComb.Vector3i> vision = HoneyComb.HexNeighbors.GetRange(pos, f_attr.curVision);

        for (int j = 0; j < vision.Count; ++j)
        {
            PlaneHexMap.HexNode visibleNode = WorldUtil.GetHexNode(vision[j]);

            if (visibleNode == null)
            {
                continue;
            }

            if (WorldArmyUtil.HasArmy(visibleNode))
            {
                ArmyUnit visibleUnit = HubDataUtil.Get_ArmyUnit(WorldArmyUtil.GetArmyID(visibleNode));

                if (visibleUnit!=null && visibleUnit.GetAttribute<ComAttribute>().isAI != com.isAI && !visibleUnit.IsDestroied())
                {
                    bRet = true;

                    break;
                }
            }
        }

        return bRet;
    }
    /// <summary>
    /// Pairs each registered generator with the first garrison force whose grid x and y map to the
    /// hex the unit stands on. Because of the break, a unit gets at most one force per call, which
    /// DoGenArmy reads as element 0.
    /// </summary>
    private void InitPVP()
    {
        List<force> data = WorldBattle.GetInstance().battleData.pvp_objs.Defender_forces.Garrison_forces;
        if(data != null)
        {
            HoneyComb.Vector2i hexPos = HoneyComb.Vector2i.zero;

            Dictionary<int, ArmyUnit>.Enumerator it = _dictSbydUnits.GetEnumerator();

            while (it.MoveNext())
            {
                ComAttribute com = it.Current.Value.GetAttribute<ComAttribute>();

                for (int i = 0; i < data.Count; ++i)
                {
                    force _force = data[i];

                    hexPos.x = _force.Grid_x;
                    hexPos.y = _force.Grid_y;

                    PlaneHexMap.HexNode node = WorldUtil.GetHexNode(hexPos.ToVector3i());

                    if (node.Index() == com.curPosIdx)
                    {
                        if (!_dictForces.ContainsKey(it.Current.Key))
                        {
                            _dictForces.Add(it.Current.Key, new List<force>());
                        }

                        _dictForces[it.Current.Key].Add(_force);

                        break;
                    }
                }
            }
        }
    }
}
