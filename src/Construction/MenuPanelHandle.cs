/*
 * Owns one lazily created MenuPanel and keeps it in sync with the city selection. UpdateMenuPanel
 * attaches the panel to the selected model and shows it for a building that is not
 * ReadyToConstruct; otherwise it hides the panel. StartListenEvent subscribes that refresh to
 * building, science and recruit events, and CancelListenEvent removes the same set. The private
 * overloads only drop the event arguments.
 */
using System;
using UnityEngine;

namespace Construction
{
	public class MenuPanelHandle
	{
		/// <summary>
		/// 菜单panel
		/// </summary>
		private MenuPanel _panel;

		public MenuPanel Panel
		{
			get
			{
				// Unity's overloaded == also treats a destroyed panel as null, so a new instance
				// is made after destruction.
				if(null == _panel)
				{
					var prefab = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(PathConst.GetMenuPanel())) as GameObject;
					_panel = prefab.GetComponent<MenuPanel>();

				}
				return _panel;
			}
		}

		public void UpdateMenuPanel()
		{
			ConstructionModel selectModel = NewMajorCity.Instance.SelectedModel;
			if(null != selectModel && ObjectUtil.ObejctId2Type(selectModel.ObjectId) == editor_object_type.BUILDING && !selectModel.ReadyToConstruct)
			{
				// Reparenting and then zeroing localPosition centres the panel on the model.
				Panel.transform.parent = selectModel.transform;
				Panel.transform.localPosition = Vector3.zero;
				Panel.ShowPanel(selectModel.InstanceId);
			}
			else
			{
				Panel.HidePanel();
			}
		}

		public void StartListenEvent()
		{
			// C# events keep duplicates, so calling this twice without CancelListenEvent doubles
			// each += handler.
			BuildingUpgrade.AfterToServer += UpdateMenuPanel;
			
			BuildingConstruct.AfterToServer += UpdateMenuPanel;
			BuildingFinish.AddListener(UpdateMenuPanel);
			BuildingSpeedup.AfterToServer += UpdateMenuPanel;
			BuildingCancel.AfterToServer += UpdateMenuPanel;

			ScienceSys.Instance().OnKeyanBegin += UpdateMenuPanel;
			ScienceSys.Instance().OnTushuguanBegin += UpdateMenuPanel;

			ScienceSys.Instance().OnKeyanEnd += UpdateMenuPanel;
			ScienceSys.Instance().OnTushuguanEnd += UpdateMenuPanel;

			RecruitSystem.RecruitManager.Instance.OnBeginRecruit += UpdateMenuPanel;
			RecruitSystem.RecruitManager.Instance.OnCancelRecruit += UpdateMenuPanel;
			RecruitSystem.RecruitManager.Instance.OnFinishRecruit += UpdateMenuPanel;
		}

		public void CancelListenEvent()
		{
			BuildingUpgrade.AfterToServer -= UpdateMenuPanel;
			
			BuildingConstruct.AfterToServer -= UpdateMenuPanel;
			BuildingFinish.RemoveListener(UpdateMenuPanel);
			BuildingSpeedup.AfterToServer -= UpdateMenuPanel;
			BuildingCancel.AfterToServer -= UpdateMenuPanel;

			ScienceSys.Instance().OnKeyanBegin -= UpdateMenuPanel;
			ScienceSys.Instance().OnTushuguanBegin -= UpdateMenuPanel;

			ScienceSys.Instance().OnKeyanEnd -= UpdateMenuPanel;
			ScienceSys.Instance().OnTushuguanEnd -= UpdateMenuPanel;

			RecruitSystem.RecruitManager.Instance.OnBeginRecruit -=  UpdateMenuPanel;
			RecruitSystem.RecruitManager.Instance.OnCancelRecruit -=  UpdateMenuPanel;
			RecruitSystem.RecruitManager.Instance.OnFinishRecruit -=  UpdateMenuPanel;
		}

		private void UpdateMenuPanel(int instanceId, bool upgrade)
		{
			// The arguments are ignored; the refresh reads the current selection.
			UpdateMenuPanel();
		}
		
		private void UpdateMenuPanel(int instanceId)
		{
			UpdateMenuPanel();
		}
	}
}
