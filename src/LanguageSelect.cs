/*
 * Lists every I2 language as a row in a table and marks the current one with the selected colour.
 * A click asks for confirmation before switching the language and reconnecting. The panel swaps in
 * its own title while it is enabled and restores the settings title when disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguageSelect : MonoBehaviour {


	public UILabel title;

	public Color selected;
	public Color unselected;
	public UIWidget item_pre;

	public UITable table;

	public string languageKey;

	void OnDisable()
	{
		title.text = I2.Loc.ScriptLocalization.Get ("Setting/Title");
	}

	public void OnEnable()
	{
		title.text = I2.Loc.ScriptLocalization.Get ("Setting/SelectLanguage");
	}

	void Start()
	{

		List<string> languages = I2.Loc.LocalizationManager.GetAllLanguages();

		I2.Loc.TermData term_data = null;
		for (int i = 0; i < I2.Loc.LocalizationManager.Sources.Count; ++i) 
		{
			if (I2.Loc.LocalizationManager.Sources[i].ContainsTerm("LanguageName")) 
			{
				// The last source that contains the term wins, because the loop does not stop at
				// the first match.
				term_data = I2.Loc.LocalizationManager.Sources[i].GetTermData("LanguageName");

			}

		}
		ClearTable();
		this.title.gameObject.SetActive (true);
		for (int i = 0; i < languages.Count; ++i) 
		{
			string lang = languages[i];

			GameObject item = NGUITools.AddChild(this.table.gameObject,this.item_pre.gameObject);
			item.SetActive(true);
			UIEventListener.Get(item).onClick = SelectLanguage;
			UILabel label = item.GetComponentInChildren<UILabel>();
			// The row's name holds the language name that SelectLanguage compares and stores.
			item.name = lang;
			// Relies on the term's Languages being in the same order as GetAllLanguages.
			label.text =  term_data.Languages[i];
			if(lang.Equals(I2.Loc.LocalizationManager.CurrentLanguage))
			{
				label.color = selected;
			}
			else
			{
				label.color = unselected;
			}

		}


		this.table.repositionNow = true;

	}

	void SelectLanguage(GameObject sel)
	{
		if (!sel.name.Equals(I2.Loc.LocalizationManager.CurrentLanguage)) {

			this.GetComponentInParent<SettingWindow>().HideWindow();
			ConfirmWindow.GetDialog().ShowDialog(true, I2.Loc.ScriptLocalization.Get("Setting/LanguageTitle"),I2.Loc.ScriptLocalization.Get("Setting/LanguageDes"), (sure) =>
			{
					if(sure)
					{
						I2.Loc.LocalizationManager.CurrentLanguage = sel.name;
						PlayerPrefs.SetString("I2 Language",sel.name);
						Singleton<Game>.Instance.Reconnect();
					}
			});
		} 
		else 
		{

			this.GetComponentInParent<SettingWindow>().ShowMainPanel();
		}

	}

	void ClearTable()
	{
		while (table.transform.childCount > 0) 
		{
			Transform child = table.transform.GetChild(0);
			// Destroy is deferred, so the child is detached first; otherwise the child count would
			// never drop and the loop would not end.
			child.parent = null;
			GameObject.Destroy(child.gameObject);
		}
	}
}
