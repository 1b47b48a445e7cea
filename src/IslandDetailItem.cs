/*
 * Shows one object row: setting ObjectID picks the icon and, for facilities and armies, a
 * localized level text; setting Count writes the amount.
 */
using UnityEngine;

public class IslandDetailItem : MonoBehaviour 
{
	public UISprite Icon;
	public UILabel Num;
	public UILabel Level;

	protected int objectID;
	public int ObjectID 
	{
		get 
		{
			return objectID;
		}
		set 
		{
			objectID = value;
            // The object's icon name gets "_round" appended, so the atlas needs that variant.
            Icon.spriteName = ObjectUtil.GetIconName(objectID) + "_round";
			int reference_id = ObjectUtil.ObjectId2TemplateId(objectID);
			editor_object_type type = ObjectUtil.ObejctId2Type(objectID);
			// Any other object type leaves Level.text as it was.
			if (type == editor_object_type.FACILITY)
			{
				Level.text = string.Format(I2.Loc.ScriptLocalization.Get("MajorCity/BuildingLevel"), TrapUtil.GetLevel(reference_id));
			}
			else if (type == editor_object_type.ARMY)
			{
				Level.text = string.Format(I2.Loc.ScriptLocalization.Get("MajorCity/BuildingLevel"), ArmyUtil.GetArmyLevel(reference_id));
			}
		}
	}

	protected int count;
	public int Count 
	{
		get
		{
			return count;
		}
		set
		{
			count = value;
			// A count of 3 shows "X3".
			Num.text = string.Format("X{0}", Count);
		}
	}
}
