/*
 * Carries flags to hide loading and UI, plus the attacking and defending force lists, into the
 * next scene.
 */
using System.Collections.Generic;
using Construction;

namespace Guide
{
    /// <summary>
    /// 引导进入下一个场景时带过去的数据
    /// </summary>
    public class GuideData
    {
        public bool hide_loading;
        public bool hide_ui;
        public List<ForceObject> attackers = new List<ForceObject>();
        public List<ForceObject> defenders = new List<ForceObject>();
    }
}
