/*
 * Runs the confirm and cancel buttons for placing a new building model. Each frame, Update asks
 * ConstructionExclusion whether the model may settle at its grid cell, and greys out and disables
 * confirm if it may not. Confirming leaves constructing mode and removes the preview model, then
 * requests construction of the model's building type at that cell.
 */
using UnityEngine;
using Construction;

public class ConstructPanel : MonoBehaviour {
	public	ConstructionModel 	model;
	public	BaseButton 			cancel;
	public	BaseButton 			ok;
	private UISprite 			okSprite;

	private bool				ok_enable = false;

	void Awake()
	{
		okSprite = ok.GetComponent<UISprite>();; 
	}

	public void CancelConstruct()
	{
		BuildingHelp.Instance.CancelToBuild();
	}

	public void CofirmConstruct()
	{
		if(!ok_enable)	return;
		DestroyModel();
		int templateId = ObjectUtil.ObjectId2TemplateId(model.ObjectId);
		int type = BuildingConfig.BuildingId2Type( templateId );
		BuildingConstruct.RequestConstruct( type , model.GridXY);
	}

	void DestroyModel()
	{
		NewMajorCity.Instance.ConstructingMode = false;
		ConstructionManager.Instance.RemovePlayerModel(model.InstanceId);
	}

	void Update()
	{
		MutexType isMutex = (MutexType)ConstructionExclusion.MaySettle(model.ObjectId,model.GridXY,model,null);
		if(isMutex == MutexType.NoMutex)
		{
			okSprite.color = NGUIColor.Normal;
			ok_enable = true;
		}
		else
		{
			okSprite.color = NGUIColor.Disable;
			ok_enable = false;
		}
	}
}
