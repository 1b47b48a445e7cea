/*
 * Floating action menu over a selected building. ShowPanel stores the instance id, and SetIcon
 * picks a two- or three-button layout from whether the building is operating and whether it is an
 * option building, writing each button's action as its sprite name. The shared OnClickBtn parses
 * that name back into a PanelBtn to dispatch. TickBtn repeats every 0.2 s and defers to
 * MenuPanelUtil. Awake must run first: it fills Btns, the saved positions and the label transform.
 */
using HoneyComb;
using UnityEngine;

namespace Construction
{
	public class MenuPanel : MonoBehaviour
	{
		public MenuStyle Style = MenuStyle.TwoBtn;
		/// <summary>
		/// 自身
		/// </summary>
		public UIPanel SelfPanel;
		/// <summary>
		/// 建造、升级需要花费的钻石
		/// </summary>
		public UILabel Diamonds;
		/// <summary>
		/// 左侧
		/// </summary>
		public BaseButton Btn1;
        
		/// <summary>
		/// 中间
		/// </summary>
		public BaseButton Btn2;
        
		/// <summary>
		/// 右侧
		/// </summary>
		public BaseButton Btn3;
		/// <summary>
		/// 三个btn
		/// </summary>
		public BaseButton[] Btns = new BaseButton[3];
		/// <summary>
		/// Local positions of Btn1 to Btn3 as laid out in the prefab, captured in Awake and indexed
		/// like Btns; TweenShow slides the buttons back to them.
		/// </summary>
		private Vector3[] _btnPos = new Vector3[3];
		/// <summary>
		/// 关联的instanceId
		/// </summary>
	    public int InstanceId = 0;
		
		private Transform _diamTransform;
		private void Awake()
		{
			EventDelegate.Set(Btn1.onClick, OnClickBtn);
			EventDelegate.Set(Btn2.onClick, OnClickBtn);
			EventDelegate.Set(Btn3.onClick, OnClickBtn);

			Btns[0] = Btn1;
			Btns[1] = Btn2;
			Btns[2] = Btn3;

			_btnPos[0] = Btn1.transform.localPosition;
			_btnPos[1] = Btn2.transform.localPosition;
			_btnPos[2] = Btn3.transform.localPosition;

			_diamTransform = Diamonds.transform;
		}

		private void Start()
		{
			this.InvokeRepeatingEx(TickBtn, 0f, 0.2f);
		}
		/// <summary>
		/// 点击3个btn之一的回调
		/// </summary>
		public void OnClickBtn()
		{
			// All three buttons route here, so UIButton.current tells which was clicked; its
			// normalSprite, written by SetBtnSprite, is the action key.
			UIButton btn = UIButton.current;
            
            
			// Sprite names that are not PanelBtn member names fall through to the option action;
			// the name check is case-sensitive.
			if(!System.Enum.IsDefined(typeof(PanelBtn),btn.normalSprite)) {
				OnClickOption();
			}
			else {
				PanelBtn panel_btn = (PanelBtn)System.Enum.Parse(typeof(PanelBtn),btn.normalSprite);

				switch(panel_btn) {
				case PanelBtn.cancel:
					OnClickCanel();
					break;
				case PanelBtn.detail:
					OnClickDetail();
					break;
				case PanelBtn.speedup:
					OnClickSpeedup();
					break;
				case PanelBtn.upgrade_arrow:
					OnClickUpgrade();
					break;
				default:
					OnClickOption();
					break;
				}
			}
		}

