/*
 * Builds the grid of research items for one building type. Start records the building type in
 * ScienceSys.curBuildingType, collects every research config key whose building type matches, and
 * sorts them by research sort value. It then loads the item prefab and picks the title according
 * to whether research is under way. CreateItems places one prefab copy per research under itemRoot
 * in a four-column grid, and Show fades and scales them in one after another. The owning SDPanel
 * sets building_type and DialogNode before Start runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SDList : MonoBehaviour {
    public SDDialogNode DialogNode;

    public UIWidget Container;

    public UIButton Close;

    public UILabel Title;

    public int Row = 3;
    public int Col = 5;
    private float itemWidth;
    private float itemHeight;

    /// <summary>
    /// Holds the research type IDs parsed from the config keys, in display order once Start has
    /// sorted them.
    /// </summary>
    private List<int> Items = new List<int>();
    public int building_type = 1;

    private GameObject ScienceItemPrefab;
    private int createID = 0;
    private bool FinishLoad = false;

    public UITable table;
    public GameObject itemRoot;
    
    protected float mNextUpdate;
    private List<GameObject> itemObject = new List<GameObject>();
    public float updateFrequency = 0.1f;


    // Use this for initialization
    void Start() {
        // This is set before any item exists because SDListItem.Init reads the static value to
        // choose which building's level gates each research.
        ScienceSys.curBuildingType = building_type;
        ConfigTable conf = GameConfig.GeneralConfig[ConfigTableName.Research];
        foreach ( KeyValuePair<string, ConfigRow> keyValue in conf) {
            if(Research.GetBuildingType(int.Parse(keyValue.Key)) == building_type)
            {
                Items.Add(int.Parse(keyValue.Key));
            }
        }
        // Sorts ascending by research sort value. List.Sort is unstable, so entries with equal
        // sort values may appear in any order.
        Items.Sort((int a, int b) => {
            int ia = Research.GetResearchSort(a);
            int ib = Research.GetResearchSort(b);
            if (ia < ib) {
                return -1;
            } else if (ia == ib) {
                return 0;
            } else {
                return 1;
            }
        });
        mNextUpdate = UnityEngine.Time.time + updateFrequency;
        // Only Create uses these per-cell sizes derived from Row and Col. CreateItems computes its
        // own cell sizes.
        itemWidth = (float)Container.width / Col;
        itemHeight = (float)Container.height / Row;

        ScienceItemPrefab = Resources.Load("Prefab/UI/ScienceDevelop/Prefabs/ScienceItem") as GameObject;
        // The prefab asset is deactivated so copies start inactive; CreateItems activates each
        // copy as it places it.
        NGUITools.SetActive(ScienceItemPrefab, false);

        EventDelegate.Add(Close.onClick, delegate () {
            DialogNode.CloseAll();
        });

        if( !ScienceSys.Instance().InResearching() ) {
            Title.text = I2.Loc.ScriptLocalization.Get("Science/MainTitle");
        } else {
            Title.text = I2.Loc.ScriptLocalization.Get("Science/MainTitle2");
        }

        CreateItems();
        Show();
    }

    void CreateItems() {
        UIScrollView scrollViewItem = itemRoot.GetComponent<UIScrollView>();
        int prefabWidth = this.ScienceItemPrefab.GetComponent<UIWidget>().width;
        int prefabHeight = this.ScienceItemPrefab.GetComponent<UIWidget>().height;
        // Each cell is a quarter of the container width and half its height, whatever Row and Col
        // hold. Integer division drops any remainder.
        int itemWidth = this.Container.width / 4;
        int itemHeight = this.Container.height / 2;
        // For example, a prefab 160 high takes 20 off each row's height.
        if (building_type == 2) {
            //书院情况下，空相差一个title的高度 
            itemHeight -= prefabHeight /8;            
        }
        itemObject.Clear();
        for (int i = 0; i < Items.Count; i++) {
            int research_type = Items[i];
            GameObject item = NGUITools.AddChild(this.itemRoot, this.ScienceItemPrefab);
            itemObject.Add(item);
            item.name = "research_" + research_type;
            item.GetComponent<SDListItem>().ResearchType = research_type;
            item.GetComponent<UIDragScrollView>().scrollView = scrollViewItem;
            item.SetActive(true);
            // Example: an 800 by 400 container gives 200 by 200 cells. Item i = 5 sits in column
            // 1, row 1, so posX = 200 + 100 - 400 = -100 and posY = -200 - 100 + 200 = -100,
            // measured from the container center.
            int posX = (int)((itemWidth * (i % 4)) + itemWidth / 2) - (this.Container.width / 2);
            int posY = (int)(0 - ((i / 4) * itemHeight) - itemHeight / 2) + (this.Container.height / 2);
            //以左上角为坐标原点XY轴偏移
            item.transform.SetLocalPositionX(posX);
            item.transform.SetLocalPositionY(posY);
        }
    }

    public void Show() {
        //填充动画
        for (int i = 0; i < itemObject.Count; i++) {
            // Each item starts 0.08 s after the previous one: 0.02 s for the first and 0.26 s for
            // the fourth.
            ShowWindow(itemObject[i], 0.08f * i + 0.02f);
        }
        
    }

    

    /// <summary>
    /// 物品淡入动画
    /// </summary>
    public static void ShowWindow(GameObject o, float delay) {
        o.SetActive(true);
        TweenAlpha tweenAlpha = TweenAlpha.Begin(o, 0.4f, 1f);
        tweenAlpha.animationCurve = UITweenerUtil.GetAlphaCurve();
        // Begin sets only the targets. Forcing from and value to zero makes the fade and the scale
        // always start invisible and collapsed, even if the object was already shown.
        tweenAlpha.value = tweenAlpha.from = 0f;
        tweenAlpha.enabled = true;
        tweenAlpha.delay = delay;

        TweenScale tweenScale = TweenScale.Begin(o, 0.4f, Vector3.one);
        tweenScale.value = tweenScale.from = Vector3.one * 0f;
        tweenScale.animationCurve = UITweenerUtil.GetScaleCurve();
        tweenScale.delay = delay;
        tweenScale.enabled = true;
    }

    public void Create(int id) {
        // Row and column come from id using Col columns. With Col 5, id 7 is row 1, column 2,
        // placed 2.5 cell widths right and 1.5 cell heights down from the container origin.
        int idx = id / Col;
        int idy = id % Col;

        float x = -idx * itemHeight;
        float y = idy * itemWidth;

        GameObject item = NGUITools.AddChild(Container.gameObject, ScienceItemPrefab);

        Transform trans = item.transform;

        trans.localPosition = new Vector3(y + itemWidth / 2, x - itemHeight / 2, 0);
        trans.localScale = new Vector3(0.75f, 0.65f, 0);
        item.GetComponent<SDListItem>().ResearchType = Items[id];
    }
}
