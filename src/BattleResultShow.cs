/*
 * Builds the end-of-battle result panel when it starts. The win or lose state is read from
 * BattleReport's result code and drives the backgrounds, music, titles and sub-title. On a win,
 * gained resources are listed as pooled WinItem entries under a UITable. Every lost unit is listed
 * as a pooled LostItem entry. The static bServerFinishback flag gates both ways out of the panel:
 * OnTouchClick and OnBtnShared do nothing until it is true, and OnDestroy sets it back to false so
 * the next panel waits again. Close then picks the map scene to return to.
 */
using UnityEngine;
using System;
using Planet;
using PlaneHexMap;
using I2.Loc;

public class BattleResultShow : MonoBehaviour
{
    /// <summary>
    /// Static, so all instances share it. Nothing in this class sets it to true; the two exit
    /// handlers only read it, and OnDestroy clears it.
    /// </summary>
    public static bool bServerFinishback = false; // 后台是否已经确定战斗结果
    
    public GameObject objWinBackground;
    public GameObject objLoseBackground;
    public GameObject lstGirds;
    public GameObject lstLost;
    public GameObject objEmptyGainTip;
    public GameObject objEmptyLoseTip;
    public GameObject objBackground;
    public GameObject objbtnShared;
    public UISprite spriteMaskBackground;
    public UITexture textureSubContentBackground;
    public GameObject objLightCup;
    public UISprite spriteLightCup;
    public UILabel labelTitleLeft;
    public UILabel labelTitleRight;
    public UILabel labelSubTitle;
    
    /// <summary>
    /// Start fills the panel once, in a fixed order: background and titles first, then music,
    /// gained resources and lost units.
    /// </summary>
    void Start()
    {
        SetResultBackground();
        SetBackgroundMusic();

        SetWinResources();

        SetLostUnits();

        // The share button is shown only for PvP battles.
        objbtnShared.SetActive(WorldBattle.GetInstance().IsBattlePvp());
    }

    private void SetBackgroundMusic()
    {
        bool isValue = BattleReport.Instance().Result().resultCode == ResultCode.Win ? true : false;
        
        string sound = isValue ? "battle_victory" : "battle_failed";
        AudioManager.Play(sound, null, 0f);
    }

