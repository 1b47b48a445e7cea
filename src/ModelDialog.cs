/*
 * Keeps one shared modal message with a title, text, button label and callback. It reuses the
 * instance in curModelDlg or loads the prefab once. A request is ignored while a message of higher
 * Level is up, and the confirm button resets curLevel to Low.
 */
using UnityEngine;
using System;

public class ModelDialog : MonoBehaviour 
{
	public GameObject btnConfirm;
	public UILabel labTitle;
	public UILabel labText;
	public UILabel labBtn;
	public OnVoidHandler handler;
	public static GameObject curModelDlg;

	public static string url = "Prefab/UI/Common/ModelDialog.prefab";
    public enum Level
    {
        Low,
        Normal,
        Hight,
    }
    public static ModelDialog.Level curLevel;

    public static void Open(string title, string content,string btnName, OnVoidHandler handler,ModelDialog.Level level = ModelDialog.Level.Low)
	{
        // Levels compare by declaration order, so after a Normal message a Low request is dropped
        // until the button is pressed.
        if (curLevel > level)
        {
            return;
        }
        curLevel = level;
        LogDebug.Log("Open == >>" + content);
		
		if (null == curModelDlg)
		{
			Asset.Load(url, (UnityEngine.Object obj) => {
				GameObject res = obj as GameObject;
                // The load is asynchronous. If no UICamera draws the prefab's layer, nothing is
                // shown, yet curLevel has already been raised.
                UICamera uiCamera = UICamera.FindCameraForLayer(res.layer);
                if (null != uiCamera)
                {
                    curModelDlg = NGUITools.AddChild(uiCamera.transform.parent.gameObject, res); 
                    ModelDialog dialog = curModelDlg.GetComponent<ModelDialog>();
                    dialog.SetTitle(title);
                    dialog.SetContent(content);
                    dialog.SetBtnName(btnName);
                    dialog.SetHandler(handler);
                }

			});
		}
		else
		{
			curModelDlg.SetActive (true);
			ModelDialog dialog = curModelDlg.GetComponent<ModelDialog>();
			dialog.SetTitle(title);
			dialog.SetContent(content);
            dialog.SetBtnName(btnName);
			dialog.SetHandler(handler);
		}
	}

	/// <summary>
	/// Destroys the shared instance and forgets it, leaving curLevel unchanged.
	/// </summary>
	public static void Close()
	{
		if (curModelDlg != null)
		{
			Destroy(curModelDlg);
		}
		curModelDlg = null;
	}
	
	public void SetTitle(string strTitle)
	{
		this.labTitle.text = strTitle;
	}

	public void SetContent(string strText)
	{
		this.labText.text = strText;
	}

	public void SetHandler(OnVoidHandler handler)
	{
		this.handler = handler;
	}

	public void SetBtnName(string strName)
	{
		this.labBtn.text = strName;
	}

	private void Start()
	{
		UIEventListener.Get(btnConfirm).onClick = delegate(GameObject sender) 
		{
			if(handler != null)
			{
				// The dialog is hidden and the callback run only when a handler is set.
				curModelDlg.SetActive(false);
				handler();
			}
            curLevel = Level.Low;
        };
	}
}
