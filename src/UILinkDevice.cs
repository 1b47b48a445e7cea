/*
 * Drives a dialog for linking an account between devices through four panels, only one of which is
 * active at a time. Each enable opens Select. The old-device path goes to LinkType and then
 * GetCode, which requests a code with wait_new_device and shows the reply. The new-device path
 * goes to SetCode, where the entered code is sent with bind_old_device, and the game reconnects
 * when the reply arrives. OpenPanel switches panels and sets the tip text together.
 */
using System.Collections.Generic;
using UnityEngine;

using Thrift.Async;
using System.Reflection;

// 用以处理关联设备
public class UILinkDevice : MonoBehaviour
{
    /// <summary>
    /// Enum values double as indices into panelList, so their order must match the Add order in
    /// Awake; Count bounds the loop in OpenPanel.
    /// </summary>
    public enum PanelType
    {
        Select = 0,   // 让玩家选择是
        LinkType, // 选择link方式，
        GetCode, // 获取code,
        SetCode, // setcode,
        Count,
    }

    public GameObject panel1_select;
    public GameObject panel2_linkType;
    public GameObject panel3_getCode;
    public GameObject panel4_setCode;

    public GameObject btnOldDevice;
    public GameObject btnNewDevice;

    public GameObject btnLinkAnother;
    public GameObject btnLinkIOS;

    public UILabel labTip;
    public GameObject btnConfirmCode;

    public UILabel labGetCode;
    public UILabel labSetCode;
    public UILabel labTimeout; // 倒数时间


    private List<GameObject> panelList = new List<GameObject>();

    void Awake()
    {
        panelList.Add(panel1_select);
        panelList.Add(panel2_linkType);
        panelList.Add(panel3_getCode);
        panelList.Add(panel4_setCode);


        // Awake runs once per instance, so handlers are not added again when the object is
        // re-enabled.
        UIEventListener.Get(btnOldDevice).onClick += this.OnOldDeviceHandler;
        UIEventListener.Get(btnNewDevice).onClick += this.OnNewDeviceHandler;
        UIEventListener.Get(btnConfirmCode).onClick += this.OnConfirmCodeHandler;
        UIEventListener.Get(btnLinkAnother).onClick += this.OnLinkAnotherHandler;
        UIEventListener.Get(btnLinkIOS).onClick += this.OnLinkIOSHandler;

    }

    void OnEnable()
    {
        // Every enable resets the dialog to the Select panel.
        OpenPanel(PanelType.Select);
    }

    /// <summary>
    /// 老设备
    /// </summary>
    /// <param name="sender"></param>
    void OnOldDeviceHandler(GameObject sender)
    {
        OpenPanel(PanelType.LinkType);
    }

    /// <summary>
    /// 新设备
    /// </summary>
    /// <param name="sender"></param>
    void OnNewDeviceHandler(GameObject sender)
    {

        OpenPanel(PanelType.SetCode);
    }

    /// <summary>
    /// 确定提交code
    /// </summary>
    /// <param name="sender"></param>
    void OnConfirmCodeHandler(GameObject sender)
    {
        string code = labSetCode.text;

        if (!string.IsNullOrEmpty(code))
        {

            // Only iOS and Android send a request, and other platforms do nothing. iOS sends
            // IOSUtil.GetUUID with HOT_APP_STORE, and Android sends the Unity device identifier
            // with HOT_GOOGLE.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Network.Client.bind_old_device(code, IOSUtil.GetUUID(), account_channel.HOT_APP_STORE, (MethodInfo mi, object obj) =>
                {
                    // The reply's contents are not read; the game reconnects whatever the reply
                    // holds.
                    Singleton<Game>.Instance.Reconnect();
                });
            }
            else if(Application.platform == RuntimePlatform.Android)
            {
                Network.Client.bind_old_device(code, SystemInfo.deviceUniqueIdentifier, account_channel.HOT_GOOGLE, (MethodInfo mi, object obj) =>
                {
	                // rpc回复后不用弹出提示
	                Singleton<Game>.Instance.Reconnect();
                });
            }
            
        }
    }

    /// <summary>
    /// 打开link页面了
    /// </summary>
    /// <param name="sender"></param>
    void OnLinkAnotherHandler(GameObject sender)
    {
        // Clearing first keeps an earlier code from showing while the request is pending.
        labGetCode.text = "";
        this.OpenPanel(PanelType.GetCode);
        Network.Client.wait_new_device((MethodInfo mi, object obj) =>
        {
            // The label is filled in only when the asynchronous reply arrives.
            string linkCode = RpcResult.getResult<string>(mi, obj);
            labGetCode.text = linkCode;
        });
    }

    void OnLinkIOSHandler(GameObject sender)
    {

    }

    void OpenPanel(PanelType type)
    {
        // Loops over the four panel indices, so panelList must hold four entries. The selected one
        // is shown with its tip and the rest are hidden.
        for (int i = 0; i < (int)PanelType.Count; i++)
        {
            if (i == (int)type)
            {
                this.SetPanelTip(type);
                panelList[i].SetActive(true);
            }
            else
            {
                panelList[i].SetActive(false);
            }
        }
    }

    // 设置panel提示状态
    void SetPanelTip(PanelType type)
    {
        if (type == PanelType.Select)
        {
            labTip.text = "if you want to play on two devices or would like to transfer you account to a new divce, you can do it here.";
        }
        else if (type == PanelType.LinkType)
        {
            labTip.text = "Choose the type of the device you want to link to";
        }
        else if (type == PanelType.GetCode)
        {
            labTip.text = "Warning: Never give out this code to anyone else!It is for personal use only.Note that this link will be permanent.";
        }
        else if (type == PanelType.SetCode)
        {
            labTip.text = "To get a link code: on the old device, go to the link Screen and tap the \"This is the OLD devide\" button\".";
        }
    }

}
