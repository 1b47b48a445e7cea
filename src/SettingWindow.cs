/*
 * Settings window with a main panel, a language panel and an account panel, one shown at a time,
 * plus music and sound switches bound to AudioManager. Awake reads the audio state into the
 * switches and wires the back, close, user-centre and credits buttons. Every ShowWindow returns to
 * the main panel. GetWindow reuses the child named SettingWindow under the UI root, or creates it.
 */
using UnityEngine;

public class SettingWindow : BaseWindow
{
    public UISprite[] music_switch;
    public UISprite[] sound_switch;

    public UIButton back;
    public UIButton close;

    public UILabel cur_language;

    public UIButton btn_userCenter;
    public UIButton btn_creadits;

    public UILabel lab_userCenter;

    public GameObject main_panel;
    public GameObject language_panel;
    public GameObject user_panel;

    public GameObject btn_google_signin;

    public GameObject lab_tip;


	private void Awake ()
	{
        base.Awake();

		SetToggle(music_switch, IsMusicOn ());
		SetToggle(sound_switch, IsSoundOn ());

        btn_userCenter.gameObject.SetActive(false);
        btn_google_signin.SetActive(true);
        lab_tip.SetActive(true);
        lab_tip.transform.Find("Label").GetComponent<UILabel>().text = I2.Loc.ScriptLocalization.Get("AccountLink/AndroidTip");

        // Back is shown only on the sub-panels and returns to the main one.
        UIEventListener.Get(back.gameObject).onClick = delegate (GameObject x) { ShowMainPanel(); };
        UIEventListener.Get(close.gameObject).onClick = delegate (GameObject x) { HideWindow(); };
        UIEventListener.Get(btn_userCenter.gameObject).onClick = delegate (GameObject x) 
        {
            GameCenterHandler.Enter();
        };
        UIEventListener.Get(btn_creadits.gameObject).onClick = delegate (GameObject x) 
        {
            HideWindow();
            CreditsPanel.ShowCredits();
        };


        cur_language.text = I2.Loc.ScriptLocalization.Get("LanguageName");
	}

    public void ShowMainPanel()
    {
        main_panel.SetActive(true);
        language_panel.SetActive(false);
        back.gameObject.SetActive(false);
        user_panel.SetActive(false);
    }

    public void ShowLanguagePanel()
    {
        main_panel.SetActive(false);
        user_panel.SetActive(false);
        language_panel.SetActive(true);
        back.gameObject.SetActive(true);
    }

    public void ShowBindPanel()
    {
        main_panel.SetActive(false);
        language_panel.SetActive(false);
        user_panel.SetActive(true);
        back.gameObject.SetActive(true);
    }

	/// <summary>
	/// Index 0 is the on sprite and index 1 the off sprite, so the array needs at least two
	/// entries.
	/// </summary>
	public void SetToggle(UISprite[] sprites, bool on)
	{
		sprites[0].SetActive (on);
		sprites[1].SetActive (!on);
	}

	public void ToggleMusic()
	{
		// Both calls read the state before it changes, so the sprite and the AudioManager flag
		// flip together: on becomes off in both.
		SetToggle (music_switch, !IsMusicOn());
        AudioManager.SetMusicEnable(!IsMusicOn());
	}

	public void ToggleSound()
	{
		SetToggle (sound_switch, !IsSoundOn());
        AudioManager.SetAudioEnable(!IsSoundOn());
	}

	bool IsMusicOn()
	{
		return AudioManager.IsMusicEnable ();
	}

	bool IsSoundOn()
	{
		return AudioManager.IsAudioEnable ();
	}

	public override void ShowWindow (WindowShowEffect effect = WindowShowEffect.COMMON)
	{
		base.ShowWindow(effect);
        // Forces the main panel on each show, whatever panel was open before hiding.
        ShowMainPanel();
	}

    public static SettingWindow GetWindow()
    {
        Transform tf = NGUITools.GetUIRoot().transform.FindChild("SettingWindow");
        GameObject target = tf != null ? tf.gameObject : null;

        if (null == target)
        {
            target = NGUITools.AddChild(NGUITools.GetUIRoot().gameObject, Resources.Load(PathConst.GetSettingWindow()) as GameObject);
            // Naming the new instance lets the next GetWindow call find it instead of creating
            // another.
            target.name = "SettingWindow";
        }

        SettingWindow ret = target.GetComponent<SettingWindow>();

        return ret;
    }
}
