/*
 * Keeps one shared list of garrison camps, each pairing a building hole id with an army id. The
 * list is loaded from the server and extended locally when a garrison building finishes. Two
 * parallel lists stay in step: the hole id at index i belongs to the Garrison at the same index,
 * so lookups find the index in one list and read the other. Init requests camps only when a client
 * exists and data is not ready. The reply rebuilds both lists and then sets the ready flag.
 */
using System;
using System.Collections.Generic;
using RecruitSystem;
using Thrift.Protocol;
using Thrift.Transport;
using Thrift.Collections;
using System.Reflection;
using Thrift.Async;

namespace Construction
{
    public class GarrisonManager
    {
        static GarrisonManager instance;

        bool camps_ready = false;
        /// <summary>
        /// Parallel to garrison_datas, so every add or clear must touch both lists together.
        /// </summary>
        List<int> garrison_holes = new List<int> ();
        List<Garrison> garrison_datas = new List<Garrison> ();

        public static GarrisonManager Instance {
            get {
                if (instance == null) {
                    instance = new GarrisonManager ();
                }
                return instance;
            }
        }

        public bool Contain (int hole_id)
        {
            return garrison_holes.Contains (hole_id);
        }

        public Garrison Get (int hole_id)
        {
            // IndexOf gives -1 for an unknown hole, which yields null rather than an exception.
            int idx = garrison_holes.IndexOf (hole_id);
            if (idx >= 0) {
                return garrison_datas [idx];
            }
            return null;
        }

        public List<Garrison> Get ()
        {
            // Returns the live list, so callers see later rebuilds and any change they make
            // affects the manager.
            return garrison_datas;
        }

        public bool Ready ()
        {
            return camps_ready;
        }

        public void ChangeGarrisonType(int hole_id, army_type type)
        {
            if (garrison_holes.Contains(hole_id))
            {
                int idx = garrison_holes.FindIndex(new Predicate<int>(x =>  { 
                    return x == hole_id;
                }));
                // Set before the request is sent; the callback later replaces it with the Army_id
                // the server returns.
                garrison_datas[idx].army_id = RecruitUtil.ArmyType2ID(type);
            
            Network.Client.start_garrison_camp_recruit(hole_id, type, new AsyncMethodCallback(
                        (MethodInfo mi, object o) => {
                            try {
                                var result = RpcResult.getResult<start_garrison_camp_recruit_res> (mi, o);
                                // Writes through the index found when the request was sent.
                                garrison_datas[idx].army_id = result.Army_id;
                            } catch(recruit_exception) {
                                LogDebug.LogError("更换驻防部队异常");
                                Network.network.Destroy();
                            }
                        }));
            }
        }

        public void Init ()
        {
            // Clear resets readiness, which lets a later Init call fetch again.
            if (Network.Client == null || Ready ()) {
                return;
            }
            Clear();
            camps_ready = false;
            Network.Client.get_garrison_camps (new AsyncMethodCallback (
                    (MethodInfo mi, object o) => {
                        try {
                            var result = RpcResult.getResult<List<garrison_camp>>(mi, o);
                            // Replies to overlapping requests each replace the lists rather than append.
                            Clear();
                           
                            for(int i = 0; i < result.Count ; ++i)
                            {
                                Garrison newMd = new Garrison();
                                newMd.hole_id = result[i].Hole_id;
                                newMd.army_id = result[i].Army_id;

                                garrison_holes.Add(newMd.hole_id);
                                garrison_datas.Add(newMd);
                            }

                            camps_ready = true;
                        } catch (Exception) {
                            LogDebug.LogError("获取驻防数据失败");
                            Network.network.Destroy ();
                        }
                    }));

        }

        public void Clear()
        {
            camps_ready = false;
            garrison_holes.Clear();
            garrison_datas.Clear();
        }

        public void HandleBuildComplete (int hole_id)
        {
            // Only holes whose building type equals 29 get an entry, and a hole already listed is
            // left as is, so no duplicates arise.
            if (BuildingConfig.TypeInHole (hole_id) == 29) {
                if (garrison_holes.Contains (hole_id))
                    return;
                Garrison tmp = new Garrison ();
                tmp.hole_id = hole_id;
                // New camps start with the ZHENCHABING army id until ChangeGarrisonType replaces
                // it.
                tmp.army_id = RecruitUtil.ArmyType2ID (army_type.ZHENCHABING);
                garrison_holes.Add (hole_id);
                garrison_datas.Add (tmp);
            }
        }
    }
}
