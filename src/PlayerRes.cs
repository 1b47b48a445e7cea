/*
 * Runs the top resource bar. A static Instance, set in Awake and cleared in OnDestroy, lets
 * RequestPlayerInfo refresh the bar from anywhere. UpdateRes copies the Player's resources,
 * experience, PK, level and name into labels, sets each resource slider to amount over capacity,
 * fills the experience ring toward the next level, hides the stone group when stone capacity is
 * zero and asks the table to reposition. Awake also hooks the buttons to tooltips or the store.
 * The per-resource Update methods animate a label from its old value to its new one with TweenNum,
 * and the ReceiveRes overloads pulse the matching icon.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerRes : MonoBehaviour
{
    /// <summary>
    /// Holds whichever bar woke last; RequestPlayerInfo and UpdateRes do nothing while it is null.
    /// </summary>
    public static PlayerRes Instance;
    public UISprite mSpriteGold;
    public UILabel mLableGold;
    public UISlider mSilderGold;
    public UISprite mSpriteWood;
    public UILabel mLableWood;
    public UISlider mSliderWood;
    public UISprite mSpriteStone;
    public UILabel mLableStone;
    public UISlider mSliderStone;
    public UISprite mSpriteDiamond;
    public UILabel mLableDiamond;
    public UILabel mName;
    public UILabel mExp;
    public UILabel mPK;
    public UILabel mLevel;
    public UISprite mExpRound;
    public UITable tableRes;
    public UIWidget StoneContainer;

    public UIButton btnGold;
    public UIButton btnWood;
    public UIButton btnStone;
    public UIButton btnDiamond;
    public UIButton btnLevel;
    public UIButton btnPrize;
    public UIButton btnIAP;

    /// <summary>
    /// Each flag is set once the slider-sync handler is attached to that resource's TweenNum, so
    /// repeated updates do not stack handlers.
    /// </summary>
    bool mGoldTweenHooked;
    bool mWoodTweenHooked;
    bool mStoneTweenHooked;

	public static void RequestPlayerInfo()
	{
        if (null != Instance)
            Instance.UpdateRes();
        return;
	}

    void OnDestroy()
    {
        Instance = null;
    }

    void Awake()
    {
        Instance = this;
        // The second refresh, half a second later through InvokeEx, picks up Player data that
        // changed just after Awake.
        UpdateRes();
        this.InvokeEx(UpdateRes, 0.5f);

        EventDelegate.Add(btnGold.onClick, () =>
        {
            // The tooltip format receives, in order: total gold rate (home plus world), home rate,
            // gold island count, world rate, gold capacity and the vault-protected share of
            // current gold. Wood and stone below use the same order.
            string str = string.Format(I2.Loc.ScriptLocalization.Get("PlayerRes/ClickGoldTip"), DataManager.Instance().homeGoldSpeed + DataManager.Instance().worldGoldSpeed, DataManager.Instance().homeGoldSpeed, DataManager.Instance().goldIslands,
                               DataManager.Instance().worldGoldSpeed, DataManager.Instance().Player.GoldCapcity, GetProtectedRes(resource_type.GOLD, DataManager.Instance().Player.Gold));
            EditorTooltip.GetTooltip().ShowTooltip(str, GetPos(mSpriteGold), false, EditorTooltip.CornerType.CT, EditorTooltip.TextOverflow.ResizeFreely);
        });

        EventDelegate.Add(btnWood.onClick, () =>
        {
            string str = string.Format(I2.Loc.ScriptLocalization.Get("PlayerRes/ClickWoodTip"), DataManager.Instance().homeWoodSpeed + DataManager.Instance().worldWoodSpeed, DataManager.Instance().homeWoodSpeed, DataManager.Instance().woodIslands,
                               DataManager.Instance().worldWoodSpeed, DataManager.Instance().Player.WoodCapcity, GetProtectedRes(resource_type.WOOD, DataManager.Instance().Player.Wood));
            EditorTooltip.GetTooltip().ShowTooltip(str, GetPos(mSpriteWood), false, EditorTooltip.CornerType.CT, EditorTooltip.TextOverflow.ResizeFreely);
        });

        EventDelegate.Add(btnStone.onClick, () =>
        {
            string str = string.Format(I2.Loc.ScriptLocalization.Get("PlayerRes/ClickStoneTip"), DataManager.Instance().homeStoneSpeed + DataManager.Instance().worldStoneSpeed, DataManager.Instance().homeStoneSpeed, DataManager.Instance().stoneIslands,
                               DataManager.Instance().worldStoneSpeed, DataManager.Instance().Player.StoneCapcity, GetProtectedRes(resource_type.STONE, DataManager.Instance().Player.Stone));
            EditorTooltip.GetTooltip().ShowTooltip(str, GetPos(mSpriteStone), false, EditorTooltip.CornerType.CT, EditorTooltip.TextOverflow.ResizeFreely);
        });

        EventDelegate.Add(btnDiamond.onClick, () =>
        {
            // Both the diamond button and the purchase button open the app store.
            UIAppStore.Open();
        });

        EventDelegate.Add(btnIAP.onClick, () =>
        {
            UIAppStore.Open();
        });

        // mName, btnLevel and btnPrize are hooked only when assigned; the other buttons are used
        // without null checks.
        if (mName != null)
            UIEventListener.Get(mName.gameObject).onClick = (x) =>
            {
                EditorTooltip.GetTooltip().ShowTooltip(I2.Loc.ScriptLocalization.Get("PlayerTag") + DataManager.Instance().Player.Player_id, GetPos(mName), true, EditorTooltip.CornerType.CT, EditorTooltip.TextOverflow.ResizeFreely);
            };

        if (btnLevel != null)
        {
            EventDelegate.Add(btnLevel.onClick, () =>
            {
                string str = string.Empty;
                int cur = (int)DataManager.Instance().Player.Level;
                // A level with no following row in Level_Exp is treated as the maximum. Example:
                // at level 5 with GetExp(5) = 100, GetExp(6) = 250 and 160 experience, the text
                // receives 5, 60 and 150.
                if (!GameConfig.GeneralConfig[ConfigTableName.Level_Exp].ContainsKey((cur + 1).ToString()))
                    str = string.Format(I2.Loc.ScriptLocalization.Get("PlayerRes/MaxLvTip"), DataManager.Instance().Player.Level);
                else
                {
                    int curLvMinExp = Level_Exp.GetExp(cur);
                    int nextLvNeedExp = Level_Exp.GetExp(cur + 1);
                    str = string.Format(I2.Loc.ScriptLocalization.Get("PlayerRes/LvInfo"), DataManager.Instance().Player.Level, DataManager.Instance().Player.Experience - curLvMinExp, nextLvNeedExp - curLvMinExp);
                }
                EditorTooltip.GetTooltip().ShowTooltip(str, GetPos(mExpRound), false, EditorTooltip.CornerType.LT, EditorTooltip.TextOverflow.ResizeFreely);
            });
        }
        if (btnPrize != null)
        {
            EventDelegate.Add(btnPrize.onClick, () =>
            {
                string str = string.Format(I2.Loc.ScriptLocalization.Get("PlayerRes/ClickPrizeTip"));
                EditorTooltip.GetTooltip().ShowTooltip(str, GetPos(mPK), false, EditorTooltip.CornerType.LT, EditorTooltip.TextOverflow.ResizeFreely);
            });
        }
    }

    //获取保险箱建筑
    public static Construction.BuildingData GetBaoxianku()
    { 
        // Returns the first building of type 8, or null when there is none.
        List<Construction.BuildingData> buildings = Construction.BuildingManager.Instance.GetByType(8);
        if (buildings.Count > 0)
            return buildings[0];
        return null;
    }

	//根据保险箱保护扩展后的资源
	public static int GetProtectedRes(resource_type t, int res)
    {
        // Without a vault building nothing is protected, and every type returns 0.
        Construction.BuildingData building = PlayerRes.GetBaoxianku();
        if (building == null)
        {
            return 0;
        }

        // The effect value is a percentage. Above base capacity only that share of the excess is
        // added: capacity 1000, effect 20 and 1500 gold give 1000 + floor(500 * 0.2) = 1100. At or
        // below capacity the capacity itself is returned, even when res is smaller.
        float percent = Construction.BuildingConfig.GetEffectValue(building.building_id) / 100.0f;
        if (t == resource_type.GOLD)
        {
            int value = Construction.BuildingConfig.GetGoldCapacity(building.building_id);
            if (value < res)
            {
                value += (int)Mathf.FloorToInt((res - value) * percent);
            }
            return value;
        }
        else if (t == resource_type.WOOD)
        {
            int value = Construction.BuildingConfig.GetWoodCapacity(building.building_id);
            if (value < res)
            {
                value += (int)Mathf.FloorToInt((res - value) * percent);
            }
            return value;
        }
        else if (t == resource_type.STONE)
        {
            int value = Construction.BuildingConfig.GetStoneCapacity(building.building_id);
            if (value < res)
            {
                value += (int)Mathf.FloorToInt((res - value) * percent);
            }
            return value;
        }
        // Types other than gold, wood and stone, such as diamond, return 0.
        return 0;
    }

	public static int GetProtectedGold()
    {
		return 0;
    }

	public static int GetProtectedWood()
    {
		return 0;
    }

	public static int GetProtectedStone()
    {
		return 0;
    }

    Vector3 GetPos(UIWidget widget)
    {
        Camera cam = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
        // NGUI orders worldCorners bottom-left, top-left, top-right, bottom-right, so corners 0
        // and 3 average to the widget's bottom-edge centre, then converted into the UI camera's
        // local space for the tooltip.
        return cam.transform.InverseTransformPoint((widget.worldCorners[0] + widget.worldCorners[3]) / 2.0f);
    }

    void SetSlider(UISlider slider, float cur, float max)
    {
        // Clamping keeps an over-capacity amount at a full bar: 1500 of 1000 gives 1.5, shown as
        // 1.
        float val = cur / max;
        val = Mathf.Clamp01(val);
        slider.value = val;
    }

    public void OnEnable()
    {
        UpdateRes();
    }

    // update the resources number
    public void UpdateRes()
    {
        // Returns early until Awake has set Instance.
        if (null == Instance)
            return;
        Player p = DataManager.Instance().Player;
        if (p != null)
        {
            // Capacities are recomputed first, so the sliders and the stone visibility check below
            // use current values.
            p.UpdateCapacity();
            mLableGold.text = p.Gold.ToString();
            mLableWood.text = p.Wood.ToString();
            mLableStone.text = p.Stone.ToString();
            mLableDiamond.text = p.Diamond.ToString();

            SetSlider(mSilderGold, p.Gold, p.GoldCapcity);
            SetSlider(mSliderWood, p.Wood, p.WoodCapcity);
            SetSlider(mSliderStone, p.Stone, p.StoneCapcity);

            if (mExp != null)
                mExp.text = p.Experience.ToString();
            if (mPK != null)
                mPK.text = p.Pk.ToString();
            if (mLevel != null)
                mLevel.text = p.Level.ToString();
            if (mName != null)
                mName.text = p.Name;

            if (mExpRound != null)
            {
                int curLv = (int)p.Level;
                // At max level the ring is full; otherwise it shows the share of this level's
                // experience span already earned, so 60 of 150 gives 0.4.
                if (!GameConfig.GeneralConfig[ConfigTableName.Level_Exp].ContainsKey((curLv + 1).ToString()))
                    mExpRound.fillAmount = 1;
                else
                {
                    int curLvMinExp = Level_Exp.GetExp(curLv);
                    int nextLvNeedExp = Level_Exp.GetExp(curLv + 1);
                    mExpRound.fillAmount = (float)(p.Experience - curLvMinExp) / ((float)(nextLvNeedExp - curLvMinExp));
                }
            }
            // A stone capacity of zero hides the stone group, and repositionNow makes the table
            // close the gap on its next update.
            NGUITools.SetActive(StoneContainer.gameObject, p.StoneCapcity != 0);
            tableRes.repositionNow = true;
        }
    }

    public void GoldUpdate(int pre, int now)
    {
        // Unchanged or negative targets are ignored.
        if (pre == now || now < 0)
            return;
        TweenNum tween = mLableGold.GetComponent<TweenNum>();
        // A tween value of 0 is taken as never started and seeded with pre. Otherwise the tween
        // continues from the number it currently shows, so an update arriving mid-animation starts
        // from the displayed value rather than from pre.
        if (tween.value == 0)
            tween.value = pre;
        tween.from = tween.value;
        tween.to = now;
        // Attached once per bar; the handler reads the Player's capacity on every tick, so the
        // slider follows capacity changes too.
        if (!mGoldTweenHooked)
        {
            mGoldTweenHooked = true;
            tween.notifyUpdate += () =>
            {
                SetSlider(mSilderGold, tween.value, DataManager.Instance().Player.GoldCapcity);
            };
        }
        UIPlayTween play = mLableGold.GetComponent<UIPlayTween>();
        // resetOnPlay restarts the tween from its new from value each time it plays.
        play.resetOnPlay = true;
        play.Play(true);
    }

    public void WoodUpdate(int pre, int now)
    {
        if (pre == now || now < 0)
            return;
        TweenNum tween = mLableWood.GetComponent<TweenNum>();
        if (tween.value == 0)
            tween.value = pre;
        tween.from = tween.value;
        tween.to = now;
        if (!mWoodTweenHooked)
        {
            mWoodTweenHooked = true;
            tween.notifyUpdate += () =>
            {
                SetSlider(mSliderWood, tween.value, DataManager.Instance().Player.WoodCapcity);
            };
        }
        UIPlayTween play = mLableWood.GetComponent<UIPlayTween>();
        play.resetOnPlay = true;
        play.Play(true);
    }

    public void StoneUpdate(int pre, int now)
    {
        if (pre == now || now < 0)
            return;
        TweenNum tween = mLableStone.GetComponent<TweenNum>();
        if (tween.value == 0)
            tween.value = pre;
        tween.from = tween.value;
        tween.to = now;
        if (!mStoneTweenHooked)
        {
            mStoneTweenHooked = true;
            tween.notifyUpdate += () =>
            {
                SetSlider(mSliderStone, tween.value, DataManager.Instance().Player.StoneCapcity);
            };
        }
        UIPlayTween play = mLableStone.GetComponent<UIPlayTween>();
        play.resetOnPlay = true;
        play.Play(true);
    }

    public void DiamondUpdate(int pre, int now)
    {
        // Unlike the other resources, diamond returns quietly when the label has no TweenNum, and
        // it has no slider to keep in step.
        if (pre == now || now < 0)
            return;
        TweenNum tween = mLableDiamond.GetComponent<TweenNum>();
        if (tween == null)
            return;
        if (tween.value == 0)
            tween.value = pre;
        tween.from = tween.value;
        tween.to = now;
        tween.notifyUpdate += () =>
        {
        };
        UIPlayTween play = mLableDiamond.GetComponent<UIPlayTween>();
        play.resetOnPlay = true;
        play.Play(true);
    }

    public void ReceiveRes(ReceiveMotionBase motion)
    {
        // PK is recognised but pulses nothing, and any other type is ignored.
        if (motion.mResType == resource_type.GOLD)
            ReceiveMotion(mSpriteGold);
        else if (motion.mResType == resource_type.WOOD)
            ReceiveMotion(mSpriteWood);
        else if (motion.mResType == resource_type.STONE)
            ReceiveMotion(mSpriteStone);
        else if (motion.mResType == resource_type.DIAMOND)
            ReceiveMotion(mSpriteDiamond);
        else if (motion.mResType == resource_type.PK)
        { }
    }

    /// <summary>
    /// Same mapping as the ReceiveMotionBase overload, for MotReceiver sources.
    /// </summary>
    public void ReceiveRes(MotReceiver motion)
    {
        if (motion.mResType == resource_type.GOLD)
            ReceiveMotion(mSpriteGold);
        else if (motion.mResType == resource_type.WOOD)
            ReceiveMotion(mSpriteWood);
        else if (motion.mResType == resource_type.STONE)
            ReceiveMotion(mSpriteStone);
        else if (motion.mResType == resource_type.DIAMOND)
            ReceiveMotion(mSpriteDiamond);
        else if (motion.mResType == resource_type.PK)
        { }
    }

    void ReceiveMotion(UISprite sprite)
    {

        // Scales the icon to 1.2 and back in one 0.1-second ping-pong, tinting it NormalSelect and
        // restoring Normal when the tween finishes.
        TweenScale tween = TweenScale.Begin(sprite.gameObject, 0.1f, new Vector3(1.2f, 1.2f, 1.2f));
        tween.style = UITweener.Style.PingPongOnce;
        tween.from = Vector3.one;
        sprite.color = NGUIColor.NormalSelect;
        EventDelegate.Add(tween.onFinished, () =>
        {
            sprite.color = NGUIColor.Normal;
        });
    }
}
