/*
 * Connects building lifecycle events to the garrison, barrack and production systems through a
 * singleton that is created on first use. RegisteEvent subscribes the city's pre-select and select
 * hooks, plus handlers on the finish, speed-up, cancel, instant-build and upgrade events.
 * DeregisterEvent removes exactly the same set of handlers, so any change to one method has to be
 * mirrored in the other. Each `+=` subscription adds one more delegate, so calling RegisteEvent
 * twice without deregistering in between makes those handlers run twice per event.
 */
namespace Construction{
	using UnityEngine;
    using System.Collections.Generic;
    using RecruitSystem;

	public class BuildingEventManager
	{
		/// <summary>
		/// Created on the first read of Instance and kept for the lifetime of the program.
		/// </summary>
		private static BuildingEventManager instance = null;
		public static BuildingEventManager Instance 
		{
			get
			{
				if (instance == null)
				{
                    instance = new BuildingEventManager();
				}
				return instance;
			}
		}
		
		public void RegisteEvent()
		{
			NewMajorCity.Instance.pre_select_event.Add(Singleton<ProductSys>.Instance.PreSelect);
            NewMajorCity.Instance.select_event.Add(BuildingHelp.Instance.Select);

            BuildingFinish.AddListener(GarrisonManager.Instance.HandleBuildComplete);
            BuildingSpeedup.AfterToServer += GarrisonManager.Instance.HandleBuildComplete;
            BuildingFinish.AddListener(BarrackManager.Instance.HandleBuildComplete);
            BuildingSpeedup.AfterToServer += BarrackManager.Instance.HandleBuildComplete;

            BuildingFinish.AddListener(Singleton<ProductSys>.Instance.UpdateProduct);
            BuildingCancel.AfterToServer += Singleton<ProductSys>.Instance.UpdateProduct;
            BuildingSpeedup.AfterToServer += Singleton<ProductSys>.Instance.UpdateProduct;
            // For instant builds and upgrades, ReceiveProduce sits on the BeforeToServer side so
            // it runs ahead of the request, while UpdateProduct sits on AfterToServer and runs
            // once the request has gone through.
            BuildingAtOnce.BeforeToServer += Singleton<ProductSys>.Instance.ReceiveProduce;
            BuildingAtOnce.AfterToServer += Singleton<ProductSys>.Instance.UpdateProduct;

            BuildingUpgrade.BeforeToServer += Singleton<ProductSys>.Instance.ReceiveProduce;
		}

		public void DeregisterEvent()
		{
            // Only the city's selection hooks are guarded, because NewMajorCity.Instance may
            // already be null here. The static building events below are unsubscribed regardless.
            if (null != NewMajorCity.Instance)
            {
                NewMajorCity.Instance.pre_select_event.Remove(Singleton<ProductSys>.Instance.PreSelect);

				NewMajorCity.Instance.select_event.Remove(BuildingHelp.Instance.Select);
			}
            
            // Removing a handler with `-=` that was never added does nothing for a C# event, so
            // DeregisterEvent does not depend on RegisteEvent having run first.
            BuildingFinish.RemoveListener(GarrisonManager.Instance.HandleBuildComplete);
            BuildingSpeedup.AfterToServer -= GarrisonManager.Instance.HandleBuildComplete;
            BuildingFinish.RemoveListener(BarrackManager.Instance.HandleBuildComplete);
            BuildingSpeedup.AfterToServer -= BarrackManager.Instance.HandleBuildComplete;

            BuildingFinish.RemoveListener(Singleton<ProductSys>.Instance.UpdateProduct);
            BuildingCancel.AfterToServer -= Singleton<ProductSys>.Instance.UpdateProduct;
            BuildingSpeedup.AfterToServer -= Singleton<ProductSys>.Instance.UpdateProduct;
            BuildingAtOnce.BeforeToServer -= Singleton<ProductSys>.Instance.ReceiveProduce;
            BuildingAtOnce.AfterToServer -= Singleton<ProductSys>.Instance.UpdateProduct;
            
            BuildingUpgrade.BeforeToServer -= Singleton<ProductSys>.Instance.ReceiveProduce;
        }
	}
}
