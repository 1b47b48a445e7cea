/*
 * Stores PlayerObject records keyed by instance id. Add rejects duplicate or zero ids, and Remove
 * rejects unknown ones, both by throwing ArgumentException. Ready needs the protected ready flag
 * and at least one entry. Init, SaveChange and ExchangePosition are virtual hooks with empty base
 * bodies.
 */
using System.Collections.Generic;
using System;

namespace Construction
{
    /*玩家地图，可再生成玩家地图，此类为原始玩家地图*/
    public class PlayerMap
    {
        protected bool ready;

        protected Dictionary<int, PlayerObject> data = new Dictionary<int, PlayerObject>();

        public Dictionary<int, PlayerObject> Data
        {
            get { return data; }
        }


        public virtual bool Ready()
        {
            return ready && data.Count > 0;
        }

        //add a intance
        public virtual void Add(int object_id, int instance_id,int x,int y)
        {
            // Duplicate ids are checked before zero ids; negative ids pass both checks.
            if (data.ContainsKey(instance_id))
            {
                throw new ArgumentException("已经存在的instance_id");
            }
            if (instance_id == 0 || object_id == 0)
            {
                throw new ArgumentException("instance_id 或者object_id不合法");
            }
            PlayerObject po = new PlayerObject(object_id, instance_id, x, y);
            data.Add(po.instance_id, po);
        }

        //remove a instance
        public virtual void Remove(int instance_id)
        {
            if (!data.ContainsKey(instance_id))
            {
                throw new ArgumentException("找不到" + instance_id + "的model");
            }
            data.Remove(instance_id);
        }

        public bool Contain(int instance_id)
        {
            return data.ContainsKey(instance_id);
        }

        public virtual void Init()
        {

        }

        public virtual void SaveChange(editor_object change_model)
        {

        }

        public virtual void ExchangePosition(editor_object left, editor_object right)
        {
            
        }
    }
}
