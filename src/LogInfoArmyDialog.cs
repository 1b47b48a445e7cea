/*
 * Shows one army entry in a log dialog. Each assignment to Type or LostType counts one more unit
 * or one more loss and refreshes that label. A new kind also reloads the level text and icon for
 * ID.
 */
using UnityEngine;

public class LogInfoArmyDialog : MonoBehaviour
{

    public enum army_type
    {
        None = 0,
        Own,
        Mer,
        Rein
    }
    public UILabel mArmyCount;
    public UILabel mDeathCount;
    public UILabel mLevel;
    public UITexture mHead;
    [HideInInspector]
	public int  Count;
	[HideInInspector]
    public int ID;
    protected army_type type;
    [HideInInspector]
    public int deathCount;
    protected army_type deathType;

    #region get/set
    /// <summary>
    /// Counts a unit even when the value is unchanged. ID must be set before the first new value,
    /// because Init reads it then.
    /// </summary>
    public army_type Type
    {
        get
        {
            return type;
        }
        set
        {
            if (value != type)
            {
                type = value;

                Init(ID);
            }

            Count++;
            mArmyCount.text = string.Format("{0}", Count);
        }
    }

    public army_type LostType
    {
        get
        {
            return deathType;
        }
        set
        {
            if (value != deathType)
            {
                deathType = value;

                Init(ID);
            }

            deathCount++;
            mDeathCount.text = string.Format("{0}", deathCount);
        }
    }
    #endregion

    /// <summary>
    /// Both label and icon use ID; the cast yields null when the loaded asset is not a Texture.
    /// </summary>
    protected void Init(int id)
    {
        mLevel.text = string.Format(I2.Loc.ScriptLocalization.Get("MajorCity/BuildingLevel"), ArmyUtil.GetArmyLevel(id));
        mHead.mainTexture = UnityEngine.Resources.Load(PathConst.ResArmyIconRoot + ArmyUtil.GetSquareIconName(id, CampBelongType.Camp_Mine, 0)) as Texture;
    }
}
