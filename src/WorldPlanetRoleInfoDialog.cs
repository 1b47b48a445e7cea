/*
 * Writes a role's name, level and pk count into three labels, keeping nothing in fields.
 */
using UnityEngine;

public class WorldPlanetRoleInfoDialog : MonoBehaviour
{
	public UILabel mLevel;

	public UILabel mName;

	public UILabel mMedal;

	private void Start()
	{
	}

	public void SetInfo(string name, int level, int pk)
	{
		this.mName.text = name;
		this.mLevel.text = string.Format("{0}", level);
		this.mMedal.text = pk.ToString();
	}
}
