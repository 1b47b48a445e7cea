/*
 * Fills an enemy card with a level label and a square icon from a template id. SetInfo uses the id
 * as given. SetMer and SetRein first read the template id from the mercenary or reinforcement
 * config table, then take the same Init path.
 */
using UnityEngine;

public class LogInfoEnemyDialog : MonoBehaviour
{
	public UILabel mCount;

	public UILabel mLevel;

	public UISprite mHead;

	private void Start()
	{
	}

	public void SetInfo(int id)
	{
		this.Init(id);
	}

	public void SetMer(int id)
	{
		string value = GameConfig.GeneralConfig[ConfigTableName.Mercenary_Template][id.ToString()][Mercenary_Template.Template_id];
		this.Init(int.Parse(value));
	}

	public void SetRein(int id)
	{
		string value = GameConfig.GeneralConfig[ConfigTableName.Reinforcemennt_Instance][id.ToString()][Reinforcemennt_Instance.Template_id];
		this.Init(int.Parse(value));
	}

	protected void Init(int id)
	{
		this.mLevel.text = string.Format(I2.Loc.ScriptLocalization.Get("WorldPlanet/Mi/ArmyLevel"), ArmyUtil.GetArmyLevel(id));
		this.mHead.spriteName = ArmyUtil.GetSquareIconName(id, CampBelongType.Camp_Mine, 0);
	}
}
