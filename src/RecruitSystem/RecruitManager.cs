/*
 * Coordinates every recruit action on a barrack hole: start, change, speed up, cancel, forced
 * finish, and the one-key versions of start and speedup. Each public method looks up the Barrack
 * through BarrackManager, may show a confirm or diamond dialog, then calls a private Request
 * method with a callback that updates the barrack and raises OnBeginRecruit, OnCancelRecruit or
 * OnFinishRecruit. Every Request method runs that callback before it sends the Thrift call, so
 * local state changes at once. The async response then at most adjusts diamonds and gold,
 * refreshes the resource bar, logs diamond use or plays a gold animation. A recruit_exception in
 * any response goes to HandleException.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using I2.Loc;

namespace RecruitSystem
{
	public class RecruitManager
	{
        /// <summary>
        /// Created lazily on the first read of Instance and reused after that.
        /// </summary>
        private static RecruitManager instance = null;
        public static RecruitManager Instance
        {
            get 
            {
                if (instance == null)
                    instance = new RecruitManager();
                return instance;
            }
        }

        /// <summary>
        /// All three events carry the hole_id of the affected barrack; Change raises OnBeginRecruit
        /// too, since there is no separate change event.
        /// </summary>
        public event OnVoidHandler<int> OnBeginRecruit;
        public event OnVoidHandler<int> OnCancelRecruit;
        public event OnVoidHandler<int> OnFinishRecruit;

        /// <summary>
        /// The barrack is fetched before the request so the callback can close over it;
        /// barrack.Recruit and the event run before the server is contacted.
        /// </summary>
        public void Recruit(int hole_id,army_type type)
        {
            Barrack barrack = BarrackManager.Instance.Get(hole_id);
            RequestRecruit(hole_id,type,() => {
                barrack.Recruit(type);
                if(OnBeginRecruit!=null)
                    OnBeginRecruit(hole_id);
            } );
        }

        public void Change(int hole_id, army_type type)
        {
            Barrack barrack = BarrackManager.Instance.Get(hole_id);
            RequestChangeRecruit(hole_id,type,()=>{
                barrack.Change(type);
                if(OnBeginRecruit!=null)
                    OnBeginRecruit(hole_id);
            });
        }

		/// <summary>
		/// The price is fixed when the dialog opens, from the barrack's remaining and total recruit
		/// minutes; the diamond balance is only checked when the player confirms.
		/// </summary>
		public void Speedup(int hole_id)
        {
            Barrack barrack = BarrackManager.Instance.Get(hole_id);

            SpendDiamondsWindow ui = SpendDiamondsWindow.GetDialog();

			string title = ScriptLocalization.Get("Recruit/FinishRecruit");
            
            int diamond = ResourceConvert.TimeToDiamondsInRecruit(barrack.RemainMins(),barrack.RecruitMins());

			string des = string.Format(ScriptLocalization.Get ("Recruit/FinishARecruitDes"), diamond);
			ui.ShowDialog(title,des,diamond,()=>{
				// With too few diamonds the recharge screen opens and no request is sent.
				if (diamond > DataManager.Instance().Player.Diamond) {
					GotoRecharge.Show();
					return;				
				}
				// The callback runs synchronously inside RequestSpeedup, so an exception from
				// sending or from barrack.Finish is logged as a warning and dropped here rather
				// than escaping the dialog.
				try {
                    RequestSpeedup(hole_id, () => {
                        barrack.Finish();
                        if (OnFinishRecruit != null)
                            OnFinishRecruit(hole_id);
                    });
				}catch{
					LogDebug.LogWarning("招募已经结束无法加速招募");
				}

    		});
        }

        /// <summary>
        /// Asks for confirmation, then checks whether refunding the army's gold would overflow gold
        /// storage. Example: Gold 900, cost.gold 200, GoldCapcity 1000 gives 1100 &gt; 1000, so a
        /// second dialog warns that resources will be abandoned; at or below capacity the cancel is
        /// sent directly.
        /// </summary>
        public void Cancel(int hole_id)
        {
            Barrack barrack = BarrackManager.Instance.Get(hole_id);

			ConfirmWindow ui = ConfirmWindow.GetDialog();
			ui.ShowDialog(true,ScriptLocalization.Get("Recruit/RecruitCancel"),ScriptLocalization.Get("Recruit/RecruitCancelDes"),(bool yes)=>{
				if (yes){
                    // The cost uses cur_army_type as it is when the player confirms, not when
                    // Cancel was called.
                    RecruitCostUnit cost = RecruitCostUnit.GetCostUnit(barrack.cur_army_type);
                    if (DataManager.Instance().Player.Gold + cost.gold > DataManager.Instance().Player.GoldCapcity)
                    {
						ConfirmWindow ui2 = ConfirmWindow.GetDialog();
						ui2.ShowDialog(true,ScriptLocalization.Get("AbandonResourceDes"),ScriptLocalization.Get("AbandonResource"),(bool ok)=>{
							if(ok){
								try{
                                    RequestCancelRecruit(barrack.hole_id, () =>
                                    {
                                        barrack.Cancel();
                                        if(OnCancelRecruit!=null)
                                            OnCancelRecruit(hole_id);
                                    } );
								}catch{
									LogDebug.LogWarning("招募已经结束无法结束招募");
								}
							}else{
								// Declining the overflow warning only shows a tip; the recruit
								// keeps running.
								TipShow.MsgTipInfo(ScriptLocalization.Get("SpendResource"));
							}
						});
					}
					else
					{
						// Same cancel sequence as the overflow branch, without the extra dialog.
						try{
                            RequestCancelRecruit(barrack.hole_id, () =>
                            {
                                barrack.Cancel();
                                if (OnCancelRecruit != null)
                                    OnCancelRecruit(hole_id);
                            } );
						}catch{
							LogDebug.LogWarning("招募已经结束无法结束招募");
						}
					}
                }	
			});
        }       

        /// <summary>
        /// Collects each barrack's lst_army_type and opens RecruitWindow with them. Only after the
        /// window's OK and its gold confirmation does it send the request and re-recruit every
        /// barrack in ava_list, raising OnBeginRecruit for each.
        /// </summary>
        public void OnekeyRecruit(List<Barrack> ava_list)
        {
            List<army_type> types = ava_list.ConvertAll(new Converter<Barrack, army_type>((Barrack barrack) => { return barrack.lst_army_type; }));
            // 弹出界面，界面上面有花费，OK之后开始招募，并且关闭界面
            RecruitWindow.GetWindow().Open(types,()=>{
                RequestOnekeyRecruit(() => { 
                    for (int i = 0; i < ava_list.Count; i++)
                    {
                        ava_list[i].RecruitLst();
                        if(OnBeginRecruit!=null)
                            OnBeginRecruit(ava_list[i].hole_id);
                    } 
                });
            });
        }

        public void OnekeySpeedup(List<Barrack> ava_list)
        {
            // Total price is the sum of per-barrack prices over ava_list.
            int diamonds = RecruitUtil.CalculateSpeedupDiamonds(ava_list);

            SpendDiamondsWindow ui = SpendDiamondsWindow.GetDialog();
			string des = string.Format(ScriptLocalization.Get("Recruit/FinishRecruitDes"),diamonds);
			string title = ScriptLocalization.Get("Recruit/FinishRecruit");
            ui.ShowDialog(title, des, diamonds,()=>{
				if (diamonds > DataManager.Instance().Player.Diamond) {
					GotoRecharge.Show();
					return;				
				}
                Instance.RequestOnekeySpeedup(() =>
                {
                    // The barracks finished here come from BarrackManager.SpeedupAvaliable at
                    // callback time, not from ava_list. Nothing is finished if that call returns
                    // false.
                    List<Barrack> _avaliable_list = new List<Barrack>();
                    if (BarrackManager.Instance.SpeedupAvaliable(ref _avaliable_list))
                    {
                        // 加速之后立刻改变招募的状态，防止多次发送请求
                        for (int i = 0; i < _avaliable_list.Count; i++)
                        {
                            _avaliable_list[i].Finish();
                            if (OnFinishRecruit != null)
                                OnFinishRecruit(_avaliable_list[i].hole_id);
                        }
                    }
                } );
    		});
        }

        // 生成召唤结束的那一个瞬间调用，需要强制加速
        public void Finish(int hole_id)
        {
            // No dialog and no diamond check: the barrack is finished locally and the server is
            // told.
            Barrack barrack = BarrackManager.Instance.Get(hole_id);
            RequestRecruitFinish(hole_id,()=>{
                barrack.Finish();
                if(OnFinishRecruit!=null)
                    OnFinishRecruit(hole_id);
            });
        }

        /// <summary>
        /// ok runs before the request is built, so the barrack shows the new recruit before any
        /// reply arrives. The response subtracts the Diamond and Gold amounts the server reports
        /// and refreshes the resource bar.
        /// </summary>
        private void RequestRecruit(int hole_id,army_type army_type,OnVoidHandler ok)
        {
            ok();
            // Sends the current time converted to GMT and an empty cost object; the amounts
            // charged come back in res.
            Network.Client.start_attack_camp_recruit(hole_id, army_type, TimeUtil.GetDateTime(TimeUtil.Local2GMT()), new cost(), new Thrift.Async.AsyncMethodCallback((System.Reflection.MethodInfo mi, object o) => {
                try {
                    start_attack_camp_recruit_res res = RpcResult.getResult<start_attack_camp_recruit_res>(mi, o);
                    DataManager.Instance().Player.Diamond -= res.Diamond;
                    DataManager.Instance().Player.Gold -= res.Gold;

					PlayerRes.Instance.UpdateRes ();

                    UM.UseDiamond(DiamondUse.RecruitStart, res.Diamond);
                } catch (recruit_exception e) {
                    HandleException(e);
                }
            }));
        }
        private void RequestChangeRecruit(int hole_id, army_type army_type, OnVoidHandler ok)
        {
            ok();
            Network.Client.change_attack_camp_recruit(hole_id, army_type,TimeUtil.GetDateTime( TimeUtil.Local2GMT() ), new cost(), new Thrift.Async.AsyncMethodCallback((System.Reflection.MethodInfo mi, object o) => {
                try
                {
                    start_attack_camp_recruit_res res = RpcResult.getResult<start_attack_camp_recruit_res>(mi, o);
                    DataManager.Instance().Player.Diamond -= res.Diamond;

                    // A negative res.Gold means the change returned gold. A pickup animation of
                    // -res.Gold runs from the building to the gold icon, and Player.Gold is not
                    // changed in this method. Example: res.Gold -150 plays 150 gold.
                    if (res.Gold < 0)
                    {
                        // get more gold
                        Vector3 wpos = Construction.ConstructionManager.Instance.GetPlayerModel(hole_id).transform.position;
                        // Maps the building's world position through the main camera into the UI
                        // root camera's local space, so the animation starts over the building.
                        Vector3 pos = NGUIMath.WorldToLocalPoint(wpos, Camera.main, NGUITools.GetUIRoot().GetComponentInChildren<Camera>(), null);
                        ReceiveMotionManager.Instance().Play(resource_type.GOLD, -res.Gold, pos,
                            PlayerRes.Instance.mSpriteGold.worldCenter);
                    }
                    else
                    {
                        DataManager.Instance().Player.Gold -= res.Gold;
                    }

					PlayerRes.Instance.UpdateRes ();

                    UM.UseDiamond(DiamondUse.RecruitStart, res.Diamond);
                }
                catch (recruit_exception e)
                {
                    HandleException(e);
                }
            }));
        }
        private void RequestOnekeyRecruit(OnVoidHandler ok)
        {
            ok();
            Network.Client.start_all_attack_camp_recruit_agin(TimeUtil.GetDateTime(TimeUtil.Local2GMT()), new cost(), new Thrift.Async.AsyncMethodCallback((System.Reflection.MethodInfo mi, object o) =>
            {
                try
                {
                    start_attack_camp_recruit_res res = RpcResult.getResult<start_attack_camp_recruit_res>(mi, o);
                    DataManager.Instance().Player.Diamond -= res.Diamond;
                    DataManager.Instance().Player.Gold -= res.Gold;
                    
					PlayerRes.Instance.UpdateRes ();

                    UM.UseDiamond(DiamondUse.RecruitStartall, res.Diamond);
                }
                catch (recruit_exception e)
                {
                    HandleException(e);
                }
            }));
        }
        private void RequestOnekeySpeedup(OnVoidHandler ok)
        {
            ok();
            Network.Client.speedup_all_attack_camp_recruit(TimeUtil.GetDateTime(TimeUtil.Local2GMT()), new cost(), new Thrift.Async.AsyncMethodCallback((System.Reflection.MethodInfo mi, object o) =>
            {
                try
                {
                    // Only diamonds are deducted; the one-key speedup moves no gold.
                    speedup_attack_camp_recruit_res res = RpcResult.getResult<speedup_attack_camp_recruit_res>(mi, o);
                    DataManager.Instance().Player.Diamond -= res.Diamond;
                    
					PlayerRes.Instance.UpdateRes ();

                    UM.UseDiamond(DiamondUse.RecruitSpeedupall, res.Diamond);
                }
                catch (recruit_exception e)
                {
                    HandleException(e);
                }
            }));
        }
        private void RequestSpeedup(int hole_id, OnVoidHandler ok)
        {
            ok();
            Network.Client.speedup_attack_camp_recruit(hole_id, TimeUtil.GetDateTime(TimeUtil.Local2GMT()), new cost(), new Thrift.Async.AsyncMethodCallback((System.Reflection.MethodInfo mi, object o) =>
            {
                try
                {
                    // As with the one-key speedup, only diamonds are deducted.
                    speedup_attack_camp_recruit_res res = RpcResult.getResult<speedup_attack_camp_recruit_res>(mi, o);
                    DataManager.Instance().Player.Diamond -= res.Diamond;
					
					PlayerRes.Instance.UpdateRes ();

                    UM.UseDiamond(DiamondUse.RecruitSpeedup, res.Diamond);
                }
                catch (recruit_exception e)
                {
                    HandleException(e);
                }
            }));
        }
        private void RequestCancelRecruit(int hole_id, OnVoidHandler ok)
        {
            ok();
            Network.Client.cancel_attack_camp_recruit(hole_id, new Thrift.Async.AsyncMethodCallback((System.Reflection.MethodInfo mi, object o) =>
            {
                try
                {
                    // The refund in res.Gold is only shown as an animation from the building to
                    // the gold icon; this method does not add it to Player.Gold.
                    cancel_attack_camp_recruit_res res = RpcResult.getResult<cancel_attack_camp_recruit_res>(mi, o);

                    Vector3 wpos = Construction.ConstructionManager.Instance.GetPlayerModel(hole_id).transform.position;
                    Vector3 pos = NGUIMath.WorldToLocalPoint(wpos, Camera.main, NGUITools.GetUIRoot().GetComponentInChildren<Camera>(), null);
                    ReceiveMotionManager.Instance().Play(resource_type.GOLD, res.Gold, pos,
                        PlayerRes.Instance.mSpriteGold.worldCenter);

                }
                catch (recruit_exception e)
                {
                    HandleException(e);
                }
            }));
        }
        private void RequestRecruitFinish(int hole_id, OnVoidHandler ok)
        {
            ok();
            Network.Client.finish_attack_camp_recruit(hole_id, new Thrift.Async.AsyncMethodCallback((System.Reflection.MethodInfo mi, object o) =>
            {
                try
                {
                    // The result is read only so that a server error surfaces as
                    // recruit_exception; the barrack was already finished by ok.
                    finish_attack_camp_recruit_res res = RpcResult.getResult<finish_attack_camp_recruit_res>(mi, o);
                }
                catch (recruit_exception e) { HandleException(e); }
            }));
        }
        /// <summary>
        /// Any recruit error from the server ends the session's networking: the error code is
        /// logged and the network object is destroyed.
        /// </summary>
        private void HandleException(recruit_exception e)
        {
            LogDebug.LogError("Net: " + e.Error_code);
            Network.network.Destroy();
        }
     
	}
}
