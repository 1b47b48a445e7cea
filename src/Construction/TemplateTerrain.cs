/*
 * Holds a map template read from a JSON config: camera placement, birth places, a default object
 * id, and lists of placed, force and support objects with grid coordinates. LoadFromLocal gets the
 * text through PVPTemplateReader, and ReadJson turns it into an instance with LitJson, logging any
 * parse failure and rethrowing it as an IOException. The PvP template is kept in a static field,
 * loaded on the first PvPTemplate call. RegisterJsonMapper installs a global LitJson exporter for
 * TemplateObject that leaves out default-valued fields when writing.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using GameConfigs;
using HoneyComb;
using LitJson;
using LitJson.Extensions;

namespace Construction
{

    public class TemplateObject
    {
        /// <summary>
        /// Written on export only when it differs from the def_id of the instance that ran
        /// RegisterJsonMapper.
        /// </summary>
        public int o_id;
        public int x;
        public int y;
        /// <summary>
        /// Written on export only when greater than zero, so objects built with the two-argument
        /// constructor (dir 0) export without it.
        /// </summary>
        public int dir;
                       
        public TemplateObject()
        {            
        }

        public TemplateObject(int object_id, Vector2i pos)
        {
            o_id = object_id;
            x = pos.x;
            y = pos.y;
        }

        public override string ToString()
        {
            // Leaves out dir, so two objects that differ only in direction print the same.
            return " (o_id" + o_id.ToString() + "," + x.ToString() + "," + y.ToString() +")";
        }
    }

    public class ForceObject
    {
        public int o_id;
        public int x;
        public int y;
        /// <summary>
        /// Appended after the coordinates by ToString and passed through from the nuqi_id
        /// constructor argument.
        /// </summary>
        public int n_id;
        public int dir;

        public ForceObject() {}

        public ForceObject(int object_id, int nuqi_id, Vector2i pos)
        {
            o_id = object_id;
            n_id = nuqi_id;
            x = pos.x;
            y = pos.y;
        }

        public override string ToString()
        {
            return " (o_id" + o_id.ToString() + "," + x.ToString() + "," + y.ToString() + ",n_id" + n_id +")";
        }
    }

    /// <summary>
    /// Adds no members of its own; it gives the support list a separate element type with the same
    /// fields and text form as ForceObject.
    /// </summary>
    public class SupportObject : ForceObject
    {
        public SupportObject()
        {
        }

        public SupportObject(int object_id, int nuqi_id, Vector2i pos) : base(object_id, nuqi_id, pos)
        {
        }

    }

    public class TemplateTerrain
    {
        public Vector3 camera_pos = new Vector3(0.16f, 3.41f, -6.14f);
        public Vector3 camera_euler = new Vector3(50f, 0f, 0f);
        public List<Vector2i> birth_place = new List<Vector2i>();
        /// <summary>
        /// Default object id that the TemplateObject exporter compares each o_id against, omitting
        /// o_id when they match.
        /// </summary>
        public int def_id = 110101000;
        public List<TemplateObject> data = new List<TemplateObject>();
		public List<ForceObject> force = new List<ForceObject>();
		public List<SupportObject> support = new List<SupportObject>(); // 支援建筑

        /// <summary>
        /// Both the cache and its property are JsonIgnore, so the derived cells are never read from
        /// or written to the map file.
        /// </summary>
        [JsonIgnore]
        private List<Vector2i> _grids;
        [JsonIgnore]
        public List<Vector2i> grids
        {
            get
            {
                // Built once from data and then reused, so later changes to data do not show up
                // until the setter assigns null. Duplicates are dropped: cells (1,2), (1,2), (3,4)
                // give two entries. Contains is a linear scan, so the build is quadratic in
                // data.Count.
                if (_grids == null)
                {
                    _grids = new List<Vector2i>();
                    for (int i = 0; i < data.Count; i++)
                    {
                        Vector2i t = new Vector2i(data[i].x, data[i].y);
                        if (!_grids.Contains(t))
                        {
                            _grids.Add(t);
                        }
                    }
                }
                return _grids;
            }
            set
            {
                _grids = value;
            }
        }
        /// <summary>
        /// 模板数据读取
        /// </summary>
        /// <returns>模板数据</returns>
        /// <param name="path">模板地址路径</param>
        public static TemplateTerrain LoadFromLocal(string path)
        {
            PVPTemplateReader _reader = new PVPTemplateReader();
            string _json_text = _reader.GetConfigText(path);
            return ReadJson(_json_text);
        }
        [JsonIgnore]
        private static TemplateTerrain pvp_template = null;
        /// <summary>
        /// 初始化模板
        /// </summary>
        /// <param name="completed">完成加载时调用的回调</param>
        public static void InitPvPTemplate(TemplateFinish completed)
        {          
            // Reloads every time it is called, replacing any earlier template. Loading is
            // synchronous, so the callback runs before this method returns.
            pvp_template = TemplateTerrain.LoadFromLocal(ConfigTableName.PVPMap_Template);         
            if (completed != null)
            {
                completed(pvp_template);
            }
        }
        public static TemplateTerrain PvPTemplate()
        {
           // Loads on first use. If loading throws, the IOException from ReadJson propagates, and
           // the next call tries again.
           if (pvp_template == null)
            {
               InitPvPTemplate((t)=>{
                   Debug.Log("PVP Template complete !");
               });
            }
            return pvp_template;
        }
        /// <summary>
        /// 把json文件反序列化
        /// </summary>
        public static TemplateTerrain ReadJson(string json_text)
        {
            // This instance is replaced on success and never returned on failure, because the
            // catch block always throws.
            TemplateTerrain t = new TemplateTerrain();
            try
            {
                t = JsonMapper.ToObject<TemplateTerrain>(json_text);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
                // The new IOException does not carry the original as its inner exception, so the
                // logged exception is the only record of the parse error.
                throw new IOException("无效的地图格式");
            }
            return t;
        }

        public void RegisterJsonMapper()
        {
            JsonMapper.RegisterExporter<TemplateObject>((v, w) =>
            {
                w.WriteObjectStart();
                w.WriteProperty("x", (long)v.x);
                w.WriteProperty("y", (long)v.y);
                if (v.dir > 0)
                {
                    w.WriteProperty("dir", (long)v.dir);
                }
                if (v.o_id != def_id)
                {
                    w.WriteProperty("o_id", (long)v.o_id);
                }
                w.WriteObjectEnd();
            });

        }
    }
}
