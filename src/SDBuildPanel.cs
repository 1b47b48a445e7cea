/*
 * Sets its label to a localised upgrade notice. When clicked, it opens the science screen matching
 * the building it sits under.
 */
using UnityEngine;
using Construction;
using GameConfigs;

public class SDBuildPanel : MonoBehaviour
{
    public UILabel lab;

    void Start()
    {
        lab.text = I2.Loc.ScriptLocalization.Get("Science/UpgradeNotice");
    }

    /// <summary>
    /// NGUI sends OnClick here. Nothing happens when there is no BuildingBehavior parent, or when
    /// the building is any other type.
    /// </summary>
    void OnClick()
    {
        var building = this.GetComponentInParent<BuildingBehavior>();

        if (building != null)
        {
            if (building.data.type == building_type.TUSHUGUAN)
            {
                ScienceSys.CreateTuShuGuan();
            }
            else if (building.data.type == building_type.ZHANZHENGXUEYUAN)
            {
                ScienceSys.CreateDlg();
            }
        }
    }
}
