/*
 * A marker spawned by ChestMining over one candidate tile: clicking its button opens a confirm
 * dialog, and only OK hands the tile index back through SelectPuzzle.
 */
using UnityEngine;
using I2.Loc;

public class ChestMiningGetPrize : MonoBehaviour
{
    /// <summary>
    /// idx and cm are assigned by ChestMining right after the marker is spawned.
    /// </summary>
    public int idx;
    public ChestMining cm;
    public UIButton btnSearch;
    // Use this for initialization
    void Start()
    {
        EventDelegate.Add(btnSearch.onClick, OnClick);
    }

    void OnClick()
    {
        ConfirmWindow dia = ConfirmWindow.GetDialog();
        dia.ShowDialog(true, ScriptLocalization.Get("ChestMiningSelectBox/Title"), ScriptLocalization.Get("ChestMiningSelectBox/Des"),delegate(bool ok )
        {
            if(ok)
                cm.SelectPuzzle(idx);
        });
    }
}
