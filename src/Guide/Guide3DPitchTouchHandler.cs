/*
 * Guide step that points an arrow at a map hex and, when tapped, sends a touch at that hex through
 * IBSTouch.Handler(). Beginning is deferred: OnBegin starts a coroutine that waits for a normal,
 * active battle. The base begin then runs right away or, with a positive delay, from OnUpdate once
 * that many seconds have passed. Base update logic runs only after the step has started.
 */
using UnityEngine;
using System.Collections;

namespace Guide
{
	public class Guide3DPitchTouchHandler : Guide3DHandler
	{
		protected bool mAutoFinish;
		protected bool mbShowArrow = true;

		protected float		mDelaytime;
		protected bool		mbStarted;
		protected float		mStartTimeStamp;

		public bool Finish;

		public Guide3DPitchTouchHandler( uint guideID, bool autoFinish, bool bShowArrow = true, float dtime = 0f ) : base(guideID) 
		{ 
			mAutoFinish = autoFinish;
			mbShowArrow = bShowArrow;
			mDelaytime = dtime;
		}

		protected override void CreateArrow()
		{
			Guide g = GuideManager.Instance.GetGuide(GuideID);

			// 201005 Investigation时，不显示
            if (g.ID == 201005 && NewbiewLevelUtil.IsNewbiewLevel2003_Ex() && IBtInitializer.IsInvesigation())
                return;

			if( mbShowArrow )
			{
				base.CreateArrow();
				GameObject go = gameObject;
				g = GuideManager.Instance.GetGuide(GuideID);
				// The hex index is the guide's Param1 parsed as an int. The node's 2D world
				// position maps to x and z, and the arrow is raised to a height of 0.6.
				PlaneHexMap.HexNode node = WorldUtil.GetHexNode(int.Parse(g.Param1));
				Vector3 posssss = new Vector3(node.GetWorldPos().x, 0.6f, node.GetWorldPos().y);
				Vector3 p = posssss;
				SetArrowPos(p);
				// This 0.8 scale is applied to the handler's own gameObject, not to the arrow.
				go.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
			}
			else
			{
				bDestroyArrow = true;
			}
		}
		public override void OnBegin()
		{
			mbStarted = false;   // a task begun again (Reuse) waits for its battle again
			mStartTimeStamp = float.MaxValue;   // no delay runs out before the battle is active
			new Task(WaitforActiveBattle());
		}

		IEnumerator WaitforActiveBattle()
		{
			while( true )
			{
				if( IBtInitializer.IsNormal() && BattleController.Instance().isActive )
				{
					break;
				}

				yield return null;
			}

			// Starting the clock here means any delay counts from the moment the battle becomes
			// active. With no delay, the base begin runs immediately.
			mStartTimeStamp = Time.time;
			if( mDelaytime <= 0f )
			{
				mbStarted = true;
				DoBegin();
			}
		}

		public override void OnUpdate()
		{

			if( mDelaytime > 0f && mbStarted == false )
			{
				// Example: if the battle becomes active at time 10 with a 1.5 second delay, the
				// step starts on the first update at or after time 11.5.
				if( Time.time - mStartTimeStamp >= mDelaytime )
				{
					mbStarted = true;
					DoBegin();
				}
			}
			else if( mbStarted )
			{
				base.OnUpdate ();
			}

		}

		// for Test
		IEnumerator DoBeginDelay( float delaytime )
		{
			yield return new WaitForSeconds(delaytime);
			DoBegin();
		}

		void DoBegin()
		{
			base.OnBegin();
		}

		public override bool OnClick(GameObject go)
		{
            // Returning false while the camera is loading leaves the click unhandled.
            if (BCameraTransController.IsLoading())
                return false;

            // For these two guides, the current unit must be idle, have action points left and
            // stand on the hex its attributes record. Only then is it told to prepare erecting,
            // after which the UI camera mask returns to the UI layer.
            if (GuideID == 201005 || GuideID == 201007)
            {
                var unit = HubDataUtil.Get_CurArmyUnit();
                if (unit != null && unit.state == CArmyState.ARMYSTATE_IDLE) //要在游戏中我的空闲状态
                {
                    var attrCom = unit.GetAttribute<ComAttribute>();
                    var ft = unit.GetAttribute<FightAttribute>();
                    if (ft.curActionVal > 0)
                    {
                        float time = NewbiewLevelUtil.CurrentLevelIsNewbiewLevel() ? 0.1f : 0;
                        ArmyOperatePanel.HidePanel(time);
                        var node = WorldCoordUtil.GetBelongsHexNode(new Vector2(unit.behavior.transform.position.x, unit.behavior.transform.position.z));
                        if (node != null && node.Index() == attrCom.curPosIdx)
                        {
                            CatapultBehavior behavior = unit.behavior as CatapultBehavior;
                            if (behavior != null)
                            {
                                behavior.HideMoveRange();
                                behavior.DoReadyforErect();
                                TouchManager.Instance.SetUICameraEventMask(ConstInGame.LayerName_UI);
                            }

                        }
                    }
                }
            }
			DestroyArrow();
			if(mAutoFinish)
			{
				FinishGuide();
			}

			Guide g = GuideManager.Instance.GetGuide(GuideID);
			Vector3 pos = Vector3.zero;

			// If the hex cannot be found, the touch is sent at the origin.
			PlaneHexMap.HexNode node1 = WorldUtil.GetHexNode(int.Parse(g.Param1));
			if (node1 != null)
			{
				pos = new Vector3(node1.GetWorldPos().x, 0, node1.GetWorldPos().y);
			}

			IBSTouch.Handler().Touch(pos);
			return true;
		}
	}
}
