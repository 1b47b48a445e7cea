/*
 * Mail button that opens the mail window and shows a badge with the total count of unread news and
 * personal mail.
 */
using UnityEngine;
using I2.Loc;

public class OpenMail : MonoBehaviour {

    public GameObject gCount;
    public UILabel labCount;
    private int mCount = 0;
    int frameControl = 0;
	// Use this for initialization
	void Awake () {
        mCount = GetUnReadMails();
        UpdateCount();
	}

    void Start(){
        UIButton btnMail = this.GetComponent<UIButton>();

        EventDelegate.Add(btnMail.onClick,delegate () {
            // Clones the mail window prefab under the UI root on each click.
            GameObject goWindow = NGUITools.AddChild(NGUITools.GetUIRoot().gameObject,Resources.Load(PathConst.GetMailWindow())as GameObject);
            goWindow.GetComponent<MailWindow>().ShowWindow(WindowShowEffect.COMMON);
        });
    }

    int GetUnReadMails(){
        return DataManager.Instance().GetNewsUnReadCount() + DataManager.Instance().GetMailsUnReadCount();
    }
     
	
	void FixedUpdate () {
        // Polls every 30 fixed steps, starting with the first, and updates the label only when the
        // count changes.
        if (frameControl++ % 30 == 0)
        {
            int tmp = GetUnReadMails();
            if (mCount != tmp)
            {
                mCount = tmp;
                UpdateCount();
            }
        }
	}

    void UpdateCount(){
        labCount.text = mCount.ToString();
        NGUITools.SetActive(gCount,mCount > 0);
    }
}
