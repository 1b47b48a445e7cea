/*
 * Shows a gold price and a diamond price and turns each label red when that price exceeds the
 * player's current amount.
 */
using UnityEngine;

public class MercenaryCost : MonoBehaviour {


    public UISprite goldSprite;
    public UISprite diamondSprite;
    public UILabel goldLabel;
    public UILabel diamondLabel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void ShowCost(int gold, int diamond)
    {
        goldLabel.text = gold.ToString();
        // An amount equal to the player's holding counts as affordable and stays white.
        if (gold > DataManager.Instance().Player.Gold)
            goldLabel.color = Color.red;
        else
            goldLabel.color = Color.white;

        diamondLabel.text = diamond.ToString();
        if (diamond > DataManager.Instance().Player.Diamond)
            diamondLabel.color = Color.red;
        else
            diamondLabel.color = Color.white;
    }
}
