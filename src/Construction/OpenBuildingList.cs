/*
 * Click handler: cancels any pending placement through BuildingHelp, then opens the building list
 * panel.
 */
using UnityEngine;

namespace Construction
{
    /// <summary>
    /// 打开建造面板
    /// </summary>
	public class OpenBuildingList : MonoBehaviour
	{
		public void OnClick()
		{
			BuildingHelp.Instance.CancelToBuild();
			Construction.BuildingList.Instance.ShowPanel();
		}
	}
}
