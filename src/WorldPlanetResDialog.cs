/*
 * Shows gold, wood, stone and diamond amounts, with bars for gold, wood and stone.
 */
using UnityEngine;

public class WorldPlanetResDialog : MonoBehaviour
{
	public UILabel mGold;

	public UILabel mWood;

	public UILabel mStone;

	public UILabel mDiamond;

	public UISlider mGoldPro;

	public UISlider mWoodPro;

	public UISlider mStonePro;

	private void Start()
	{
	}

	public void SetRes(int gold, int wood, int stone, int diamond)
	{
		this.mGold.text = gold.ToString();
		this.mWood.text = wood.ToString();
		this.mStone.text = stone.ToString();
		this.mDiamond.text = diamond.ToString();
		// Each bar is scaled against a fixed 500000; for example, 250000 gold gives 0.5. The
		// diamond amount has no bar.
		this.mGoldPro.value = (float)gold / 500000f;
		this.mWoodPro.value = (float)wood / 500000f;
		this.mStonePro.value = (float)stone / 500000f;
	}
}
