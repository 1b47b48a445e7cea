/*
 * Stores the guide toggle in PlayerPrefs under GuideOpen and passes it to GuideManager.Open or
 * Close, which apply only at the next GuideManager.Init.
 */
using UnityEngine;
using Guide;
public class GuideSwitch : MonoBehaviour 
{
	public UIButton btnGuide;
	public UILabel lblGuide;
    string key = "GuideOpen";
    int open = 1;
	
	void Start () 
    {
        open = PlayerPrefs.GetInt(key, 1);
        UpdateGuide();
        EventDelegate.Add(btnGuide.onClick, () => 
        {
            // Flips between 1 and -1; a stored 0 stays 0, which counts as off.
            open *= -1;
            PlayerPrefs.SetInt(key, open);
            UpdateGuide();
        });
	}

    void UpdateGuide()
    {
        if (open > 0) { lblGuide.text = "关闭新手引导"; } else { lblGuide.text = "开启新手引导"; }
        if (open > 0) { GuideManager.Open(); } else { GuideManager.Close(); }
    }

}