		private void SetBtnSprite(UIButton btn, PanelBtn type) {
			btn.normalSprite = type.ToString();
		}
		/// <summary>
		/// 切换样式，
		/// </summary>
		/// <param name="s"></param>
		private void SetMenuStyle(MenuStyle s) {
			// SetDiamond reads Style to choose which button carries the cost label, so the style
			// must be set before it.
			Style = s;
			switch(s) {
			case MenuStyle.ThreeBtn:
				Btn1.gameObject.SetActive(true);
				Btn2.gameObject.SetActive(true);
				Btn3.gameObject.SetActive(true);
				break;
			case MenuStyle.TwoBtn:
				Btn1.gameObject.SetActive(true);
				Btn2.gameObject.SetActive(false);
				Btn3.gameObject.SetActive(true);
				break;
			case MenuStyle.OneBtn:
				Btn1.gameObject.SetActive(false);
				Btn2.gameObject.SetActive(true);
				Btn3.gameObject.SetActive(false);
				break;
			default:
				break;
			}
		}
		/// <summary>
		/// 设置价格
		/// </summary>
		/// <param name="amount"></param>
		public void SetDiamond(int amount) {
			// Zero or negative hides the label by alpha only; its text and parent stay as they
			// were. ShowPanel passes -1 for this.
			if(amount <= 0) {
				Diamonds.alpha = 0;
				
			}else if(amount > 0) {
				Diamonds.alpha = 1;
				
                
				_diamTransform.localScale = Vector3.one;
				switch(Style) {
				case MenuStyle.OneBtn:
					_diamTransform.parent = Btns[0].transform;
					break;
				case MenuStyle.TwoBtn:
					_diamTransform.parent = Btns[2].transform;
					break;
				case MenuStyle.ThreeBtn:
					_diamTransform.parent = Btns[1].transform;
					break;
				default:
					break;
				}
				// Assigning Transform.parent keeps world position, so this reset is what puts the
				// label 9 units below the new parent's origin.
				_diamTransform.localPosition = -Vector3.up * 9;
				Diamonds.text = amount.ToString();
			}
		}
		/// <summary>
		/// 根据style设置icon，并重排位置
		/// </summary>
		/// <param name="holeId"></param>
		/// <param name="operating"></param>
		private void SetIcon(int holeId, bool operating)
		{
			// holeId receives the instance id from ShowPanel. Operating shows cancel plus speedup,
			// idle shows detail plus upgrade; option buildings use three buttons and get an extra
			// icon on Btn3 from MenuPanelUtil.
			bool option = MenuPanelUtil.IsOptionBuilding(holeId);
			if(operating && option) {
				SetMenuStyle(MenuStyle.ThreeBtn);
				SetBtnSprite(Btn1, PanelBtn.cancel);
				SetBtnSprite(Btn2, PanelBtn.speedup);

				MenuPanelUtil.SetMenuIcon(Btn3, holeId);


			} else if(!operating && !option) {
				SetMenuStyle(MenuStyle.TwoBtn);
				SetBtnSprite(Btn1, PanelBtn.detail);
				SetBtnSprite(Btn3, PanelBtn.upgrade_arrow);
               

			} else if(operating && !option) {
				SetMenuStyle(MenuStyle.TwoBtn);
				SetBtnSprite(Btn1, PanelBtn.cancel);
				SetBtnSprite(Btn3, PanelBtn.speedup);

			} else if(!operating && option) {
				SetMenuStyle(MenuStyle.ThreeBtn);
				SetBtnSprite(Btn1, PanelBtn.detail);
				SetBtnSprite(Btn2, PanelBtn.upgrade_arrow);

				MenuPanelUtil.SetMenuIcon(Btn3, holeId);
			}
		}
		/// <summary>
		/// 显示
		/// </summary>
		public void TweenShow() {
			for(int i = 0; i< Btns.Length ; i++) {
				if(Btns[i].gameObject.activeInHierarchy) {
					// Each visible button slides from (x, 0, 0) to its saved position while fading
					// in over 0.1 s. The delay |i-1|*0.08 starts the middle button at once and the
					// outer ones 0.08 s later.
					TweenPosition pos = TweenPosition.Begin(Btns[i].gameObject, 0.1f, _btnPos[i]);
					pos.value = pos.from = new Vector3(_btnPos[i].x, 0, 0);
					pos.delay = Mathf.Abs(i - 1) * 0.08f;
					TweenAlpha alpha = TweenAlpha.Begin (Btns[i].gameObject, 0.1F, 1F);
					alpha.value = alpha.from = 0;
					alpha.delay = pos.delay;
				}
			}
		}
		/// <summary>
		/// 隐藏
		/// </summary>
		public void TweenHide() {
            
		}
		/// <summary>
		/// 显示操作按钮
		/// </summary>
		/// <param name="instanceId"></param>
		public void ShowPanel(int instanceId)
		{
			InstanceId = instanceId;
			var operating = MenuPanelUtil.IsOperating(instanceId);
			SelfPanel.alpha = 1;
			transform.localScale = Vector3.one * 0.008f;
			if(!operating) {
				// Idle buildings show no cost; while operating, the label keeps whatever
				// SetDiamond last set.
				SetDiamond(-1);
			}
			SetIcon(instanceId, operating);
			// Runs one tick now instead of waiting up to 0.2 s for the repeating call.
			TickBtn();
		}
		/// <summary>
		/// 隐藏操作按钮
		/// </summary>
		public void HidePanel()
		{
			// InstanceId is kept, so TickBtn keeps calling MenuPanelUtil for the last shown
			// building while the panel is hidden.
			SelfPanel.alpha = 0;
			transform.localScale = Vector3.zero;
		}

		public void OnClickSpeedup() {
			if(InstanceId > 0) {
				MenuPanelUtil.OnClickSpeedup(InstanceId);
			}
		}

		public void OnClickCanel() {
			if(InstanceId > 0) {
				MenuPanelUtil.OnClickCancel(InstanceId);
			}
		}

		public void OnClickDetail() {
			int buidingId = BuildingManager.Instance.Get(InstanceId).building_id;
			BuildingDetailWindow.GetWindow().ShowDetail(buidingId);
		}

		public void OnClickUpgrade() {
			if(InstanceId > 0) {
				BuildingUpgradeWindow.GetWindow().ShowUpgradeWindow(InstanceId);
			}
		}

		public void OnClickOption()
		{
			if(InstanceId > 0) {
				MenuPanelUtil.OnClickOption(InstanceId);
			}
		}

		public void TickBtn() {
			// Colors are reset to white each tick, so any tint that MenuPanelUtil.OnMenuPanelTick
			// applies must be reapplied every tick or it reverts.
			Btn1.defaultColor = Color.white;
			Btn2.defaultColor = Color.white;
			Btn3.defaultColor = Color.white;
            
			if(InstanceId > 0) {
				MenuPanelUtil.OnMenuPanelTick(this, InstanceId);
			}
		}
	}
}
