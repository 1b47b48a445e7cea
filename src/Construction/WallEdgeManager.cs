/*
 * Tracks walls placed on a hex grid and keeps a pooled edge object between neighbouring walls.
 * CreateWall links a new wall to each registered neighbour. DestroyWall despawns each edge that
 * touches the wall. ChangWallPos does both around the position update, so the edges follow the
 * move. Edges are parented under a root with a UIPanel that is created when first needed. No edges
 * are made while the battle simulator is active. The wall and edge lists live on the shared
 * singleton.
 */
using System;
using System.Collections.Generic;
using HoneyComb;
using UnityEngine;

namespace Construction
{
    public class WallEdgeManager
    {
        private static WallEdgeManager instance;

        private Transform edge_root = null;
        public Transform EdgeRoot
        {
            get
            {
                // Unity's overloaded null check also treats a destroyed root as null, so a new
                // EdgeRoot is built on the next access.
                if (edge_root == null)
                {
                    GameObject go = new GameObject("EdgeRoot");
                    UIPanel up = go.AddComponent<UIPanel>();
                    up.renderQueue = UIPanel.RenderQueue.StartAt;
                    up.startingRenderQueue = 2001;
                    edge_root = go.transform;
                }
                return edge_root;
            }
        }

        private List<WallEdge> edges = new List<WallEdge>();
        private List<Wall> walls = new List<Wall>();

        public WallEdgeManager() { }
        public static WallEdgeManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new WallEdgeManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Calls on_destroy, if one is set, when its GameObject is destroyed.
        /// </summary>
        public class EdgeRootMono : MonoBehaviour
        {
            public OnVoidHandler on_destroy;
            private void OnDestroy()
            {
                if (on_destroy != null)
                {
                    on_destroy();
                }
            }
        }

        public void CreateWall(Wall w)
        {
            if (null == w)
            {
                throw new ArgumentNullException("无法添加空城垛");
            }
            // A duplicate add is ignored, so no edges are built twice.
            if (walls.Contains(w))
            {
                return;
            }
            // Only walls already in the list are compared, because w is added after the loop, so w
            // is never paired with itself.
            for (int i = 0; i < walls.Count; i++)
            {
                Wall left = walls[i];
                if (IsNeighbor(left.pos, w.pos)) 
                {
                    AddEdge(left, w);
                }
            }
            walls.Add(w);
        }

        public void DestroyWall(Wall w)
        {
            if (null == w)
            {
                throw new ArgumentNullException("无法删除空城垛");
            }
            if (!walls.Contains(w))
            {
                return;
            }
            // The matches are gathered into a copy first because RemoveEdge removes from edges,
            // which cannot change while it is being searched.
            List<WallEdge> list = edges.FindAll(x => {
                return x.IsEdge(w);
            });
            for (int i = 0; i < list.Count; i++)
            {
                RemoveEdge(list[i]);
            }
            list.Clear();
            walls.Remove(w);
        }

        /// <summary>
        /// The wall must already be registered, otherwise this throws. Removing it and adding it
        /// again rebuilds its edges against new_pos.
        /// </summary>
        public void ChangWallPos(Wall w, Vector2i old_pos, Vector2i new_pos)
        {
            if (walls.Contains(w))
            {
                DestroyWall(w);
                w.pos = new_pos;
                CreateWall(w);
            }
            else
                throw new ArgumentException("不存在该城垛" + w.pos);
        }

        private void AddEdge(Wall l, Wall r)
        {
            if (BattleSimulator.IsSimulatorActive())
            {
                return;
            }
            // An edge already counts as present when one edge touches both walls, whatever their
            // order.
            if (!edges.Exists(x => { return x.IsEdge(l) && x.IsEdge(r); }))
            {
                GameObject go = Scene.GetPool().Spawn("chengqiang_edge", EdgeRoot).gameObject;
                Vector3 p1 = HexCoordinates.HexToWorld(l.pos.ToVector3i()).XZToWorld();
                Vector3 p2 = HexCoordinates.HexToWorld(r.pos.ToVector3i()).XZToWorld();
                // The edge sits at the midpoint and is turned about Y only, along p2→p1. For
                // p1=(2,0,0) and p2=(0,0,0), it lands at (1,0,0) with angle 0.
                go.transform.position = (p1 + p2) / 2;
                float angle = Quaternion.FromToRotation(Vector3.right, (p1 - p2).normalized).eulerAngles.y;
                go.transform.eulerAngles = new Vector3(0, angle, 0);
                WallEdge edge = NGUITools.AddMissingComponent<WallEdge>(go);
                edge.Init(l, r);
                edges.Add(edge);
            }
        }

        private void RemoveEdge(WallEdge e)
        {
            if (e != null && edges.Contains(e))
            {
                // The object is deactivated before it goes back to the pool, so it disappears at
                // once.
                e.gameObject.SetActive(false);
                Scene.DespawnPoolItem(e.transform);
                edges.Remove(e);
            }
        }

        public bool IsNeighbor(Vector2i pre_pos, Vector2i nxt_pos)
        {
            Vector3i p1 = pre_pos.ToVector3i();
            Vector3i p2 = nxt_pos.ToVector3i();
            Vector3i sub = p1 - p2;
            // A nonzero offset with a distance of at most 1 means the cells are exactly adjacent,
            // and a wall is never its own neighbour.
            if (sub != Vector3i.zero && HexDistances.Distance(p1, p2) <= 1)
            {
                return true;
            }
            return false;
        }
    }
}
