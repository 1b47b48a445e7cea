/*
 * Info button inside a construction model: decodes the parent model's object id into a type and
 * template id, then opens building details or the army view. Models of other types, or no parent
 * model, do nothing.
 */
using Construction;
using UnityEngine;
public class InfoPanel : MonoBehaviour {

	public void OnClickInfo()
	{
		ConstructionModel construct_model = transform.GetComponentInParent<ConstructionModel>();
		if (construct_model != null)
		{
			int objId = construct_model.ObjectId;
			int templateid = ObjectUtil.ObjectId2TemplateId(objId);
			if(ObjectUtil.ObejctId2Type(objId) == editor_object_type.BUILDING) {
				BuildingDetailWindow.GetWindow().ShowDetail(templateid);
			}
			else if( ObjectUtil.ObejctId2Type(objId) == editor_object_type.ARMY) {
				// 军队

				CArmyType eArmy = ArmyUtil.GetArmyType(templateid);
				int level = ArmyUtil.GetArmyLevel(templateid);
				ScienceSys.ShowArmy((ResearchType)eArmy, level, CampBelongType.Camp_Mine, delegate()
				{
				}, delegate()
				{
				}, 0);
			}
		}
	}

}
