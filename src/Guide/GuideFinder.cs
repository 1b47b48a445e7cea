/*
 * Looks up scene objects for guide handlers. Find checks its arguments, makes a new result list
 * and hands the search to an IGameObjectFinder strategy. FindByName relies on Unity's global
 * GameObject.Find. GetGameObjectFromUIRoot combines Find with a recursive name match under the
 * NGUI root. Strategies either collect every component of a type, or walk the hierarchy and test
 * each node with an IGameObjectFinderForIteration predicate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Guide
{
    public class Finder
    {
        public static void Find(Transform root, out List<Transform> findResult, IGameObjectFinder finder)
        {
            if (null == root)
            {
                // When either argument is null, an exception is thrown before findResult is
                // assigned.
                throw new Exception("Guide Finder root can not be null");
            }

            if (null == finder)
            {
                throw new Exception("Guide Finder finder can not be null");
            }

            findResult = new List<Transform>();
            finder.Find(root, findResult);
        }

        public static void FindByName(string name, out List<Transform> findResult)
        {
            // GameObject.Find returns only active objects. The result list holds at most one
            // entry.
            var go = GameObject.Find(name);

            findResult = new List<Transform>();
            if (null != go)
            {
                findResult.Add(go.transform);
            }
        }

        public static GameObject GetGameObjectFromUIRoot(string name) {
            Transform root = NGUITools.GetUIRoot().transform;
            List<Transform> findBuilding;

            // Returns the first descendant of the UI root with an exactly matching name, in
            // depth-first order. The root itself is not tested.
            Finder.Find(root, out findBuilding, new GameObjectFinderByIteration(new FinderForIterationByName(name)));
            if (findBuilding.Count > 0)
            {
                return findBuilding[0].gameObject;
            }
            return null;
        }
    }

    public class GameObjectFinderByComponent<T> : IGameObjectFinder where T : Component
    {
        public void Find(Transform root, List<Transform> findResult)
        {
            // Uses the default GetComponentsInChildren, which includes root itself and skips
            // inactive objects.
            var compos = root.GetComponentsInChildren<T>();
            foreach (var compo in compos)
            {
                findResult.Add(compo.transform);
            }
        }
    }

    public class GameObjectFinderByIteration : IGameObjectFinder
    {
        private IGameObjectFinderForIteration finderForIteration;
        public GameObjectFinderByIteration(IGameObjectFinderForIteration finderForIteration)
        {
            this.finderForIteration = finderForIteration;
        }

        public void Find(Transform root, List<Transform> findResult)
        {
            // GetChild covers inactive children as well, so this walk can also match objects that
            // are hidden.
            var childCount = root.childCount;
            for (int i = 0; i < childCount; i++)
            {
                var child = root.GetChild(i);
                // Nodes are tested in pre-order: each child comes before its own descendants. For
                // root→A(→A1) and root→B, the order is A, A1, B, so a match in A1 comes before one
                // in B.
                if (finderForIteration.isValid(child))
                {
                    findResult.Add(child);
                }

                Find(child, findResult);
            }
        }
    }

    public class FinderForIterationByName : IGameObjectFinderForIteration
    {
        protected readonly string Name;
        public FinderForIterationByName(string name)
        {
            Name = name;
        }
        public bool isValid(Transform node)
        {
            // String.Equals here is an ordinal comparison, so the match is exact and
            // case-sensitive.
            return node.gameObject.name.Equals(Name);
        }
    }
}
