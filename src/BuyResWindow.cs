/*
 * Shows a purchase prompt that lists missing resources and a price, and runs the ok handlers when
 * the player confirms. GetDialog creates the prefab inactive under a root. ShowDialog then
 * registers the handler, fills the title, the description and the lackList of missing amounts,
 * sets the price and shows the window. OnEnable turns lackList into table rows, so the list must
 * be filled while the object is inactive. Confirm and cancel both hide the window and then destroy
 * it, so each instance serves one prompt.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuyResWindow : BaseWindow
{
    public event OnVoidHandler ok;
    public OnVoidHandler ok_handler;
    public OnVoidHandler cancel_handler;


    public UILabel title;
    public UILabel des;
    public UITable table;
    public UILabel priceAmount;
    public UISprite priceType;

    public UIButton okBtn;
    public UIButton cancelBtn;

    public GameObject LackResItem;

    /// <summary>
    /// Holds the missing resources waiting to be shown; AddItem appends to it, ClearItem empties it
    /// and OnEnable reads it.
    /// </summary>
    List<ResourceData> lackList = new List<ResourceData>();


    void OnEnable()
    {
        for (int i = 0; i < lackList.Count; ++i)
        {
            // Each row is a copy of the LackResItem template. Its first UISprite gets the small
            // cost-type icon from config and its first UILabel gets the amount.
            GameObject item = NGUITools.AddChild(table.gameObject, LackResItem);
            item.SetActive(true);
            UISprite icon = item.GetComponentInChildren<UISprite>();
            icon.spriteName = GameConfig.GeneralConfig[ConfigTableName.Cost_Type][lackList[i].type.ToString()][Cost_Type.Icon_small];
            UILabel amount_lab = item.GetComponentInChildren<UILabel>();
            amount_lab.text = lackList[i].amount.ToString();
        }
        table.repositionNow = true;
    }

    void Start()
    {
        EventDelegate.Add(okBtn.onClick, () => { OnClickOK(); });
        EventDelegate.Add(cancelBtn.onClick, () => { OnClickCancel(); });
    }

    public void SetTitle(string text)
    {
        title.text = text;
    }

    public void SetDes(string text)
    {
        des.text = text;
    }

    public void SetPrice(int type, int amount)
    {
        priceAmount.text = amount.ToString();
        priceType.spriteName = GameConfig.GeneralConfig[ConfigTableName.Cost_Type][type.ToString()][Cost_Type.Icon_small];
    }

    public void SetDiamonds(int amount)
    {
        priceAmount.text = amount.ToString();
        // Works like SetPrice with the cost type fixed at 4.
        priceType.spriteName = GameConfig.GeneralConfig[ConfigTableName.Cost_Type][4.ToString()][Cost_Type.Icon_small];
    }

    public void AddItem(int type, int amount)
    {
        ResourceData data = new ResourceData(type, amount);
        lackList.Add(data);
    }

    public void ClearItem()
    {
        Transform utrans = table.transform;
        // Destroy is deferred to the end of the frame, so the child count stays stable while this
        // loop runs.
        for (int i = 0; i < utrans.childCount; ++i)
        {
            GameObject.Destroy(utrans.GetChild(i).gameObject);
        }
        lackList.Clear();
    }

    public void ClearEvent()
    {
        this.ok = null;
    }

    public override void OnClickMask(GameObject mask)
    {
        OnClickCancel();
    }

    public override GUILAYER GetDepth()
    {
        return GUILAYER.GUI_TIPWINDOW;
    }

    public void OnClickOK()
    {
        // Hides first, then runs every handler added to ok, then destroys the window; the cancel
        // path skips the handlers.
        ShowDialog(false);
        if (this.ok != null)
        {
            ok();
        }
        DestroyWindow();
    }

    public void OnClickCancel()
    {
        ShowDialog(false);
        DestroyWindow();
    }

    public void ShowDialog(bool show)
    {
        if (show)
            ShowWindow();
        else
            HideWindow();
    }

    public void ShowDialog(bool show,string title,string des,int diamonds, List<ResourceData> datas, OnVoidHandler sure)
    {
        // Handlers accumulate across calls until ClearEvent drops them all.
        ok += sure;
        SetTitle(title);
        SetDes(des);
        ClearItem();
		foreach(var item in datas)
        {
            AddItem(item.type, item.amount);
        }
        SetDiamonds(diamonds);
        ShowDialog(show);
    }

    public static BuyResWindow GetDialog(GameObject root)
    {
        GameObject ret = NGUITools.AddChild(root, Resources.Load(PathConst.ResUIRoot + "Common/BuyResDialog") as GameObject);
        ret.SetActive(false);
        BuyResWindow dialog = ret.GetComponent<BuyResWindow>();
        return dialog;
    }

    public static BuyResWindow GetDialog()
    {
        BuyResWindow ret = GetDialog(NGUITools.GetUIRoot().gameObject);
        return ret;
    }
}