    private void SetWinResources()
    {
        GameObject lastitem = null;
        string strResDes = string.Empty;
        bool isShowEmptyTip = true;
        // When true, a tooltip describing the first listed gold, wood or stone entry is attached
        // to that entry after the list is built.
        bool isTutorialBt = NewbiewLevelUtil.IsAwardTipShow(WorldBattle.GetInstance().battleData.island.data.Level_player_id);
        
        bool isValue = BattleReport.Instance().Result().resultCode == ResultCode.Win ? true : false;
        if (isValue)
        {
            int resInt = 0;

            // The PK reward comes from pve_data if present, otherwise from pvp_objs. If neither
            // exists it stays 0 and no PK entry is added.
            if(BattleReport.Instance().Data().pve_data != null)
            {
                resInt = BattleReport.Instance().Data().pve_data.Reward_pk;
            }
            else if(BattleReport.Instance().Data().pvp_objs != null)
            {
                resInt = BattleReport.Instance().Data().pvp_objs.Reward_pk;
            }

            if (resInt > 0)
            {
                isShowEmptyTip = false;
                AddWinItem(resource_type.PK, resInt);
            }

            // lastitem keeps the first of gold, wood or stone that is added; the PK entry never
            // counts. Example: gold 0, wood 50, stone 20 adds wood then stone, and lastitem and
            // the tooltip text both belong to wood.
            resInt = BattleReport.Instance().Data().island.data.Gold;
            if (resInt > 0)
            {
                isShowEmptyTip = false;
                lastitem = AddWinItem(resource_type.GOLD, resInt);
                if (isTutorialBt)
                {
                    strResDes = ProductRes.getResDesc(resource_type.GOLD);
                }
            }

            resInt = BattleReport.Instance().Data().island.data.Wood;
            if (resInt > 0)
            {
                isShowEmptyTip = false;
                GameObject resobj = AddWinItem(resource_type.WOOD, resInt);
                if (lastitem == null)
                {
                    lastitem = resobj;
                    if (isTutorialBt)
                    {
                        strResDes = ProductRes.getResDesc(resource_type.WOOD);
                    }
                }
            }

            resInt = BattleReport.Instance().Data().island.data.Stone;
            // Stone is listed only when the player's StoneCapcity is above 0, even if the island
            // reports stone.
            if (resInt > 0 && DataManager.Instance().Player.StoneCapcity > 0)
            {
                isShowEmptyTip = false;
                GameObject resobj = AddWinItem(resource_type.STONE, resInt);
                if (lastitem == null)
                {
                    lastitem = resobj;
                    if (isTutorialBt)
                    {
                        strResDes = ProductRes.getResDesc(resource_type.STONE);
                    }
                }
            }

            // The empty tip shows only when no entry was added. Reposition lays out the spawned
            // children in the table. On a loss this whole block is skipped.
            objEmptyGainTip.SetActive(isShowEmptyTip);
            if (!isShowEmptyTip)
            {
                lstGirds.GetComponent<UITable>().Reposition();
            }

            //最后一个按钮添加小气泡
            if (lastitem != null && isTutorialBt)
            {
                UIWidget widget = lastitem.GetComponent<WinItem>().GetComponent<UIWidget>();
                // The item's world position is turned into this panel's local space. It is then
                // moved right by half the item's widget width before the tooltip is placed there.
                Vector3 pos = this.transform.InverseTransformPoint(lastitem.transform.position);
                pos = pos + new Vector3(widget.width / 2, 0f);
                EditorTooltip.GetTooltip().ShowTooltip(strResDes, pos, false,
                        EditorTooltip.CornerType.CB, EditorTooltip.TextOverflow.ResizeFreely);
            }
        }
    }

    private void SetLostUnits()
    {
        bool isShowEmptyTip = true;

        // Mercenaries are listed before Own_forces. Each force gets one entry, and the empty tip
        // shows only when both lists are empty.
        attacker_forces losedata = BattleReport.Instance().Result().attackerLoseForces;
        for (int i = 0; i < losedata.Mercenaries.Count; ++i)
        {
            force item = losedata.Mercenaries[i];
            isShowEmptyTip = false;
            AddLoseItem(item);
        }

        for (int i = 0; i < losedata.Own_forces.Count; ++i)
        {
            force item = losedata.Own_forces[i];
            isShowEmptyTip = false;
            AddLoseItem(item);
        }

        objEmptyLoseTip.SetActive(isShowEmptyTip);
        if (!isShowEmptyTip)
        {
            lstLost.GetComponent<UITable>().Reposition();
        }
    }

    private void AddLoseItem(force data)
    {
        // Entries come from the scene's pool by name and are parented under the list. Their scale
        // is then set to 1 so the spawned object is not left at some other scale.
        var go = Scene.GetPool().Spawn("LostItem").gameObject;
        go.transform.parent = lstLost.transform;
        go.transform.localScale = new Vector3(1, 1, 1);

        LostItem script = go.GetComponent<LostItem>();
        script.SetData(data);
    }

    private GameObject AddWinItem(resource_type resType, int iCount)
    {
        // Same pooled pattern as AddLoseItem. The spawned object is returned so SetWinResources
        // can attach the tooltip to it.
        var go = Scene.GetPool().Spawn("WinItem").gameObject;
        go.transform.parent = lstGirds.transform;
        go.transform.localScale = new Vector3(1, 1, 1);

        WinItem script = go.GetComponent<WinItem>();
        script.SetResInfo(resType, iCount);

        return go;
    }



    /// <summary>
    /// Unity defers Destroy to the end of the frame, so Close still runs in this call. OnDestroy
    /// then clears bServerFinishback.
    /// </summary>
    public void OnTouchClick()
    {
        if(bServerFinishback)
        {// 后台已经确定战斗结果
            Destroy(this.gameObject);
            Close();   
        }
    }

