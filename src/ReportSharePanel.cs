/*
 * Window for sharing a battle report with a typed description. The static Shared is the entry
 * point: the first call loads the prefab asynchronously under the UI root and caches it in rsp,
 * and later calls reuse that instance. Either way it sets the position and passes the report id,
 * side flag and callbacks to _Shared, which shows the window. Sending hands the input text to
 * BBChat.ShareBattle with the stored callback; back and mask clicks hide the window and invoke the
 * cancel callback.
 */
using UnityEngine;

public class ReportSharePanel : BaseWindow {
	public GameObject btnBack;
	public GameObject btnShared;
	public UIInput input;
	private long reportID ;
	private bool isAttacker;
	private OnVoidHandler<bool> callback;
	private OnVoidHandler cancelback;
	void Start () {
		UIEventListener.Get (btnBack).onClick += OnBtnBack;
		UIEventListener.Get (btnShared).onClick += OnBtnShared;
	}
	private static ReportSharePanel  rsp = null;
	
	public static void Shared(long reportId,bool isAttack , Vector3 pos , OnVoidHandler<bool> callback = null , OnVoidHandler cancelcalblack = null) {
		if(rsp == null) {
			Asset.Load (PathConst.ResUIBattle + "ReportSharePanel.prefab", (UnityEngine.Object result) => {
				GameObject go = NGUITools.AddChild(NGUITools.GetUIRoot().gameObject, result as GameObject);
				rsp = go.GetComponent<ReportSharePanel>();
				rsp.transform.position = pos;
				rsp._Shared(reportId , isAttack , callback , cancelcalblack);
			});
		} else {
			rsp._Shared(reportId , isAttack , callback , cancelcalblack);
			rsp.transform.position = pos;
		}
	}
	public override void OnClickMask (GameObject mask) {
		base.OnClickMask (mask);
		if (cancelback!=null)
		{
			cancelback();
		}
	}
	void _Shared(long reportId , bool isAttack = true , OnVoidHandler<bool> callback = null , OnVoidHandler cancelcalblack = null) {
		this.reportID = reportId;
		this.isAttacker = isAttack;
		this.callback = callback;
		cancelback = cancelcalblack;
		ShowWindow(WindowShowEffect.COMMON);
	}
	public void OnBtnShared(GameObject obj) {
        string desc = input.value;
		BBChat.ShareBattle(desc, reportID, isAttacker, callback);
		HideWindow ();
	}

	public void OnBtnBack(GameObject obj) {
		HideWindow();
		if (cancelback != null) {
			cancelback();
		}
	}

	/// <summary>
	/// Clearing the cache makes the next Shared call load a fresh panel.
	/// </summary>
	void OnDestroy() {
		rsp = null;
	}
}
