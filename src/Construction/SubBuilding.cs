/*
 * Base component for an object attached to a building: it holds the model, the owning building
 * behavior and a cached transform, and offers virtual hooks for subclasses.
 */
using UnityEngine;

namespace Construction
{
    public class SubBuilding : MonoBehaviour
    {
        public GameObject sub_object;
        public IBuildingBehavior behavior;
        public Transform self;
        /// <summary>
        /// Caches the transform in self, so subclasses that override Awake need to call this base
        /// version.
        /// </summary>
        public virtual void Awake()
        {
            self = transform;
        }

        public virtual void OnClick()
        {

        }

        public virtual void BeginOperate()
        {

        }
        public virtual void EndOperate()
        {
            
        }

        /// <summary>
        /// 用作建筑初始化时的，相关子建筑初始表现
        /// </summary>
        public virtual void Init()
        {

        }

        public void SetParentBehavior(IBuildingBehavior behavior)
        {
            this.behavior = behavior;
        }
    }
}
