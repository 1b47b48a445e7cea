/*
 * Hosts the research window as a chain of dialogs under content. Start loads the list prefab and
 * creates the root node, which holds an SDList configured with this panel's building_type. Each
 * later dialog is created with a parent, which links it as that parent's next node and shares the
 * parent's panel. Show activates a node, hides the root and restarts the list's fade-in when the
 * node is the root's direct child, then destroys every dialog after the shown node.
 */
using UnityEngine;

public class SDPanel : BaseWindow {
    protected SDDialogNode mDialogMain;

    protected GameObject prefabScience;

    SDList sdList;

    public int building_type = 1;
    public float strength = 3.0f;
    
    // Use this for initialization
    void Start() {

        prefabScience = Resources.Load("Prefab/UI/ScienceDevelop/Prefabs/Science") as GameObject;

        LoadResearch();
        //添加窗口动画
        ShowWindow( WindowShowEffect.COMMON);
    }
    
    public void DragScrollView( float amount ) {
        // Moves the first scroll view found under the panel vertically to the given drag amount,
        // without updating scrollbars.
        this.GetComponentInChildren<UIScrollView>().SetDragAmount(0,amount, false);
    }

    public void LoadResearch() {
        var node = Create(prefabScience , null);
        var list = node.Dialog.GetComponent<SDList>();
        list.building_type = building_type;
        list.DialogNode = node;
        sdList = list;
    }

    public SDDialogNode Create(GameObject prefab, SDDialogNode parent) {
        var node = new SDDialogNode();
        if (parent == null) {
            mDialogMain = node;
            node.Panel = this.gameObject;
        } else {
            node.Pre = parent;
            parent.Nxt = node;
            node.Panel = parent.Panel;
        }

        node.Dialog = NGUITools.AddChild(this.content.gameObject, prefab);
        return node;
    }

    public void Show(SDDialogNode node) {
        NGUITools.SetActive(node.Dialog, true);


        if (node.Pre == mDialogMain) {
            if(sdList != null)
                sdList.Show();

            NGUITools.SetActive(node.Pre.Dialog, false);
        }


        // Any dialog after the shown node is destroyed, so no forward step is kept.
        while (node.Nxt != null) {
            NGUITools.Destroy(node.Nxt.Dialog);
            node.Nxt = node.Nxt.Nxt;
        }
    }

    public void Close() {
        // The model is removed before the panel is destroyed. HideWindow also routes through here.
        ModelCamera.Instance.DeleteModel();
        NGUITools.Destroy(this.gameObject);
    }

    public override void HideWindow() {
        Close();
    }
}
