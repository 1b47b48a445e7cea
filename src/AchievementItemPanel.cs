/*
 * Drives one row of the achievement list: SetData stores an AchievementData, and UpdateUI draws
 * the title, reward, progress bar, description and star icons from it. The claim button sends one
 * award request at a time. When the reply reaches OnAchievementReceiveAward for the same type, the
 * row reloads its data through Achievement.FindAchivement and tweens the first unlit star. Only
 * when that tween ends does it redraw itself and ask AchievementNet to refresh through the parent
 * panel.
 */
using System;
using UnityEngine;

public class AchievementItemPanel : MonoBehaviour, IAwardAchievementNetHandler
{
    public UISprite spritePicBackground;
    public UISprite spriteProgressValue;
    public UILabel labelProgressValue;

    public UILabel labelAwardValue;
    public UISprite imageAward;
    public UILabel labelTitle;
    public UILabel labelDesc;
    public UIButton btnGetAward;

    public UISprite imageStar0;
    public UISprite imageStar1;
    public UISprite imageStar2;

    public UILabel labelProTitle;
    public UILabel labelAwardTitle;

    public UISprite picSprite;
    public UITexture backgroundTex;

    public Transform transGetAward;
    public Transform transProgress;
    public Transform transStar0;
    public Transform transStar1;
    public Transform transStar2;
    public Transform transScaleStar;

    private AchievementData mData;
    private AchievementPanel mParent;
    /// <summary>
    /// True while an award request is in flight. The request callback, a matching award reply or
    /// SetData clears it.
    /// </summary>
    private bool netLoading = false;

    public void SetParent(AchievementPanel parnent)
    {
        mParent = parnent;
    }
    public void InitUISetting(int iIndex)
    {
        Color baseColor = Color.white;
        // Rows alternate by index: even rows get the green background and text colour, odd rows
        // the orange ones.
        if ((iIndex % 2) == 0)
        {
            backgroundTex.mainTexture = Resources.Load(PathConst.ResAchievementTexRoot + "green") as Texture;
            spritePicBackground.spriteName = "propframe_green";
            baseColor = new Color(0f, 0.28235295f, 0.2f);
        }
        else
        {
            backgroundTex.mainTexture = Resources.Load(PathConst.ResAchievementTexRoot + "orange") as Texture;
            spritePicBackground.spriteName = "propframe_org";
            baseColor = new Color(0.41568628f, 0.15686275f, 0.019607844f);
        }
        labelTitle.effectStyle = UILabel.Effect.Outline;
        labelTitle.effectColor = baseColor;
        labelProTitle.color = baseColor;
        labelDesc.color = baseColor;
        labelAwardTitle.color = baseColor;
    }
    public void SetData(AchievementData data)
    {
        mData = data;
        netLoading = false;
        UpdateUI();
    }
    public AchievementData data
    {
        get { return mData; }
    }

    public void UpdateUI()
    {
        SetStar();
        labelTitle.text = I2.Loc.ScriptLocalization.Get(mData.name);

        labelAwardValue.text = mData.diamond.ToString();

        transGetAward.gameObject.SetActive(mData.isCanTaken);

        // Progress is capped at the condition, so curpro 25 with conditional 20 shows "20/20" and
        // a full bar.
        int iPro = mData.curpro > mData.conditional ? mData.conditional : mData.curpro;
        string strPro = iPro + "/" + mData.conditional;
        labelProgressValue.text = strPro;
        float fPro = (float)iPro / (float)mData.conditional;
        spriteProgressValue.fillAmount = fPro;


        string strDesc = String.Empty;
        // A taken level at star 3 gets the localized "finished" line above the description.
        if (mData.star == 3 && mData.isTaken)
        {
            strDesc = I2.Loc.ScriptLocalization.Get("Achievement/AchievementFinished");
            strDesc += "\n";
        }
        strDesc += I2.Loc.ScriptLocalization.Get(mData.desc);
        labelDesc.text = strDesc;
        picSprite.spriteName = mData.icon;
    }
    public void SetStar()
    {
        bool sacleEffectFind = false;
        string[] gotStarIcons = new string[] { "star0", "star1", "star0" };
        string[] notGotStarIcons = new string[] { "star0_gray", "star1_gray", "star0_gray" };
        Transform[] curData = new Transform[] { transStar0, transStar1, transStar2 };
        UISprite[] spriteData = new UISprite[] { imageStar0, imageStar1, imageStar2 };
        // Stars below iFind are lit. For example, star 2 not taken gives iFind 1: the first star
        // is lit and the other two are gray.
        int iFind = (mData.isTaken == true) ? mData.star : mData.star - 1;
        for (int i = 0; i < spriteData.Length; i++)
        {
            if (i < iFind)
            {
                spriteData[i].spriteName = gotStarIcons[i];
            }
            else
            {
                // The first unlit star becomes the target of ScaleEffect. If all three are lit,
                // transScaleStar keeps its earlier value.
                if (!sacleEffectFind)
                {
                    sacleEffectFind = true;
                    transScaleStar = curData[i];
                }
                spriteData[i].spriteName = notGotStarIcons[i];
            }

            if (curData[i] != null)
            {                
                // The star transforms are hidden on every redraw; ScaleEffect shows only the one
                // it animates.
                curData[i].gameObject.SetActive(false);
            }
        }
    }

    public void OnAchievementReceiveAward(int iAwardCount, achievement data)
    {
        if (data.Type == mData.type)
        {
            netLoading = false;
            AudioManager.Play("receive_reward");
            // mData is replaced, but the stars are not redrawn yet, so transScaleStar still points
            // at the star that was unlit before this claim.
            mData = Achievement.FindAchivement(data);//数据改变
            ScaleEffect();
            ReceiveMotionManager.Instance().Play(resource_type.DIAMOND, iAwardCount, btnGetAward.gameObject.transform.position,
                PlayerRes.Instance.mSpriteDiamond.gameObject.transform.position);
        }
    }

    public void GetAwardClick()
    {
        if (netLoading)
        {
            return;
        }
        // The flag is set before the request, so repeated clicks send nothing until it is cleared.
        netLoading = true;
        AchievementNet.RequestAchievementAward(mData.type, mData.star, 
            this, ()=>{netLoading = false;});
    }

    public void ScaleEffect()
    {
        TweenScale tween = transScaleStar.gameObject.GetComponent<TweenScale>();
        transScaleStar.gameObject.SetActive(true);
        // Scale is reset to 1 first, so the tween runs from 5x back down to normal size over 0.2
        // seconds.
        transScaleStar.localScale = new Vector3(1f, 1f, 1f);
        tween.SetOnFinished(new EventDelegate(OnScaleFinished));
        tween.from = new Vector3(5f, 5f, 1f);
        tween.to = transScaleStar.localScale;
        tween.duration = 0.2f;
        tween.Play(true);
    }

    //响应[成就状态刷新就绪]
    public void OnScaleFinished()
    {
        // Redrawing here, after the tween, lights the claimed star and picks the next unlit star
        // for later effects.
        UpdateUI();
        AchievementNet.RequestAchievemnetOnHandler(mParent);
    }
}
