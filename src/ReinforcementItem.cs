/*
 * Shows one reinforcement entry: setting Reinforcement_id loads the friend name and army icon from
 * the config table and marks the entry ready.
 */
using UnityEngine;

public class ReinforcementItem : MonoBehaviour {

	public UITexture army_icon;

	public UILabel rein_name;

	public UISprite ready_mark;

	private bool isReady;
    //Friend_instance 的ID
    private int reinforcement_id = -1;

    //Friend_instance 的ID
    public int Reinforcement_id
    {
        get
        {
            return reinforcement_id;
        }
        set
        {
            reinforcement_id = value;
            // A negative id clears the icon and forces not-ready, but the name label keeps its old
            // text.
            if (value < 0)
            {
                army_icon.mainTexture = null;
                IsReady = false;
                return;
            }
            rein_name.text = GameConfig.GeneralConfig[ConfigTableName.Reinforcemennt_Instance][reinforcement_id.ToString()][Reinforcemennt_Instance.Friend_name];
            // The config row stores the army template id as text, so it is parsed before the icon
            // path is built.
            int armyid = int.Parse( GameConfig.GeneralConfig[ConfigTableName.Reinforcemennt_Instance][reinforcement_id.ToString()][Reinforcemennt_Instance.Template_id]);
			army_icon.mainTexture = Resources.Load<Texture>(PathConst.ResArmyIconRoot + ArmyUtil.GetRoundIconName(armyid,CampBelongType.Camp_Mine) );

            IsReady = true;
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
            // Only a positive id lets the flag and the mark change. For id 0 the setter above
            // still loads row "0", yet IsReady stays false and ready_mark is left as it was.
            if(reinforcement_id > 0)
            {
                ready_mark.enabled = value;
                isReady = value;
            }
            else
            {
                isReady = false;
            }
		}
	}
    void Awake()
    {
		army_icon.mainTexture = null;
		rein_name.text = string.Empty;
    }
}
