/*
 * Decides whether an object may be placed on a hex cell by checking the cell's validity and the
 * objects already on it. The check returns an integer code: 5 for an invalid hex, 1 for a template
 * birth-place cell, 4 for a mutex conflict, 2 for the same object id, and -1 when placement is
 * allowed. IsMutex compares two object ids through their mutex entries in the Mutex config table.
 * The single-cell checks walk the models on the cell and stop at the first conflict. The batch
 * overload keeps only the cells that return -1.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using HoneyComb;

namespace Construction
{
    public class ConstructionExclusion : IExclusion
    {
        private static bool ListsId(string list, int id)
        {
            return Regex.IsMatch(list, "(?<!\\d)" + Regex.Escape(id.ToString()) + "(?!\\d)");
        }

        /// <summary>
        /// Objects of the same editor type always conflict. Objects of different types conflict if
        /// either mutex entry lists the other's mutex id, or if both resolve to the same mutex id.
        /// </summary>
        public static bool IsMutex(int id_fst, int id_nxt)
        {
            editor_object_type type_fst = ObjectUtil.ObejctId2Type(id_fst);
            editor_object_type type_nxt = ObjectUtil.ObejctId2Type(id_nxt);

            if (type_fst != type_nxt)
            {
                //获取建筑数据里的互斥id
                int id_mutex_fst = ObjectUtil.GetMutexId(id_fst);
                int id_mutex_nxt = ObjectUtil.GetMutexId(id_nxt);

                string fst_to_nxt = GameConfig.GeneralConfig[ConfigTableName.Mutex][id_mutex_fst.ToString()][Obejct_Mutex.mutex_object];
                string nxt_to_fst = GameConfig.GeneralConfig[ConfigTableName.Mutex][id_mutex_nxt.ToString()][Obejct_Mutex.mutex_object];
                // This matches whole numbers in the config string, so an id such as 1 does not
                // match 12 or 21 in the list.
                if (ListsId(fst_to_nxt, id_mutex_nxt) || ListsId(nxt_to_fst, id_mutex_fst) || id_mutex_fst == id_mutex_nxt)
                {
                    return true;
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Works like the four-argument MaySettle but skips the birth-place check and has no
        /// exclude model, so only codes 5, 4, 2 and -1 can come back.
        /// </summary>
        public static int MaySettleIgnoreBirthPlace(int object_id, Vector2i grid_idx, ConstructionModel self = null)
        {
            if (!WorldUtil.IsHexValid(grid_idx.ToVector3i()))
            {
                return 5;
            }

            List<ConstructionModel> models = ConstructionSelection.GetAllModels(grid_idx);

            if (models.Count > 0)
            {
                foreach (ConstructionModel model in models)
                {
                    // Skipping self lets an object that is being moved be checked against its own
                    // current cell without blocking itself.
                    if (self != null && model == self)
                        continue;

                    // The mutex test comes first, so its code 4 takes priority over the
                    // matching-id code 2.
                    if (IsMutex(object_id, model.ObjectId))
                        return 4;
                    if (model.ObjectId == object_id)
                        return 2;
                }
                return -1;
            }
            return -1;
        }

        public static int MaySettle(int object_id, Vector2i grid_idx, ConstructionModel self = null, ConstructionModel exclude = null)
        {
            List<ConstructionModel> models = ConstructionSelection.GetAllModels(grid_idx);

            if (!WorldUtil.IsHexValid(grid_idx.ToVector3i()))
            {
                return 5;
            }

            // Birth-place cells of the active template are reserved, so they reject every object
            // before any model is compared.
            if(ConstructionManager.Instance.template != null && ConstructionManager.Instance.template.birth_place.Contains(grid_idx))
            {
                return 1;
            }

            foreach (ConstructionModel model in models)
            {
                if (self != null && model == self)
                    continue;

                // The exclude model is skipped like self, so a second model, such as one about to
                // be removed, does not block placement.
                if (exclude != null && model == exclude)
                    continue;

                if (IsMutex(object_id, model.ObjectId))
                    return 4;
                if (model.ObjectId == object_id)
                    return 2;
            }
            return -1;
        }
        /// <summary>
        /// Each cell is checked with no self or exclude model. Free cells keep their input order,
        /// and a cell passed twice appears twice. For example, for cells A (code -1), B (code 4)
        /// and C (code -1), the result is [A, C].
        /// </summary>
        public static List<Vector2i> MaySettle(int object_id, params Vector2i[] grid_idx)
        {
            List<Vector2i> enable_list = new List<Vector2i>();
            foreach (Vector2i id in grid_idx)
            {
                if (MaySettle(object_id, id) == -1)
                {
                    enable_list.Add(id);
                }
            }
            return enable_list;
        }
    }
}
