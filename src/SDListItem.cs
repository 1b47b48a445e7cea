/*
 * Drives one research tile in the list. Assigning ResearchType sets the head texture and calls
 * Init, which loads the research data and runs its checks in order. The first failing check stores
 * its message in LastErrorTip and leaves the tile inactive; passing every check shows the gold
 * cost instead. Clicking the tile opens an SDUp upgrade dialog, or shows the stored tip when the
 * tile is inactive. The Help button opens an SDItemInfo dialog, and both dialogs are chained after
 * the SDList's dialog node. FixedUpdate ticks a countdown while research runs and re-runs Init
 * once it ends.
 */
using UnityEngine;

public class SDListItem : MonoBehaviour {
    public UIButton Help;
    //单位黄金数值直接写在Label中
    public UILabel Cost;
    public UITexture Head;
    public UISprite Bg;
    public UILabel Tip;
    public UISprite Gold;
    public UILabel zeroTip;
    public UISprite Bg2;

    /// <summary>
    /// Init loads this. It stays null until ResearchType is assigned, which keeps FixedUpdate idle.
    /// </summary>
    private research_data data;

    /// <summary>
    /// Holds the upgrade row for the next level, or -1 when the research is already at its top
    /// level.
    /// </summary>
    public int ResearchUpID;

    protected int researchType;

    /// <summary>
    /// Holds the message for the first failed check in Init, or the remaining research time. It is
    /// shown in Tip and used as the click error.
    /// </summary>
    protected string LastErrorTip;

    /// <summary>
    /// Stays true until Init passes every check. It controls which widgets show and whether the
    /// tile gets the disabled tint.
    /// </summary>
    protected bool InActive = true;

    private GameObject prefabInfo;
    private GameObject prefabUp;

    private float timestart;

    /// <summary>
    /// Set while a countdown runs, so that FixedUpdate re-runs Init exactly once after the
    /// countdown ends.
    /// </summary>
    private bool bupdate = false;

    public int ResearchType {
        set {
	        researchType = value;
            research_data data = ScienceSys.Instance().GetResearchData(researchType);
            SetHeadTexture(Head, researchType, CampBelongType.Camp_Mine);


            NGUITools.SetActive(zeroTip.gameObject, false);
            NGUITools.SetActive(Help.gameObject, true);

            Init();
        }
    }

    void UpdateUI() {
        // An inactive tile shows the tip instead of the cost and the gold icon.
        NGUITools.SetActive(Cost.gameObject, !InActive);
        NGUITools.SetActive(Gold.gameObject, !InActive);
        NGUITools.SetActive(Tip.gameObject, InActive);

        Head.color = InActive ? NGUIColor.Disable : NGUIColor.Normal;
        Bg.color = InActive ? NGUIColor.Disable : NGUIColor.Normal;

        Tip.text = LastErrorTip;
    }

    private int GetUpID( int _level ) {
        return Research_Upgrade.GetID(researchType, _level);
    }

    public static void SetHeadTexture(UITexture head, int type, CampBelongType campType) {
        head.mainTexture = ScienceSys.GetSquareHeadTexture(type,campType);
    }

    void Init() {
        data = ScienceSys.Instance().GetResearchData(researchType);
        InActive = true;

        // Bg2 shows while the research is in progress, that is, while its finish time lies after
        // the current GMT time.
        NGUITools.SetActive(Bg2.gameObject, (TimeUtil.GetDateTime(data.Finish_time) > TimeUtil.Local2GMT()));

        // The checks run in this order: top level, research in progress, castle level, expedition
        // building level, institute level. Each failure returns with InActive still true.
        ResearchUpID = GetUpID(data.Level + 1);
        if ( ResearchUpID == -1 ) {
            LastErrorTip = I2.Loc.ScriptLocalization.Get("Science/Topest");
            UpdateUI();
            return;
        }

        //检查是否在研究中
        if (TimeUtil.GetDateTime( data.Finish_time ) > TimeUtil.Local2GMT())
        {
            LastErrorTip = TimeUtil.EndFormat(TimeUtil.GetDateTime(data.Finish_time));
            UpdateUI();
            return ;
        }


        int minNeedLevel = Research.GetStrongholdLevel(researchType);
        int nowLevel = Construction.BuildingManager.Instance.GetCastle().level;
        if(minNeedLevel > nowLevel)
        {
            LastErrorTip = string.Format(I2.Loc.ScriptLocalization.Get("Science/NeedMainBuildLv") , minNeedLevel );
            UpdateUI();
            return ;
        }

        Construction.BuildingData bd = null;

        //检查是否开启远征
        int expeditionMinLevel = Research.GetExpeditionLevel(researchType);
        if(expeditionMinLevel != 0)
        {
            int expeditionLevel = 0;
            if (expeditionMinLevel != 0)
            {
                System.Collections.Generic.List<Construction.BuildingData> buildingDatas = Construction.BuildingManager.Instance.GetByType((int)building_type.YUANZHENGYINGDI);
                foreach (var bd2 in buildingDatas)
                {
                    // The highest level among all expedition buildings counts, taken from the last
                    // two digits of building_id (1203 gives 3). With no such buildings the level
                    // stays 0, so any nonzero requirement fails.
                    var lv = bd2.building_id % 100;
                    if (expeditionLevel < lv)
                    {
                        expeditionLevel = lv;
                    }
                }
            }
            if (expeditionLevel < expeditionMinLevel)
            {
                LastErrorTip = string.Format(I2.Loc.ScriptLocalization.Get("Science/NeedBuildLv"), expeditionMinLevel);
                UpdateUI();
                return;
            }
        }

        //检查学院等级是否满足
        int mininstituteLevel = Research_Upgrade.GetInstituteLevel(ResearchUpID);
        // When curBuildingType is 1, this checks the first ZHANZHENGXUEYUAN building; any other
        // value checks the first TUSHUGUAN building. GetByType must return at least one entry, or
        // the indexing throws.
        bd = Construction.BuildingManager.Instance.GetByType(ScienceSys.curBuildingType == 1 ? (int)building_type.ZHANZHENGXUEYUAN : (int)building_type.TUSHUGUAN)[0];
        int nowlevel = bd.level;

        if(nowlevel < mininstituteLevel )
        {
            // The message key also follows curBuildingType: 2 uses the Tushuguan message, and any
            // other value uses the science one.
            LastErrorTip = string.Format( ScienceSys.curBuildingType == 2 ? I2.Loc.ScriptLocalization.Get("Science/NeedTushuguanLv") : I2.Loc.ScriptLocalization.Get("Science/NeedScienceLv") , mininstituteLevel );
            UpdateUI();
            return;
        }
        InActive = false;

        var needGold = Research_Upgrade.GetGold(ResearchUpID);
        // The cost label gets one color tag when the player's gold covers the upgrade and another
        // when it falls short.
        Cost.text = DataManager.Instance().Player.Gold >= needGold ? string.Format("[FFFFFF]{0}" , needGold ) : string.Format("[FF4848]{0}" , needGold );
        UpdateUI();
    }

