/*
 * A daily summary row showing spy, attack and elimination counts with a relative time. SetSummary
 * writes the values to the labels and also keeps them in fields. A click then passes those same
 * numbers and time string to the world-planet event handler's summary view.
 */
using UnityEngine;

public class LogSummaryItemDialog : MonoBehaviour
{
	public UILabel mSpy;

	public UILabel mAttack;

	public UILabel mEliminate;

	public UILabel mTime;

	protected int iSpy;

	protected int iAttack;

	protected int iEliminate;

	protected string strTime = string.Empty;

	private void Start()
	{
		UIEventListener.Get(base.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnBtnClick);
	}

	public void OnBtnClick(GameObject obj)
	{
		WorldPlanetNGUIEventHandler.instance.OnBtnMilitaryInfoSummary(this.iSpy, this.iAttack, this.iEliminate, this.strTime);
	}

	public void SetSummary(int spy, int attack, int eliminate, string time)
	{
		this.iSpy = spy;
		this.iAttack = attack;
		this.iEliminate = eliminate;
		this.strTime = time;
		this.mSpy.text = string.Format("{0}", spy);
		this.mAttack.text = string.Format("{0}", attack);
		this.mEliminate.text = string.Format("{0}", eliminate);
		this.mTime.text = time;
	}
}
