/*
 * A button that slides the chat panel in from the right edge of the screen and back out, and loads
 * the panel from its prefab on the first click. While the panel is hidden it shows BBChat's unread
 * count as a badge, and it clears the count when the panel is shown. A click on any other NGUI
 * object hides the panel, except chat items, the input and the send button. The button is
 * deactivated until the main guide task is finished, and the panel is destroyed when the scene
 * quits.
 */
using UnityEngine;
using System.Collections.Generic;
public class UIChatPanel : MonoBehaviour {

    public string url = "Prefab/UI/UIChat/UIChatPanel.prefab";
    public UILabel labMsgNum;
    private Task task;
    private bool isShow;
    private Vector3 showPos;
    private Vector3 hidePos;
    private GameObject panel;
    private UIScrollView view;
    private UIChatList chatList;
    private int msgNum;
    private Scene scene;
    //panel width
    public float halfPanelWidth = 177f;
    public void Open() {
        Asset.Load(url,(obj) => {
            GameObject go = obj as GameObject;
            UICamera ui = UICamera.FindCameraForLayer(go.layer);
            if(null != ui) {
                panel = NGUITools.AddChild(ui.gameObject,go);
                Show(true);
            }
        });
    }
    private void Awake() {
        if (!Singleton<Guide.GuideManager>.Instance.IsMainTaskFinish) {
            this.gameObject.SetActive (false);
            return;
        }
        UIButton btn = GetComponent<UIButton>();
        EventDelegate.Add(btn.onClick,()=> {
            if(null == panel) {
                Open();
            }
            else {
                Show(true);
            }
        });
        Game.onNGUINofityEvent += OnNGUINofityEventHandler;
        //monitor scene destruction
        scene = Scene.GetCurScene();
        scene.onQuitEvent += OnSceneQuitHandler;
        labMsgNum.transform.parent.gameObject.SetActive(false);
    }

    void Update() {
        // msgNum remembers the count last shown, so the badge is only updated when the count
        // changes while the panel is hidden.
        if(BBChat.newMsgNum != 0 && msgNum != BBChat.newMsgNum && !isShow) {
            msgNum = BBChat.newMsgNum;
            labMsgNum.text = BBChat.newMsgNum.ToString();
            labMsgNum.transform.parent.gameObject.SetActive(true);
        }
    }
    
    private void OnSceneQuitHandler(Scene scene) {
        if(null != scene) {
            scene.onQuitEvent -= OnSceneQuitHandler;
        }
        scene = null;
        Destroy(panel);
    }
    private void OnNGUINofityEventHandler(GameObject sender,string eventName) {
        // Clicks are filtered by object name, so the panel stays open while the user works with
        // chat items, the input or the send button.
        if(eventName == "OnClick" && sender != panel && isShow && sender != gameObject && !sender.name.Contains("ChatItem") 
            && !sender.name.Contains("Input") && !sender.name.Contains("BtnChat")) {
            Show(false);
        }
    }
    
    public void Show(bool isShow) {
        UIRoot root = NGUITools.FindInParents<UIRoot>(this.gameObject);
        // Converts the screen width to UIRoot units. For example, activeHeight 640 on a 1280x720
        // screen gives a ratio of 0.889 and a width of 1138, so hidePos.x is 569+177=746 and
        // showPos.x is 569−177=392.
        float ratio = (float)root.activeHeight / UnityEngine.Screen.height;
        int width = Mathf.CeilToInt(Screen.width * ratio);
        hidePos = new Vector3(width*0.5f + halfPanelWidth,0f,0f);
        showPos = new Vector3(width*0.5f - halfPanelWidth,0f,0f);
        //设置panel的高度
        BoxCollider col = panel.GetComponent<BoxCollider>();
        // The collider height is set to the full UI height, so the panel blocks clicks along the
        // whole screen height.
        col.size = new Vector3(col.size.x,root.activeHeight,col.size.z);
        if(null != task && task.Running) {
            task.Stop();
        }
        // Shared with BBChat, which can then tell whether the chat is on screen.
        this.isShow = BBChat.isShow = isShow;
        if(isShow) {
            // Starts from the hidden spot, so the panel always slides in fully even if a previous
            // slide was stopped midway.
            panel.transform.localPosition = hidePos;
            task = new Task(Popup(showPos), false, true);
            //设置已经查看未读信息
            BBChat.RefreshMsgID();
            msgNum = BBChat.newMsgNum = 0;
            labMsgNum.transform.parent.gameObject.SetActive(false);
        }
        else {
            //hide panel
	        panel.transform.localPosition = showPos;
            task = new Task(Popup(hidePos), false, true);

            // The list is looked up lazily and cached, because the panel exists only after Open's
            // load completes.
            if(null == chatList) {
                chatList = panel.GetComponentInChildren<UIChatList>();
            }
            chatList.HideSelectedItem();
        }
    }
    
    /// <summary>
    /// Each frame lerps from the current position by the elapsed fraction of one second, so the
    /// motion eases out, and the panel snaps to the target after one second. For example, at 0.5 s
    /// a frame covers half the remaining distance. The loop also stops if the panel's transform is
    /// destroyed.
    /// </summary>
    private System.Collections.IEnumerator Popup(Vector3 targetPos) {
        Transform tran = panel.transform;
        if(null == view) {
            view = panel.GetComponentInChildren<UIScrollView>();
        }
        view.SetDragAmount(0.5f,0f,false);
        bool isArrvial = false;
        float percent = 0f;
        float totalTime = 1;
        float curTime = 0f;
        while(!isArrvial && null != tran) {
            curTime += Time.deltaTime;
            percent = curTime/totalTime;
            tran.localPosition = Vector3.Lerp(tran.localPosition,targetPos,percent);

            if(percent >= 1f) {
                tran.localPosition = targetPos;
                isArrvial = true;
            }
            yield return null;
        }
    }

    private void OnDestroy() {
        if (task != null && task.Running) {
            task.Stop();
        }
        Game.onNGUINofityEvent -= OnNGUINofityEventHandler;
        panel = null;
        chatList = null;
    }

}
