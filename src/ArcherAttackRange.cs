/*
 * Works out which hex cells an archer at a given cell can hit, using a fixed tree of relative hex
 * steps that the constructor builds. Each tree node is one step in dir1, or a two-step hop of dir1
 * then dir2 when dir2 is set, taken from the cell its parent reached. getAttackRegion walks the
 * tree from the source cell and keeps the cells that pass targetAllowAttack. targetAllowAttack
 * searches the same tree for the target, follows parent links back, and rejects the shot when a
 * cell in between has a terrain barrier above the attacker's terrain height. Each walk writes the
 * reached cell into the node's index field, so the tree also serves as shared scratch state, and
 * drawGizmos draws it as yellow gizmo lines.
 */
using UnityEngine;
using System.Collections.Generic;
using PlaneHexMap;

public class ArcherAttackRange
{
	/// <summary>
	/// One step of the range pattern; index holds the cell reached by the most recent walk from
	/// some source and means something only right after such a walk.
	/// </summary>
	public class PathNode {
		public NodeEdgeDir dir1;
		public NodeEdgeDir dir2;
		public int index;
		public PathNode parent;

		public List<PathNode> edges = new List<PathNode>();

		public PathNode(NodeEdgeDir _dir1, NodeEdgeDir _dir2) {
			dir1 = _dir1;
			dir2 = _dir2;
		}
	}

	/// <summary>
	/// Stands for the attacker's own cell: both directions are None, and no method here assigns its
	/// index.
	/// </summary>
	public PathNode mPathRoot = new PathNode(NodeEdgeDir.None, NodeEdgeDir.None);

	public ArcherAttackRange() {
        InitPath();
	}

	/// <summary>
	/// Builds a pattern at most three levels deep, with two-step hops such as Right then RightUp
	/// reaching cells off the six straight lines. Children are visited in the order they are added,
	/// which decides the branch targetSearch finds first when two branches reach the same cell.
	/// </summary>
	protected void InitPath() {

		PathNode pLeft = addPathNode( mPathRoot, NodeEdgeDir.Left, NodeEdgeDir.None);
		PathNode pLeftLeft = addPathNode( pLeft, NodeEdgeDir.Left, NodeEdgeDir.None);
		PathNode pLeftLeftUp = addPathNode( pLeft, NodeEdgeDir.UpLeft, NodeEdgeDir.None);
		addPathNode( pLeftLeft, NodeEdgeDir.Left, NodeEdgeDir.None);
		addPathNode( pLeftLeft, NodeEdgeDir.UpLeft, NodeEdgeDir.None);
		addPathNode( pLeftLeftUp, NodeEdgeDir.UpLeft, NodeEdgeDir.None);

		PathNode pLeftUp = addPathNode( mPathRoot, NodeEdgeDir.UpLeft, NodeEdgeDir.None);
		PathNode pLeftUpUp = addPathNode( pLeftUp, NodeEdgeDir.UpLeft, NodeEdgeDir.None);
		addPathNode( pLeftUpUp, NodeEdgeDir.UpLeft, NodeEdgeDir.None);

		PathNode pRightUp = addPathNode( mPathRoot, NodeEdgeDir.RightUp, NodeEdgeDir.None);
		PathNode pRightUpUpLeft = addPathNode( pRightUp, NodeEdgeDir.UpLeft, NodeEdgeDir.None);
		PathNode pRightUpUpRight = addPathNode( pRightUp, NodeEdgeDir.RightUp, NodeEdgeDir.None);
		addPathNode( pRightUp, NodeEdgeDir.RightUp, NodeEdgeDir.Right);
		addPathNode( pRightUpUpLeft, NodeEdgeDir.UpLeft, NodeEdgeDir.None);
		addPathNode( pRightUpUpRight, NodeEdgeDir.UpLeft, NodeEdgeDir.None);
		addPathNode( pRightUpUpRight, NodeEdgeDir.RightUp, NodeEdgeDir.None);

		PathNode pRight = addPathNode( mPathRoot, NodeEdgeDir.Right, NodeEdgeDir.None);
		PathNode pRightRight = addPathNode( pRight, NodeEdgeDir.Right, NodeEdgeDir.None);
		addPathNode( pRightRight, NodeEdgeDir.Right, NodeEdgeDir.None);
		addPathNode( pRightRight, NodeEdgeDir.DownRight, NodeEdgeDir.None);
		addPathNode( pRight, NodeEdgeDir.Right, NodeEdgeDir.RightUp);

		PathNode pRightDown = addPathNode( pRight, NodeEdgeDir.DownRight, NodeEdgeDir.None);
		addPathNode( pRightDown, NodeEdgeDir.DownRight, NodeEdgeDir.None);

		PathNode pRightDown_ = addPathNode( mPathRoot, NodeEdgeDir.DownRight, NodeEdgeDir.None);
		PathNode pRightDownDown_ = addPathNode( pRightDown_, NodeEdgeDir.DownRight, NodeEdgeDir.None);
		addPathNode( pRightDownDown_, NodeEdgeDir.DownRight, NodeEdgeDir.None);

		PathNode pLeftDown = addPathNode( mPathRoot, NodeEdgeDir.LeftDown, NodeEdgeDir.None);
		PathNode pLeftDownDown = addPathNode( pLeftDown, NodeEdgeDir.LeftDown, NodeEdgeDir.None);
		addPathNode( pLeftDownDown, NodeEdgeDir.LeftDown, NodeEdgeDir.None);
		addPathNode( pLeftDownDown, NodeEdgeDir.DownRight, NodeEdgeDir.None);

		PathNode pLeftDownDownRight = addPathNode( pLeftDown, NodeEdgeDir.DownRight, NodeEdgeDir.None);
		addPathNode( pLeftDownDownRight, NodeEdgeDir.DownRight, NodeEdgeDir.None);

		addPathNode( pLeftDown, NodeEdgeDir.LeftDown, NodeEdgeDir.Left);

		addPathNode( mPathRoot, NodeEdgeDir.Right, NodeEdgeDir.RightUp);
		addPathNode( mPathRoot, NodeEdgeDir.Left, NodeEdgeDir.LeftDown);
	}



