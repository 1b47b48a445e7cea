/*
 * Builds the temporary guide task that leads the player from one scene to another. The constructor
 * turns SceneManager's scene name list into graph nodes, one per index. It adds two directed edges
 * between "NewMajorCity" and "WorldPlanet", each labelled with the name its guide will use.
 * MakeGoSceneGuide runs an A* search between two scene indices. It rebuilds the go-scene task with
 * one chained guide for each edge on the path found.
 */
using HoneyComb;
using System.Collections.Generic;
using System;

namespace Guide
{
    public class GoSceneEdge : GraphEdge
    {
        public string name = string.Empty;
        public GoSceneEdge(int from, int to, string name)
            : base(from, to)
        {
            this.name = name;
        }
    }
    /// <summary>
    /// 镜像玩家切换场景的指引任务，动态生成，临时性的，不用于数据存储
    /// 使用时会重新清空原来的任务，再创建一遍
    /// </summary>
    public class GuideGoScene
    {
        /// <summary>
        /// Node IDs equal positions in sceneNameList, so path indices can be mapped straight back
        /// to scene names.
        /// </summary>
        GraphSparse Graph = new GraphSparse(true);
        
        public GuideGoScene()
        {
            for (int i = 0; i < Singleton<SceneManager>.Instance.sceneNameList.Count; i++ )
            {
                var node = new GraphNode(i);
                Graph.AddNode(node);
            }

            // Each direction is added as its own edge with its own label, so going to the world
            // and returning to the city produce different guide names.
            Graph.AddEdge(new GoSceneEdge(Singleton<SceneManager>.Instance.sceneNameList.FindIndex(o => o.Equals("NewMajorCity")),
                                            Singleton<SceneManager>.Instance.sceneNameList.FindIndex(o => o.Equals("WorldPlanet")),
                                            "ToWorld"));

            Graph.AddEdge(new GoSceneEdge(Singleton<SceneManager>.Instance.sceneNameList.FindIndex(o => o.Equals("WorldPlanet")),
                                Singleton<SceneManager>.Instance.sceneNameList.FindIndex(o => o.Equals("NewMajorCity")),
                                "ToMajorCity"));
        }

        public bool MakeGoSceneGuide(int from, int to)
        {
            var task = Singleton<GuideManager>.Instance.GetGoSceneTask();

            // Any earlier guides are removed first, so a failed search leaves the task empty.
            task.Guides.Clear();
            task.Fini();

            Graph_SearchAStar.EdgeCostHandler handler = new Graph_SearchAStar.EdgeCostHandler(Search);
            // Search gives every edge a cost of 1, so the path found is the one with the fewest
            // scene changes.
            Graph_SearchAStar search = new Graph_SearchAStar(Graph, handler, from, to);

            if (!search.Found())
            {
                return false;
            }

            List<int> path = search.GetPathToTarget();

            Guide prev = null;
            // A path of n scenes gives n-1 guides, one per edge. The trivial path from a scene to
            // itself gives none.
            for (int i = 0; i < path.Count-1; i++)
            {
                // IDs follow on from the task ID. With path [city, world], a single guide
                // task.ID+1 is made, with SceneID "NewMajorCity" and Name "ToWorld".
                uint id = task.ID + (uint)i + 1;
                var g = new Guide(id);
                g.TaskID = task.ID;
                task.Guides[id] = g;
                
                if (prev != null)
                {
                    // Each new guide is linked after the previous one, so they run in path order.
                    prev.InsertAfter(g, true);
                }
                prev = g;
                g.SceneID = Singleton<SceneManager>.Instance.sceneNameList[path[i]];
                var edge = Graph.GetEdge(path[i], path[i + 1]) as GoSceneEdge;
                g.Name = edge.name;
            }

            // Fini is called again so the task handles the newly added guides.
            task.Fini();
            return true;
        }

        public static float Search(ref GraphEdge edge, ref GraphSparse sparse, float cur)
        {
            return 1f;
        }
    }
}
