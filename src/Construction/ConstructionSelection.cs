/*
 * Static lookups that find construction models on a hex cell. They scan ConstructionManager's
 * player models and template models and match on exact GridXY equality. GetModel collects the
 * filtered candidates at a touched point and picks one by object type, favouring the model being
 * dragged. GetInstanceModel and GetTemplateModel each return the first match in one collection,
 * with an optional exclusion and filter.
 */
using System.Collections.Generic;
using UnityEngine;
using Construction;
using HoneyComb;

/// <summary>
/// Returns true when a model may be chosen.
/// </summary>
public delegate bool SelectionFilter(ConstructionModel model);

namespace Construction
{
    public class ConstructionSelection 
    {
        /// <summary>
        /// 获取指定位置上可选中的模型
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public static ConstructionModel GetModel(Vector2 pos, SelectionFilter allow_select, ConstructionModel cur = null)
        {
            // Converts the 2D position through XZToWorld before resolving the hex cell.
            Vector2i node_xy = HexCoordinates.GetHexCoordAt(pos.XZToWorld()).ToVector2i();
            List<ConstructionModel> temp = new List<ConstructionModel>();
            var enumerator = GetAllModels(node_xy).GetEnumerator();
            ConstructionModel target = null;
            while (enumerator.MoveNext())
            {
                target = enumerator.Current;
                if (allow_select(target))
                {
                    temp.Add(target);
                }
            }
            //优先地形建筑(地形y坐标较低，遮罩物较低)
            ConstructionModel ret2 = null;
            // A later candidate replaces the pick when its editor_object_type value is greater.
            // When it is cur and its type is not greater, it also replaces the pick. So [cur,
            // other] of equal type keeps cur, but a later higher-typed model still beats cur.
            for (int i = 0; i < temp.Count; ++i)
            {
                target = temp[i];
                if (ret2 == null)
                {
                    ret2 = target;
                }
                else if (ObjectUtil.ObejctId2Type(ret2.ObjectId) < ObjectUtil.ObejctId2Type(target.ObjectId))
                {
                    //取低位的遮罩物
                    ret2 = target; 
                }
                else if(cur != null && target == cur)
                {
                    //取正在进行拖拽的对象
                    ret2 = target;
                }
            }
            return ret2;
            
        }

        public static bool ExistModelInPos(Vector2i pos)
        {
            bool ret = false;
            // Checks player models only and stops at the first match.
            var e = ConstructionManager.Instance.GetPlayerModels().GetEnumerator();
            while (e.MoveNext() && !ret)
            {
                var m = e.Current;
                if (ModelInPos(m, pos))
                {
                    ret = true;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// A null model never matches.
        /// </summary>
        public static bool ModelInPos(ConstructionModel model, Vector2i pos)
        {
            if (model != null)
            {
                return model.GridXY == pos;
            }
            return false;
        }

        /// <summary>
        /// Player models come before template models, and GetModel's tie-breaking depends on this
        /// order.
        /// </summary>
        public static List<ConstructionModel> GetAllModels(Vector2i node_xy)
        {
            var ret = new List<ConstructionModel>();
            var enumerator = ConstructionManager.Instance.GetPlayerModels().GetEnumerator();
            while (enumerator.MoveNext())
            {
                ConstructionModel model = enumerator.Current;
                if (ModelInPos(model, node_xy))
                {
                    ret.Add(model);
                }
            }
            var based_enumerator = ConstructionManager.Instance.GetTemplateModels().GetEnumerator();
            while (based_enumerator.MoveNext())
            {
                ConstructionModel based_model = based_enumerator.Current;
                if (ModelInPos(based_model, node_xy))
                {
                    ret.Add(based_model);
                }
            }
            return ret;
        }

        /// <summary>
        /// 获得指定节点上的模型，exclude是除外的模型，filter是过滤用的委托
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="exclude"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public static ConstructionModel GetInstanceModel(Vector2i pos, ConstructionModel exclude = null, SelectionFilter filter = null)
        {
            // Returns the first match in enumeration order; a null filter accepts any model on the
            // cell.
            var enumerator = ConstructionManager.Instance.GetPlayerModels().GetEnumerator();
            while (enumerator.MoveNext())
            {
                ConstructionModel model = enumerator.Current;
                if (model != null && model != exclude && ModelInPos(model, pos))
                {
                    if (filter == null || filter(model))
                    {
                        return model;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same search as GetInstanceModel, over the template models.
        /// </summary>
        public static ConstructionModel GetTemplateModel(Vector2i pos, ConstructionModel exclude = null, SelectionFilter filter = null)
        {
            var enumerator = ConstructionManager.Instance.GetTemplateModels().GetEnumerator();
            while (enumerator.MoveNext())
            {
                ConstructionModel model = enumerator.Current;
                if (model != null && model != exclude && ModelInPos(model, pos))
                {
                    if (filter == null || filter(model))
                    {
                        return model;
                    }
                }
            }
            return null;
        }
    }
}