    /// <summary>
    /// Only a won battle on a ResIsland returns to that island's scene. A loss, any other island
    /// type, or missing battle or island data returns to the world map.
    /// </summary>
    private void Close()
    {
        // 退出到世界大地图或者资源岛屿大地图
        if (WorldBattle.GetInstance().battleData != null
            && WorldBattle.GetInstance().battleData.island != null)
        {
            WorldIslandData island = WorldBattle.GetInstance().battleData.island;
            bool isResIslandType = (island.type == BattleType.ResIsland);
            bool isWorldWin = (BattleReport.Instance().Result().resultCode == ResultCode.Win);

            if (isResIslandType && isWorldWin)
            {
                ResIslandSceneHandler.Run(island.data.Island_id, false);
            }
            else
            {
                WorldSceneHandler.Run(false);
            }
        }
        else
        {
            WorldSceneHandler.Run(false);
        }
    }

    /// <summary>
    /// isValue toggles the win-only background and the light cup. It also chooses which texture to
    /// load from Resources under PathConst.ResBattleTexRoot.
    /// </summary>
    void SetResultBackground()
    {
        bool isValue = BattleReport.Instance().Result().resultCode == ResultCode.Win ? true : false;

        objBackground.gameObject.SetActive(isValue);
        string texPath = isValue ? "win_bk" : "lose_bk";
        textureSubContentBackground.mainTexture = Resources.Load(PathConst.ResBattleTexRoot + texPath) as Texture;

        objLightCup.SetActive(isValue);

        
        string languages = ScriptLocalization.Get("Normal/LanguagesSuf");
        // The left and right titles and their effect colour are set only when the language suffix
        // is "Ch"; otherwise they keep their prefab values.
        if (languages.Equals("Ch"))
        {
            labelTitleLeft.text = isValue ? ScriptLocalization.Get("Battle/ResultWinTitleL") : ScriptLocalization.Get("Battle/ResultFailTitleL");
            labelTitleRight.text = isValue ? ScriptLocalization.Get("Battle/ResultWinTitleR") : ScriptLocalization.Get("Battle/ResultFailTitleR");
            Color effectColor = Color.red;
            if (isValue)
            {
                // Fixed RGB tints: one for the win title effect, one for the loss.
                effectColor = new Color(0.478431373f, 0.027450980f,0.196078431f);
            }
            else
            {
                effectColor= new Color(0.121568627f, 0.333333334f, 0.411764706f);
            }
            labelTitleLeft.effectColor = effectColor;
            labelTitleRight.effectColor = effectColor;
        }
        

        // The sub-title text and colour are set for every language.
        labelSubTitle.text = isValue ? ScriptLocalization.Get("Battle/ResultSubWinTitle") : ScriptLocalization.Get("Battle/ResultSubFailTitle");
        labelSubTitle.color = isValue ? new Color(0.96078431372549019607843137254902f, 0.37647058823529411764705882352941f, 0.43137254901960784313725490196078f)
                                    : new Color(0.56078431372549019607843137254902f, 0.42352941176470588235294117647059f, 0.972549019607843137254901960784314f);
        objWinBackground.SetActive(isValue);
        objLoseBackground.SetActive(!isValue);
    }
    /// <summary>
    /// Once the result is final, the panel is destroyed and the share panel opens for this battle
    /// ID. Close runs when the callback reports true, and Close is also passed as the last
    /// argument.
    /// </summary>
    public void OnBtnShared()
    {
        if (bServerFinishback)
        {// 后台已经确定战斗结果
            Destroy(this.gameObject);
            ReportSharePanel.Shared(WorldBattle.GetInstance().battleData.battleID,true,Vector3.zero,(val)=>{
                if(val){
                    Close();
                }
            },Close);
        }
    }

    protected void OnDestroy()
    {
        // Clearing the static flag here means the next result panel waits for its own
        // confirmation.
        bServerFinishback = false;
    }
     
}