	/// <summary>
	/// Links the child both ways: the parent pointer serves targetPathSearch's walk back up, and
	/// the edges list serves the downward walks.
	/// </summary>
	protected PathNode addPathNode(PathNode nodeParent, NodeEdgeDir dir1, NodeEdgeDir dir2 = NodeEdgeDir.None) {
		PathNode ptChild = new PathNode( dir1, dir2 );
		ptChild.parent = nodeParent;
		nodeParent.edges.Add( ptChild );

		return ptChild;
	}

	public void drawGizmos(int index) {
		HexNode hnNode = WorldUtil.GetHexNode(index);
		if (hnNode == null) {
			return;
		}
		Gizmos.color = Color.yellow;
		drawGizmos( hnNode, mPathRoot );
	}

	protected void drawGizmos(HexNode hnNode, PathNode node) {
		// A node with no children ends the recursion and draws nothing.
		if( 0 == node.edges.Count ) {
			return;
		}
		// Lines are drawn at height 10, with the cell's 2D world x and y mapped to Unity's x and
		// z.
		Vector3 pos = new Vector3( hnNode.GetWorldPos().x, 10, hnNode.GetWorldPos().y );
		foreach(var edge in node.edges) {
			if (edge.dir1 != NodeEdgeDir.None && edge.dir2 == NodeEdgeDir.None) {
				HexNode hexNode = WorldUtil.GetHexNode(hnNode.Index(), edge.dir1);
				// A step off the map skips this child together with everything below it.
				if (hexNode == null) {
					continue;
				}
				Vector3 posNeigh = new Vector3(hexNode.GetWorldPos().x, 10.0f, hexNode.GetWorldPos().y);
				Gizmos.DrawLine( pos, posNeigh);
				drawGizmos( hexNode, edge );
			} else if (edge.dir1 != NodeEdgeDir.None && edge.dir2 != NodeEdgeDir.None) {
				HexNode hexNode = WorldUtil.GetHexNode(hnNode.Index(), edge.dir1);
				if (hexNode == null) {
					continue;
				}
				HexNode hexNodeNext = WorldUtil.GetHexNode(hexNode.Index(), edge.dir2);
				if (hexNodeNext == null) {
					continue;
				}
				Vector3 posNeighNext = new Vector3(hexNodeNext.GetWorldPos().x, 10.0f, hexNodeNext.GetWorldPos().y);
				Gizmos.DrawLine( pos, posNeighNext);
				drawGizmos( hexNodeNext, edge );
			}
		}
	}

	/// <summary>
	/// Returns an empty list when the source cell does not exist.
	/// </summary>
	public List<int> getAttackRegion(int iSource) {
		List<int> region = new List<int>();
		HexNode hnNode = WorldUtil.GetHexNode(iSource);
		if (hnNode == null) {
			return region;
		}
		getAttackRegion (iSource, hnNode, mPathRoot, ref region);
		return region;
	}

	protected void getAttackRegion(int iSource, HexNode hnNode, PathNode parent, ref List<int> region) {
		if (0 == parent.edges.Count) {
			return;
		}
		foreach (var edge in parent.edges) {
			if (edge.dir1 != NodeEdgeDir.None && edge.dir2 == NodeEdgeDir.None) {
				HexNode hexNode = WorldUtil.GetHexNode(hnNode.Index(), edge.dir1);
				if (hexNode == null) {
					continue;
				}
				// Cached for parent-link walks. targetAllowAttack below reruns targetSearch from
				// the root, which writes the same values again because the source is the same.
				edge.index = hexNode.Index();
				if (targetAllowAttack(iSource, edge.index)) {
					region.Add(edge.index);
				}
				// Recurses even when this cell was rejected, so cells beyond a blocked one are
				// still tested on their own sight line.
				getAttackRegion (iSource, hexNode, edge, ref region);
			} else if (edge.dir1 != NodeEdgeDir.None && edge.dir2 != NodeEdgeDir.None) {
				HexNode hexNode = WorldUtil.GetHexNode(hnNode.Index(), edge.dir1);
				if (hexNode == null) {
					continue;
				}
				HexNode hexNodeNext = WorldUtil.GetHexNode(hexNode.Index(), edge.dir2);
				if (hexNodeNext == null) {
					continue;
				}
				edge.index = hexNodeNext.Index();
				if (targetAllowAttack(iSource, edge.index)) {
					region.Add(edge.index);
				}
				getAttackRegion (iSource, hexNodeNext, edge, ref region);
			}	
		}
	}

