/*
 * Represents one mercenary slot. Setting Mecenary_id to a positive id fills the cost icon, cost
 * count and round army icon from the Mercenary_Template and Cost_Type config tables, while any
 * other value blanks them. IsReady copies its flag onto the ready sprite. Awake starts the slot
 * blank and inactive, and TweenIcon passes the object to UITweenerUtil.ShowWindow with a delay.
 */
using UnityEngine;

public class MercenaryItem : MonoBehaviour
{
    public UITexture army_icon;
    public UISprite cost_type;
    public UILabel cost_count;
    public UISprite ready;
    private bool isReady = false;
    private int fightForcePos;
    /// <summary>
    /// Stays -1 unless set in the inspector; Mercenaries matches window events against it.
    /// </summary>
    public int posIndex = -1;
    private int mecenary_id = -1;

    public int FightForcePos
    {
        get
        {
            return fightForcePos;
        }

        set
        {
            fightForcePos = value;
        }
    }

    public int Mecenary_id
    {
        get
        {
            return mecenary_id;
        }
        set
        {
            mecenary_id = value;
            // Zero or negative ids, including the -1 used for empty slots, clear the visuals
            // instead of reading config.
            if (value > 0)
            {
                // The cost type read from the template row is then the key into Cost_Type for the
                // small icon sprite name.
                string costType = GameConfig.GeneralConfig[ConfigTableName.Mercenary_Template][value][Mercenary_Template.Cost_type];
                cost_type.spriteName = GameConfig.GeneralConfig[ConfigTableName.Cost_Type][costType][Cost_Type.Icon_small];
                cost_count.text = GameConfig.GeneralConfig[ConfigTableName.Mercenary_Template][value][Mercenary_Template.Cost_count];
                int template_id = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Mercenary_Template][value][Mercenary_Template.Template_id]);
                // The template id picks the round army icon for the player's own camp, loaded from
                // Resources under the army icon root.
                army_icon.mainTexture = Resources.Load<Texture>(PathConst.ResArmyIconRoot + ArmyUtil.GetRoundIconName(template_id, CampBelongType.Camp_Mine));
            }
            else
            {
                cost_type.spriteName = string.Empty;
                cost_count.text = string.Empty;
                army_icon.mainTexture = null;
            }
        }
    }

    public bool IsReady
    {
        get
        {
            return isReady;
        }

        set
        {
            isReady = value;
            ready.enabled = IsReady;
        }
    }

    public void TweenIcon(float delay)
    {
        UITweenerUtil.ShowWindow(gameObject, delay);
    }

	// Use this for initialization
	void Awake () {
        army_icon.mainTexture = null;
        cost_type.spriteName = string.Empty;
        cost_count.text = string.Empty;
        ready.enabled = false;
        // Slots start inactive until TweenIcon hands the object to UITweenerUtil.ShowWindow.
        gameObject.SetActive(false);
	}
}
