/*
 * Shows one row of the ranking list. A caller stores a ranking_info with SetDataInfo and then
 * calls UpdateUI, which fills the rank, level, name and cup labels and picks a level background
 * from the champion time. The same stored record drives two buttons: one visits that player's
 * castle through a network request that opens the battle scene, and one shows a tooltip spelling
 * out the champion time. Visits share the static RankWindowSP.loadingNet flag, so only one request
 * runs at a time.
 */
using UnityEngine;

public class RankListItem : MonoBehaviour
{
    public UILabel labelRankIndex;
    public UISprite levelBackgroundSprite;
    public UILabel labelLevel;
    public UILabel labelName;
    public UILabel labelCupCount;
    public UISprite spriteCityIcon;

    /// <summary>
    /// Set by SetDataInfo and read by UpdateUI and both button handlers, so SetDataInfo must be
    /// called before any of them.
    /// </summary>
    private ranking_info rankInfo;

    public void SetDataInfo(ranking_info info)
    {
        rankInfo = info;
    }

    public void UpdateUI()
    {
        SetRank(rankInfo.Rank);
        SetLevel(rankInfo.Level, rankInfo.Champion);
        labelName.text = rankInfo.Nickname;
        labelCupCount.text = rankInfo.Cups.ToString();
    }

    private void SetLevel(int level, long championTime)
    {
        labelLevel.text = level.ToString();
        SetChampionBackground(championTime);
    }

    private void SetRank(int rankIndex)
    {
        string t = string.Empty;
        // Only ranks 1 to 3 get an English suffix: rank 2 shows "2nd", while rank 4 shows just
        // "4".
        if (rankInfo.Rank == 1)
            t = "st";
        else if (rankInfo.Rank == 2)
            t = "nd";
        else if (rankInfo.Rank == 3)
            t = "rd";
        labelRankIndex.text = rankInfo.Rank.ToString() + t;
    }

    private void SetChampionBackground(long championTime)
    {
        string spStr = string.Empty;
        // championTime is read as seconds, and integer division floors it. For example, 7199 gives
        // hour 1 (level2) and 25200 gives hour 7 (level5).
        int hour = (int)(championTime / 3600);
        if (hour >= 21)
            spStr = "level7";
        else if (hour >= 14)
            spStr = "level6";
        else if (hour >= 7)
            spStr = "level5";
        else if (hour >= 3)
            spStr = "level4";
        else if (hour >= 2)
            spStr = "level3";
        else if (hour >= 1)
            spStr = "level2";
        else if (championTime > 0)
            spStr = "level1";
        // With no champion time the sprite falls back to
        // level0.
        else
            spStr = "level0";
        levelBackgroundSprite.spriteName = spStr;
    }

    //访问城堡
    public void OnBtnVisitCity()
    {
        // Ignores clicks while any visit request is still pending.
        if (RankWindowSP.loadingNet)
            return;
        // A player cannot visit their own castle; an error tip is shown instead.
        if (rankInfo.Player_id == DataManager.Instance().Player.Player_id)
        {
            TipShow.MsgTipError(I2.Loc.ScriptLocalization.Get("VisitSelfCastleError"));
            return;
        }

        NetLoadingHandler.Instance().StartLoading(1.0f);
        RankWindowSP.loadingNet = true;
        // The callback clears the pending flag and the loading overlay first, then builds PVP
        // island data from this row's level, nickname and cups.
        Network.Client.get_pvp_battle_data(rankInfo.Player_id, 0, (mi2, obj2) =>
        {
            RankWindowSP.loadingNet = false;
            NetLoadingHandler.Instance().EndLoading();
            var wid = new Planet.WorldIslandData() { data = new island_data(), type = Planet.BattleType.PVP };
            wid.data.Enemy_type = enemy_type.Pvp;
            wid.data.Level = rankInfo.Level;
            wid.data.Name = rankInfo.Nickname;
            wid.data.Pk = rankInfo.Cups;
            pvp_battle_data pvpBattleData = RpcResult.getResult<pvp_battle_data>(mi2, obj2);
            attacker_forces noForces = null;
            // A visit carries no attacker forces, so null is passed for them, and the scene opens
            // in Visited mode.
            BattleSceneHandler.SetArgs(new BSHandlerArgs(new PlaneHexMap.BattleData(0, wid, noForces, pvpBattleData), pvpBattleData, InitType.Visited, false), null);
            BattleSceneHandler.Run();

        });
    }

    //查看冠军
    public void OnBtnChampionClick()
    {
        // Rows with no champion time have no tooltip.
        if (rankInfo.Champion <= 0)
            return;
        UIWidget widget = levelBackgroundSprite.GetComponent<UIWidget>();
        Camera viewCam = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));

        // The sprite's world position is converted into the UI camera's local space, and the
        // tooltip is placed there at its CB corner.
        Vector3 pos = viewCam.transform.InverseTransformPoint(levelBackgroundSprite.transform.position);
        EditorTooltip.GetTooltip().ShowTooltip(FormatChampionString(), pos, false, EditorTooltip.CornerType.CB, EditorTooltip.TextOverflow.ResizeFreely);
    }

    private string FormatChampionString()
    {
        string tempText = string.Empty;
        if (rankInfo.Champion <= 0)
        {
            tempText = string.Empty;
        }
        else
        {
            // Picks the largest unit: days plus leftover hours, else hours, else minutes, else
            // seconds. For 90000 seconds, day is 1 and hour is (90000 - 86400) / 3600 = 1, giving
            // Format1 with 1 and 1. 5400 gives Format2 with 1 hour, 150 gives Format4 with 2
            // minutes, and 45 gives Format5 with 45.
            int day = (int)(rankInfo.Champion / (3600 * 24));
            tempText = day > 0 ? I2.Loc.ScriptLocalization.Get("Rank/ChamptionTipFormat1") : I2.Loc.ScriptLocalization.Get("Rank/ChamptionTipFormat2");
            if (day > 0)
            {
                int hour = (int)(rankInfo.Champion - day * 24 * 3600) / 3600;
                tempText = string.Format(tempText, day, hour);
            }
            else
            {
                int hour = (int)(rankInfo.Champion / 3600);
                if (hour > 0)
                {
                    tempText = string.Format(tempText, hour);
                }
                else
                {
                    if (rankInfo.Champion / 60 > 0)
                    {
                        tempText = I2.Loc.ScriptLocalization.Get("Rank/ChamptionTipFormat4");
                        tempText = string.Format(tempText, (int)(rankInfo.Champion / 60));
                    }
                    else
                    {
                        tempText = I2.Loc.ScriptLocalization.Get("Rank/ChamptionTipFormat5");
                        tempText = string.Format(tempText, (int)(rankInfo.Champion));
                    }
                }
            }
        }
        return tempText;
    }
}
