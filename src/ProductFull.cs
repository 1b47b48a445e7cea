/*
 * Shows or hides a resource-full marker for the building in hole_id on each physics step. The
 * marker is hidden while the building is selected or operating. Otherwise it is shown only when
 * the player's stock of resType has reached its capacity. Nothing changes when the hole holds no
 * building.
 */
using UnityEngine;

public class ProductFull : MonoBehaviour {

	public resource_type resType;
	public int hole_id = 0;
	public UISprite spFull;
    
    

	void FixedUpdate()
	{
		if(Construction.BuildingManager.Instance.Contain(hole_id))
		{
			Construction.BuildingData building = Construction.BuildingManager.Instance.Get(hole_id);
			if(building.behavior.selected || building.IsOperating())
			{
				NGUITools.SetActive(spFull.gameObject,false);
			}else{
				if(resType == resource_type.GOLD)
				{
					bool bFull = DataManager.Instance().Player.Gold >= DataManager.Instance().Player.GoldCapcity;
					NGUITools.SetActive(spFull.gameObject,bFull);
				}
				if(resType == resource_type.WOOD)
				{	
					bool bFull = DataManager.Instance().Player.Wood >= DataManager.Instance().Player.WoodCapcity;
					NGUITools.SetActive(spFull.gameObject,bFull);
				}
				if(resType == resource_type.STONE)
				{
					bool bFull = DataManager.Instance().Player.Stone >= DataManager.Instance().Player.StoneCapcity;
					NGUITools.SetActive(spFull.gameObject,bFull);
				}
			}
		}
	}
	
}
