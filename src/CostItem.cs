/*
 * Represents one cost row. SetData takes the small icon for a resource type from the Cost_Type
 * table and shows the amount beside it.
 */
using UnityEngine;

public class CostItem : MonoBehaviour {

	public UISprite costType;
	public UILabel costAmount;

	public void SetData(resource_type res, int amount){
		costType.spriteName = GameConfig.GeneralConfig[ConfigTableName.Cost_Type] [((int)res).ToString()][Cost_Type.Icon_small];
		costAmount.text = amount.ToString();
	}
}
