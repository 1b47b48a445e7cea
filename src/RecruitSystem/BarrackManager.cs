using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Construction;

namespace RecruitSystem
{
    /// <summary>
    /// The city's attack camps (barracks) as the server reported them, one Barrack per hole.
    /// </summary>
    public class BarrackManager
    {
        private static BarrackManager instance;
        public static BarrackManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new BarrackManager();
                }
                return instance;
            }
        }

        private bool ready = false;
        private List<Barrack> barracks = new List<Barrack>();

        public bool Ready()
        {
            return ready;
        }

        /// <summary>
        /// Loads the camps once; Clear first to load them again.
        /// </summary>
        public void Init()
        {
            if (ready)
            {
                return;
            }
            barracks.Clear();
            Network.Client.get_attack_camps((MethodInfo mi, object o) =>
            {
                List<attack_camp> camps = RpcResult.getResult<List<attack_camp>>(mi, o);
                barracks.Clear();
                for (int i = 0; i < camps.Count; i++)
                {
                    Barrack b = new Barrack();
                    b.hole_id = camps[i].Hole_id;
                    b.status = camps[i].Status;
                    b.finish_time = TimeUtil.GetDateTime(camps[i].Finish_time);
                    if (camps[i].Army_id > 0)
                    {
                        b.cur_army_id = camps[i].Army_id;
                        // An empty camp still names the troops it had, for recruiting them again.
                        b.lst_army_type = RecruitUtil.ArmyID2Type(camps[i].Army_id);
                        if (b.status != camp_status.EMPTY)
                        {
                            b.cur_army_type = b.lst_army_type;
                        }
                        if (b.status == camp_status.RECRUITING)
                        {
                            b.lst_army_type = army_type.NONE;
                        }
                    }
                    barracks.Add(b);
                }
                ready = true;
            });
        }

        public void Clear()
        {
            ready = false;
            barracks.Clear();
        }

        public List<Barrack> Get()
        {
            return barracks;
        }

        public Barrack Get(int hole_id)
        {
            return barracks.Find(b => b.hole_id == hole_id);
        }

        public bool Contain(int hole_id)
        {
            return Get(hole_id) != null;
        }

        /// <summary>
        /// A barrack building that is finished gets a new, never recruited camp.
        /// </summary>
        public void HandleBuildComplete(int hole_id)
        {
            if (BuildingConfig.TypeInHole(hole_id) != (int)building_type.YUANZHENGYINGDI || Contain(hole_id))
            {
                return;
            }
            BuildingData building = BuildingManager.Instance.Get(hole_id);
            if (building == null || building.Constructing())
            {
                return;
            }
            Barrack b = new Barrack();
            b.hole_id = hole_id;
            b.status = camp_status.NEW;
            barracks.Add(b);
            BindBehavior(b);
        }

        /// <summary>
        /// Puts the barrack's troop view on its building, when the building is in the scene.
        /// </summary>
        public void BindBehavior(Barrack barrack)
        {
            BuildingData building = BuildingManager.Instance.Get(barrack.hole_id);
            if (building == null || building.behavior == null)
            {
                return;
            }
            BarrackBuilding view = NGUITools.AddMissingComponent<BarrackBuilding>(building.behavior.gameObject);
            view.barrack_id = barrack.hole_id;
            view.building = building.behavior.gameObject;
            barrack.behavior = view;
            view.UpdateStatus();
        }

        public bool IsOperating()
        {
            return barracks.Exists(b => b.Recruiting());
        }

        public List<Barrack> GetOperatings()
        {
            return barracks.FindAll(b => b.Recruiting());
        }

        public int GetLongestRemainSeconds()
        {
            int seconds = 0;
            for (int i = 0; i < barracks.Count; i++)
            {
                if (barracks[i].Recruiting())
                {
                    seconds = Mathf.Max(seconds, barracks[i].RemainSeconds());
                }
            }
            return seconds;
        }

        /// <summary>
        /// Fills list with the empty camps that can recruit their last troops again.
        /// </summary>
        public bool RecruitLstAvaliable(ref List<Barrack> list)
        {
            list = barracks.FindAll(b => b.RecruitLstAvailable());
            return list.Count > 0;
        }

        /// <summary>
        /// Fills list with the camps recruiting now, which a speed-up would finish.
        /// </summary>
        public bool SpeedupAvaliable(ref List<Barrack> list)
        {
            list = GetOperatings();
            return list.Count > 0;
        }
    }
}
