using UnityEngine;

namespace Construction
{
    /// <summary>
    /// The scene side of one building, bound to its BuildingData; the data calls it on every
    /// change of the building's work.
    /// </summary>
    public interface IBuildingBehavior
    {
        GameObject upgrade_tip { get; set; }
        ProgressPanel progressPanel { get; set; }
        bool selected { get; }
        GameObject gameObject { get; }
        BuildingData data { get; set; }

        void Init();
        void SetSelect(bool selected);
        void BeginUpgrade();
        void EndUpgrade();
        void Cancel();
        void BeginConstruct();
        void EndConstruct();
    }
}
