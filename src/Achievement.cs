/*
 * Keeps the player's list of achievement records and a running count of rewards that are ready to
 * claim, which callers read through newsAchievementCount. Each add, replace or bulk set asks
 * FindAchivement how many levels of that record can be claimed and adds that number to the count.
 * A replace first subtracts the old record's share, and the type/level overload subtracts one.
 * FindAchivement scans the achievement template rows that share a record's Type and builds the
 * AchievementData that the UI shows for that type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Achievement
{
    /// <summary>
    /// Sum of canTakeCount over the stored records, kept in step by the Increase/Decrease helpers
    /// and never allowed below zero.
    /// </summary>
    protected int iNewsAchievementCount = 0;
    protected List<achievement> mlstAchievements = new List<achievement>();

    public Achievement()
    {

    }
    
    //返回 AchievementData
    public AchievementData GetCurAchivementData(achievement data)
    {
        return FindAchivement(data);
    }

    public void SetAchievementsList(List<achievement> lst)
    {
        // The count is rebuilt from scratch, so a repeated call does not add the same records
        // twice.
        iNewsAchievementCount = 0;

        //临时拷贝个数组给使用者
        mlstAchievements = new List<achievement>(lst.ToArray());
        for (int i = 0; i < mlstAchievements.Count; i++)
        {
            achievement data = mlstAchievements[i];
            IncreaseNewsAchievementCount(data, false);
        }
    }

    public List<achievement> GetAchievementsList()
    {
        // Returns the internal list itself; changes a caller makes to it go past the pending
        // count.
        return mlstAchievements;
    }
    public int newsAchievementCount
    {
        get
        {
            return iNewsAchievementCount;
        }
    }

    public void AddAchievement(achievement data)
    {
        if (data != null)
        {
            mlstAchievements.Add(data);
            IncreaseNewsAchievementCount(data);
        }
    }

    public achievement UpdateAchievement(achievement data, ref bool bNewCounter)
    {
        // Replacing a record removes its old claimable share before adding the new one.
        // bNewCounter reports whether the net count rose, for example from 1 to 2 when a second
        // level becomes claimable.
        bNewCounter = false;
        for (int i = 0; i < mlstAchievements.Count; i++)
        {
            if (mlstAchievements[i].Type == data.Type)
            {
                int iOldCount = iNewsAchievementCount;
                DecreaseNewsAchievementCount(mlstAchievements[i]);
                mlstAchievements[i] = data;
                IncreaseNewsAchievementCount(data);
                bNewCounter = (iNewsAchievementCount > iOldCount) ? true : false;
                return mlstAchievements[i];
            }
        }

        // An unknown Type is appended and always reported as new.
        bNewCounter = true;
        mlstAchievements.Add(data);
        IncreaseNewsAchievementCount(data);
        return data;
    }

    /// <summary>
    /// level is 1-based: level 1 writes Is_take_list[0].
    /// </summary>
    public achievement UpdateAchievement(int type, int level, bool isTaken)
    {
        for (int i = 0; i < mlstAchievements.Count; i++)
        {
            if (mlstAchievements[i].Type == type)
            {
                // This removes exactly one from the count whatever isTaken is, without asking
                // FindAchivement.
                DecreaseNewsAchievementCount(null, true);
                short isTak = isTaken ? (short)1 : (short)0;
                mlstAchievements[i].Is_take_list[level - 1] = isTak;
                return mlstAchievements[i];
            }
        }

        // Returns null when no stored record has this Type; nothing changes then.
        return null;
    }

    /// <summary>
    /// Removes only the first record whose Type matches; the pending count is left as it is.
    /// </summary>
    public void DeleteAchievement(achievement data)
    {
        for (int i = 0; i < mlstAchievements.Count; i++)
        {
            achievement obj = mlstAchievements[i];
            if (obj.Type == data.Type)
            {
                mlstAchievements.Remove(obj);
                break;
            }
        }
    }

    public void Clear()
    {
        iNewsAchievementCount = 0;
        mlstAchievements.Clear();
    }

    private void IncreaseNewsAchievementCount(achievement data, bool bStep = false)
    {
        if (bStep)
        {
            iNewsAchievementCount++;
        }
        else
        {
            AchievementData mData = FindAchivement(data);
            if (mData != null && mData.isCanTaken)
            {
                iNewsAchievementCount += mData.canTakeCount;
            }
        }
    }
    
    private void DecreaseNewsAchievementCount(achievement data, bool bStep = false)
    {
        // At zero nothing is subtracted, and a larger subtraction is clamped to zero.
        if (iNewsAchievementCount > 0)
        {
            if (bStep)
            {
                iNewsAchievementCount--;
            }
            else
            {
                AchievementData mData = FindAchivement(data);
                if (mData != null && mData.isCanTaken)
                {
                    iNewsAchievementCount -= mData.canTakeCount;
                }
            }

            if (iNewsAchievementCount < 0)
            {
                iNewsAchievementCount = 0;
            }
        }
    }

    #region ----------------------
    /// <summary>
    /// Returns true as soon as any record has a level marked taken (1) or a level that is ready to
    /// claim.
    /// </summary>
    public bool HasAchievementAlreadyOccur()
    {
        for (int i = 0; i < mlstAchievements.Count; i++)
        {
            achievement achieve = mlstAchievements[i];

            for (int j=0; j<achieve.Is_take_list.Count; j++){
                if (achieve.Is_take_list[j] == 1)
                {
                    return true;
                }
            }

            AchievementData mData = GetCurAchivementData(achieve);
            if (mData != null && mData.isCanTaken)
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    /// <summary>
    /// curStarLevel is a 0-based index into Is_take_list; any index outside the list counts as not
    /// taken.
    /// </summary>
    public static bool isAchivementTaken(achievement data, int curStarLevel)
    {
        if (curStarLevel < 0 || curStarLevel >= data.Is_take_list.Count)
        {
            return false;
        }
        
        return data.Is_take_list[curStarLevel] == 1;
    }

    //找出achievement本身对于表格中的是第几个成就
    public static AchievementData FindAchivement(achievement data)
    {
        // iIndex counts the matching rows so the scan stops after three. iFindTakenMinLevel holds
        // the lowest star index chosen so far, or -1 when none is chosen.
        int iIndex = 0;
        bool bFind = false;
        int iFindTakenMinLevel = -1;
        int iCanTakenCount = 0;
        AchievementData retVal = null;

        ConfigTable tableAchivement = GameConfig.GeneralConfig[ConfigTableName.Achivement_Template];
        foreach (var item in tableAchivement)
        {
            ConfigRow row = tableAchivement[item.Key];
            int type = int.Parse(row[Achievement_Template.type]);
            int condition = int.Parse(row[Achievement_Template.condition]);
            // The table's star is converted to the 0-based index that Is_take_list uses.
            int star = int.Parse(row[Achievement_Template.star]) - 1;

            if (data.Type == type)
            {
                iIndex++;
                bool bTaken = false;
                int achieveId = int.Parse(row[Achievement_Template.id]);
  
                // For example, with stars 1..3 at conditions 10, 20, 30, Value 25 and Is_take_list
                // [1,0,0]: star 1 is already taken, star 2 is reached and untaken, so it is
                // returned as claimable with count 1, and star 3 is not reached.
                if (data.Value >= condition)    //可以领取成就
                {
                    bTaken = isAchivementTaken(data, star);
                    if (bTaken == false)
                    {
                        iCanTakenCount++;
                        //同类型的成就，显示星级低的可领取成就
                        if (star <= iFindTakenMinLevel || iFindTakenMinLevel == -1)
                        {
                            bFind = true;
                            iFindTakenMinLevel = star;
                            retVal = new AchievementData(achieveId, condition, true, false);
                        }
                    }
                }
                // If no claimable level has been found, the lowest level that is not taken is
                // shown. A taken top level (index 2) is shown only when no lower level was chosen
                // first, and then with isCanTaken false.
                if (bFind == false)
                {
                    if (bTaken == false || (bTaken && star == 2))
                    {
                        //同类型的成就，显示星级低的未达成成就或星级高的已达成成就
                        if (star <= iFindTakenMinLevel || iFindTakenMinLevel == -1)
                        {
                            iFindTakenMinLevel = star;
                            bool bIsCanTaken = isAchivementTaken(data, star);
                            bTaken = bIsCanTaken;

                            if (bIsCanTaken)
                            {
                                if (star == 2)  bIsCanTaken = false;
                                else iCanTakenCount++;
                            }                              

                            retVal = new AchievementData(achieveId, data.Value, bIsCanTaken, bTaken);
                        }
                    }
                }

                if (iIndex == 3)
                {
                    break;
                }
            }
        }

        if (retVal != null)
        {
            // canTakeCount covers every claimable row of the type, not only the level in retVal.
            retVal.canTakeCount = iCanTakenCount;
        }

        return retVal;
    }
}
