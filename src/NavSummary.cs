using UnityEngine;

/// <summary>
/// Popup over the home island with one day's military summary: times spied, attacked and
/// eliminated, and the day.
/// </summary>
public class NavSummary : MonoBehaviour
{
	public UILabel mSpy;

	public UILabel mAttack;

	public UILabel mEliminate;

	public UILabel mTime;

	public void SetSummary(int spy, int attack, int eliminate, string time)
	{
		this.mSpy.text = string.Format("{0}", spy);
		this.mAttack.text = string.Format("{0}", attack);
		this.mEliminate.text = string.Format("{0}", eliminate);
		this.mTime.text = time;
	}
}
