/*
 * One battle-report entry with an army icon and a child panel that can slide in and then fade the
 * whole item out. SetChildShow tints the icon, sets the localized death sprite and parks the child
 * one child-width to the left. When shown, the child tweens across over half a second;
 * StartFadeout then fades the item to zero alpha after a one-second delay and destroys it.
 */
using UnityEngine;

public class ReportItem : MonoBehaviour {

	public UILabel reportLabel;

	public UITexture iconTexture;

	public UISprite deathIconSprite;

	public GameObject childObj;

	public void SetData(string spriteName, string text)
	{
		iconTexture.mainTexture = Resources.Load(PathConst.ResArmyIconRoot + spriteName) as Texture;
    }

	public void SetChildShow(bool show)
	{
		iconTexture.color = new Color(0.5019608f, 1f, 1f);
		childObj.SetActive (show);
		SetDeathIconSprite ();

		int childWidth = childObj.GetComponent<UIWidget>().width;
		childObj.transform.localPosition = new Vector3(-childWidth, 0, 0);
		if (show)
		{
			Vector3 toPos = new Vector3(this.gameObject.GetComponent<UIWidget>().width - childWidth, 0, 0);
			TweenPosition twp = TweenPosition.Begin(childObj, 0.5f, toPos);
			twp.SetOnFinished(this.gameObject.GetComponent<ReportItem>().StartFadeout);
		}

	}

    public void StartFadeout()
    {
		TweenAlpha twa = TweenAlpha.Begin (this.gameObject, 0.5f, 0);
		twa.delay = 1;
		twa.SetOnFinished (() => {
			LogDebug.Log ("Delete: " + gameObject.name);
			Destroy (this.gameObject);
		});
    }

	public void SetDeathIconSprite()
	{
		string prefixName = I2.Loc.ScriptLocalization.Get ("Normal/LanguagesSuf");
		deathIconSprite.spriteName = "death_" + prefixName;
	}
}