    // Use this for initialization
    void Start() {

        timestart = Time.time;

        prefabInfo = Resources.Load("Prefab/UI/ScienceDevelop/Prefabs/ScienceInfo") as GameObject;
        prefabUp = Resources.Load("Prefab/UI/ScienceDevelop/Prefabs/ScienceUp") as GameObject;

        zeroTip.text = I2.Loc.ScriptLocalization.Get("Science/ListItem/KeYanfa");

        // A click anywhere on the tile's own object goes to OnBtnUp.
        UIEventListener.Get(gameObject).onClick = OnBtnUp;

        EventDelegate.Add(Help.onClick, delegate () {
            // The dialog chain is reached through the scene's SDList, not through a stored
            // reference.
            var objScience = FindObjectOfType<SDList>();
            var DialogNode = objScience.DialogNode;

            var win = DialogNode.Panel.GetComponent<SDPanel>();
            SDDialogNode node;
            // A new info dialog is created only when the list node has no next node. Otherwise the
            // existing next dialog is shown again, whatever its kind.
            if ( DialogNode.Nxt == null ) {
                node = win.Create(prefabInfo , DialogNode);
                var item = node.Dialog.GetComponent<SDItemInfo>();
                item.DialogNode = node;
                var data = ScienceSys.Instance().GetResearchData(researchType);
                var level = data.Level;
                item.Init(researchType, level , CampBelongType.Camp_Mine, 0);
            } else {
                node = DialogNode.Nxt;
            }
            win.Show(node);
        });
    }

    public void OnBtnUp(GameObject obj) {
        // Refreshes the widgets from the state Init last stored before deciding what the click
        // does.
        UpdateUI();
        if (InActive) {
            TipShow.MsgTipError( LastErrorTip );
            return;
        }

        if( ResearchUpID == -1 ) {
            TipShow.MsgTipError(LastErrorTip);
            return;
        }

        var objScience = FindObjectOfType<SDList>();
        var win = objScience.DialogNode.Panel.GetComponent<SDPanel>();
       
        SDDialogNode node;
        // Follows the same reuse rule as Help: an existing next dialog is shown instead of a new
        // upgrade dialog being created.
        if (objScience.DialogNode.Nxt == null) {
            node = win.Create(prefabUp, objScience.DialogNode);
            var item = node.Dialog.GetComponent<SDUp>();
            item.DialogNode = node;
            item.ResearchType = researchType;
            item.UpID = ResearchUpID;
        } else {
            node = objScience.DialogNode.Nxt;
        }
        win.Show(node);
    }

    void FixedUpdate() {
        
        if ( data != null ) {
            // While research runs, the tip shows the remaining time on every fixed step. The first
            // step after it ends re-runs Init, so the tile re-reads its data and checks.
            if (TimeUtil.GetDateTime(data.Finish_time) > TimeUtil.Local2GMT())
            {
                bupdate = true;
                LastErrorTip = TimeUtil.EndFormat(TimeUtil.GetDateTime(data.Finish_time));
                Tip.text = LastErrorTip;

            } else if ( bupdate ) {
                Init();
                bupdate = false;
            }
        }
    }

    private void LateUpdate() {
        // Reapplied every frame after the updates, so the background tint follows InActive even if
        // something else recolored it.
        Bg.color = InActive ? NGUIColor.Disable : NGUIColor.Normal;
    }



}
