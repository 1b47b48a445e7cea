/*
 * Shows the one-key recruit confirmation window and gates its callback on gold. Open builds one
 * icon per army type and sums their gold cost from the Army config. OK closes the window and
 * passes that total to ConfirmCost, which runs the callback at once if the player has enough gold,
 * or otherwise offers to buy the shortfall with diamonds first. RecruitCostUnit reads a single
 * type's horse, iron, gold and time cost from the same table.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RecruitSystem
{
public class RecruitCostUnit
{
    public int gold;
    public int horse;
    public int iron;
    public int seconds;

    public RecruitCostUnit() { }

    public static RecruitCostUnit GetCostUnit(army_type army_type)
    {
        RecruitCostUnit unit = new RecruitCostUnit();
        // army_type.NULL yields a unit with every field 0 and reads no config.
        if (army_type != army_type.NULL)
        {
            int research_type_id = RecruitUtil.ArmyType2ID(army_type);
            unit.horse = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Army][research_type_id.ToString()][Army_Temp.horse]);
            unit.iron = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Army][research_type_id.ToString()][Army_Temp.iron]);
            unit.gold = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Army][research_type_id.ToString()][Army_Temp.need_gold]);
            unit.seconds = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Army][research_type_id.ToString()][Army_Temp.recruit_time]);
        }
        return unit;
    }
}

public class RecruitWindow : BaseWindow
{
    public delegate void OkDelegate();

    private OkDelegate ok;
    public UITable container;
    public UITable costTable;
    public GameObject itemPrefab;
    public UILabel goldLabel;
    public UILabel ironLabel;
    public UILabel horseLabel;

    private int gold;
    private int iron;
    private int horse;
    List<GameObject> items = new List<GameObject>();

    public RecruitWindow()
    {
    }

    public void Close()
    {
        HideWindow(()=>{
            DestroyWindow();
        });
    }

    /// <summary>
    /// NULL entries still get an icon but add no gold. gold is reset before summing, so the total
    /// covers only the types passed to this call.
    /// </summary>
    public void Open(List<army_type> types, OkDelegate ok)
    {
        ShowWindow(WindowShowEffect.COMMON);
        this.ok = ok;

        this.gold = 0;
        foreach (army_type t in types)
        {
            GameObject go = NGUITools.AddChild(container.gameObject, itemPrefab);
            go.SetActive(true);

            int research_type_id = RecruitUtil.ArmyType2ID(t);
            go.GetComponentInChildren<UITexture>().mainTexture = Resources.Load<Texture>(PathConst.ResArmyIconRoot + ArmyUtil.GetRoundIconName(research_type_id, CampBelongType.Camp_Mine));
            if (t != army_type.NULL)
            {
                gold += int.Parse(GameConfig.GeneralConfig[ConfigTableName.Army][research_type_id.ToString()][Army_Temp.need_gold]);
            }
        }
        container.repositionNow = true;
        SetCost(gold, 0, 0);
    }

    private void SetCost(int gold, int horse, int iron)
    {
        // The gold label is hidden at 0 and drawn red when the total exceeds the player's gold;
        // the horse and iron labels are always hidden.
        goldLabel.gameObject.SetActive(gold > 0);
        goldLabel.text = gold.ToString();
        goldLabel.color = gold <= DataManager.Instance().Player.Gold ? Color.white : Color.red;

        horseLabel.gameObject.SetActive(false);
        ironLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Always returns true. Example: a cost of 500 with 300 gold gives gold_res 200, so the buy
    /// dialog lists 200 gold while the diamond price is computed from the full 500.
    /// </summary>
    public static bool ConfirmCost(int gold, int iron, int horse, OkDelegate ok)
    {
        int gold_res = gold - DataManager.Instance().Player.Gold;

        if (gold_res <= 0)
        {
            ok();
            return true;
        }

        int diamonds = ResourceConvert.ResourceToDiamondsInRecruit(resource_type.GOLD, gold);

        List<ResourceData> resData = new List<ResourceData> ();
        resData.Add (new ResourceData (1, gold_res));
        BuyResWindow.GetDialog().ShowDialog (true, I2.Loc.ScriptLocalization.Get ("SpendDiamonds"),I2.Loc.ScriptLocalization.Get ("SpendDiamondsDes"), diamonds, resData, () => {
            // The diamond balance is checked when the player confirms; if it is short, recharge
            // opens and ok is not called.
            if (diamonds > DataManager.Instance().Player.Diamond){
                GotoRecharge.Show();
            }
            else{
                ok();
            }
        } );

        return true;
    }

    public void OK()
    {
        // The window closes first, then the stored gold total from Open goes through ConfirmCost.
        Close();
        ConfirmCost(gold, iron, horse, ok);
    }

    public override GUILAYER GetDepth()
    {
        return GUILAYER.GUI_TIPWINDOW;
    }

    /// <summary>
    /// Each call instantiates a new window prefab under the UI camera; Close hides it and then
    /// calls DestroyWindow.
    /// </summary>
    public static RecruitWindow GetWindow()
    {
		Camera camera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
		GameObject newDialog =
                NGUITools.AddChild(camera.gameObject, Resources.Load(PathConst.RecruitWindow) as GameObject);
		RecruitWindow ui = newDialog.GetComponent<RecruitWindow>();
        return ui;
    }
}
}
