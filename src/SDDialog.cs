/*
 * SDDialog is a window with no behaviour of its own. SDDialogNode links panels both ways. GoPre
 * asks the node's SDPanel to show the previous node and does nothing at the first node.
 */
using UnityEngine;
using GameConfigs;

public class SDDialog : BaseWindow
{
    void Start()
    {
    }

    void Update()
    {
    }
}

public class SDDialogNode
{
    public SDDialogNode Pre;
    public SDDialogNode Nxt;
    public GameObject Panel;
    public GameObject Dialog;

    public void GoPre()
    {
        if (Pre == null)
        {
            return;
        }
        Panel.GetComponent<SDPanel>().Show(Pre);
    }

    public void CloseAll()
    {
        Panel.GetComponent<SDPanel>().Close();
    }
}
