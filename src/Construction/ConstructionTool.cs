/*
 * Provides lazily created singleton layers, each mapping an integer index to a construction model.
 * ModelLayer, TerrainLayer and SkyLayer share all storage logic and differ only in the LayerType
 * they report.
 */
using System.Collections.Generic;
using UnityEngine;
using HoneyComb;
using Construction;

namespace Construction
{
    public class ConstructionUtil
    {
    }

    public abstract class ConstructionLayer<T> where T : new()
    {
        protected Dictionary<int, ConstructionModel> layerData;
        /// <summary>
        /// Static per closed generic type, so each subclass gets its own single instance on first
        /// access to Instance.
        /// </summary>
        private static T instance;
        protected ConstructionLayer()
        {
            layerData = new Dictionary<int, ConstructionModel>();
        }

        public Dictionary<int, ConstructionModel> LayerData
        {
            get { return layerData; }
        }

        public virtual LayerType GetLayerType()
        {
            return LayerType.Base;
        }

        public static T Instance
        {
            get
            {
                if (instance == null)
                    instance = new T();
                return instance;
            }
        }

        public ConstructionModel GetModel(int idx)
        {
            if (Contain(idx)) return layerData[idx];
            return null;
        }

        /// <summary>
        /// A key mapped to null counts as absent here.
        /// </summary>
        public bool Contain(int idx)
        {
            if (layerData.ContainsKey(idx) && layerData[idx] != null) return true;
            return false;
        }

        /// <summary>
        /// Linear scan over the values.
        /// </summary>
        public bool Contain(ConstructionModel model)
        {
            return layerData.ContainsValue(model);
        }

        /// <summary>
        /// Returns false without overwriting an occupied index, but does replace an entry that
        /// holds null.
        /// </summary>
        public bool Add(int idx, ConstructionModel model)
        {
            if (!Contain(idx))
            {
                layerData[idx] = model;
                return true;
            }
            return false;
        }

        /// <summary>
        /// An entry holding null is not removed and yields false.
        /// </summary>
        public bool Remove(int idx)
        {
            if (Contain(idx))
            {
                layerData.Remove(idx);
                return true;
            }
            return false;
        }

        public void Clear()
        {
            LogDebug.Log(GetLayerType().ToString() + "Layer Clear!");
            layerData.Clear();
        }
    }

    public class ModelLayer : ConstructionLayer<ModelLayer>
    {
        public override LayerType GetLayerType()
        {
            return LayerType.Model;
        }
    }

    public class TerrainLayer : ConstructionLayer<TerrainLayer>
    {
        public override LayerType GetLayerType()
        {
            return LayerType.Terrain;
        }
    }

    public class SkyLayer : ConstructionLayer<SkyLayer>
    {
        public override LayerType GetLayerType()
        {
            return LayerType.Sky;
        }
    }
}