	/// <summary>
	/// True when some branch of the pattern reaches the target from iSource and no cell strictly
	/// between them is taller than the attacker's terrain allows.
	/// </summary>
	public bool targetAllowAttack(int iSource, int iTarget) {
		HexNode hnNode = WorldUtil.GetHexNode(iSource);
		if (hnNode == null) {
			return false;
		}

        //search the key-node of the target
        PathNode targetNode = this.targetSearch(iTarget, hnNode, this.mPathRoot);
        if (targetNode == null) {
			return false;
		}

        //get all nodes's path from attacker to target
        var result = this.targetPathSearch(iSource, targetNode);
        if (result.Count <= 1)
        {
            // target node is attacker node
            return false;
        }
        // After the reversal in targetPathSearch, the first entry comes from the root and the last
        // is the target. Dropping both leaves only the cells in between, which is none for a
        // one-step target.
        result.RemoveAt(0);
        result.RemoveAt(result.Count - 1);

        float attackerHeight = getTerrainHeight(hnNode.terrainType());

        for (int i = 0; i < result.Count; ++i)
        {
            var ind = result[i];
            HexNode nodeTmp = WorldUtil.GetHexNode(ind);
            if (nodeTmp == null)
            {
                // A missing cell puts no barrier in the way.
                continue;
            }
            float nodeTerrainBarrier = getTerrainBarrier(nodeTmp.terrainType());
            // A barrier equal to the attacker's height does not block: with height 2, a barrier of
            // 2 passes and a barrier of 3 returns false.
            if (nodeTerrainBarrier > attackerHeight)
            {
                return false;
            }
        }
        
		return true;
	}

    /// <summary>
    /// Relies on targetSearch having just written index along the chain from targetNode upward. It
    /// collects indexes target-first up to the root, whose parent is null, then reverses them; for
    /// example a target at Left, Left gives the root's entry, then the Left cell, then the target.
    /// </summary>
    protected List<int> targetPathSearch(int iSource, PathNode targetNode)
    {
        List<int> path = new List<int>();
        int targetIndex = -1;
        do {
            targetIndex = targetNode.index;
            path.Add(targetIndex);
            targetNode = targetNode.parent;
        }while(targetNode != null && targetIndex != iSource);
        path.Reverse();
        return path;
    }

    /// <summary>
    /// Depth-first and pre-order: a node's own cell is compared before its children are searched,
    /// and the first match in insertion order is returned, so the sight line tested is that of the
    /// earliest branch. Returns null when no branch reaches iTarget.
    /// </summary>
    protected PathNode targetSearch(int iTarget, HexNode hnNode, PathNode root)
    {
		if (root.edges.Count == 0) {
			return null;
		}
		foreach (var edge in root.edges) {
			if (edge.dir1 != NodeEdgeDir.None && edge.dir2 == NodeEdgeDir.None) {
                HexNode hexNode = WorldUtil.GetHexNode(hnNode.Index(), edge.dir1);
                if (hexNode == null) {
                    continue;
                }
                edge.index = hexNode.Index();
                if (hexNode.Index() == iTarget)
                {
                    return edge;
                }
                var node = targetSearch (iTarget, hexNode, edge);
                if (node!=null)
                {
                    return node;
                }
			} else if (edge.dir1 != NodeEdgeDir.None && edge.dir2 != NodeEdgeDir.None) {
				HexNode hexNode = WorldUtil.GetHexNode(hnNode.Index(), edge.dir1);
				if (hexNode == null) {
					continue;
				}
				HexNode hexNodeNext = WorldUtil.GetHexNode(hexNode.Index(), edge.dir2);
				if (hexNodeNext == null) {
					continue;
				}
				edge.index = hexNodeNext.Index();
                if (hexNodeNext.Index() == iTarget)
                {
                    return edge;
                }
                var node = targetSearch (iTarget, hexNodeNext, edge);  
                if (node != null)
                {
                    return node;
                }
			}	
		}
        return null;
	}

	/// <summary>
	/// TRAVERSE terrain never blocks; other types read their barrier from Terrain_Template.
	/// </summary>
	public static float getTerrainBarrier(terrain_type tType) {
		if (tType == terrain_type.TRAVERSE) {
			return 0;
		}
		return Terrain_Template.GetBarrier((int)tType);
	}

	/// <summary>
	/// TRAVERSE gives height 0, so an attacker standing there is blocked by any positive barrier.
	/// </summary>
	public static float getTerrainHeight(terrain_type tType) {
		if (tType == terrain_type.TRAVERSE) {
			return 0;
		}
		return Terrain_Template.GetHeight((int)tType);
	}
}
