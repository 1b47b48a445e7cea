/*
 * Offers two ways to pick guide targets: a finder that searches a whole subtree and appends
 * matches, and a per-node test for code that walks the nodes itself.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Guide
{
    /// <summary>
    /// 在root下查找引导目标,结果追加到findResult
    /// </summary>
    public interface IGameObjectFinder
    {
        void Find(Transform root, List<Transform> findResult);
    }

    /// <summary>
    /// 逐个节点遍历时判断该节点是否为引导目标
    /// </summary>
    public interface IGameObjectFinderForIteration
    {
        bool isValid(Transform node);
    }
}
