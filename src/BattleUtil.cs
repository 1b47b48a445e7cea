/*
 * Timing, skill-name, effect and highlight lookups for battle animations, all read from the
 * Battle_Deploy row keyed by the army type's integer. Timing cells are comma lists with one entry
 * per area variant, parsed with the invariant culture, and fall back to the first entry when the
 * area index is past the end. GetMoveTimeLength, GetAttackTimeLength and GetRemoteHurtTimeLength
 * combine these per-action times with delays, path length and travel distance into total
 * durations. Skill names use the same per-area fallback through GetSkillNameByArea, and buff
 * effects are read from "type:effect" lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using HoneyComb;
using PlaneHexMap;

public class BattleUtil
{
    /// <summary>
    /// 获取移动时长
    /// </summary>
    /// <returns>The time length.</returns>
    /// <param name="lstPath">Path.</param>
    /// <param name="delaytime">Delaytime.</param>
    public static float GetMoveTimeLength(Vector3 startPos,float delaytime,List<int> lstPath,PathNode stepNode)
    {
        float tmpTime = delaytime;
        if (lstPath!= null && lstPath.Count>0)
        {
            // Each whole cell on the path costs one per-move time from BattleConf.
            tmpTime += lstPath.Count * BattleConf.GetPerMoveTime() ;
            if (stepNode != null)
            {
                HexNode lastPoint = WorldUtil.GetHexNode(lstPath[lstPath.Count - 1]);
                // Hex world positions are 2D and are mapped to x and z at the start height; the
                // leftover distance from the last cell to the step point is turned into cells by
                // dividing by the hex radius.
                Vector3 lastPos = new Vector3(stepNode.value.x,startPos.y, stepNode.value.y);
                Vector3 hexLastPoint = new Vector3(lastPoint.GetWorldPos().x, startPos.y, lastPoint.GetWorldPos().y);
                tmpTime += (Vector3.Distance(hexLastPoint, lastPos) / Hex.Radius) * BattleConf.GetPerMoveTime();
            }
        }
        else
        {
            //就在当前位置移动 
            if (stepNode != null)
            {
                Vector3 lastPos = new Vector3(stepNode.value.x, startPos.y, stepNode.value.y);
                // With no path, only the partial move from the start position to the step point is
                // timed.
                tmpTime += (Vector3.Distance(startPos, lastPos) / Hex.Radius) * BattleConf.GetPerMoveTime();
            }
        }
        // 0.4 is added on top; e.g. delay 0, three cells and 0.5 per move with no step node gives
        // 1.9.
        return tmpTime + 0.4f;
    }

    /// <summary>
    /// 获取攻击时长
    /// </summary>
    public static float GetAttackTimeLength(CArmyType army_type, float delaytime, bool bStrike,int areaSwap,bool bForceSegOne =false)
    {
        float tmpTime = 0;
        // Nuche and Zhucheng play one attack segment; other types play two unless the hit is a
        // strike or bForceSegOne is set, e.g. delay 0.2 with attack time 0.6 gives 1.4 for two
        // segments.
        if (army_type == CArmyType.Nuche || army_type == CArmyType.Zhucheng)
        {
            tmpTime = delaytime + BattleUtil.GetAttackTime(army_type, bStrike, areaSwap);
        }
        else
        {
            int count = bStrike||bForceSegOne ? 1 : 2;
            tmpTime = delaytime + count * BattleUtil.GetAttackTime(army_type, bStrike, areaSwap);
        }
        return tmpTime;
    }

    /// <summary>
    /// 获取远程受击时长
    /// </summary>
    /// <returns>The hurt time length.</returns>
    /// <param name="army_type">Army_type.</param>
    public static float GetRemoteHurtTimeLength(CArmyType army_type, Vector3 startPos, Vector3 endPos, float speed, float delaytime, bool targetDeath, bool bStrike, int areaSwap)
    {
        // The hurt time counts 1.5 times when the target dies or the hit is a strike and 2 times
        // otherwise; e.g. distance 10, speed 5, hurt time 0.4 and no death give delay + 2 + 0.8.
        float num = (targetDeath || bStrike) ? 1.5f : 2.0f;
        float dist = Vector3.Distance(startPos, endPos);
        float hurtTimeLength = delaytime + dist / speed + num * BattleUtil.GetHurtTime(army_type, areaSwap);
        return hurtTimeLength;
    }

    /// <summary>
    /// 获取攻击时间
    /// </summary>
    /// <returns>The attack time.</returns>
    /// <param name="army_type">Army_type.</param>
    public static float GetAttackTime(CArmyType army_type, bool bStrike, int areaSwap)
    {
        int type = (int)army_type;
        string t = string.Empty;
        if (bStrike)
        {
            t = GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][type.ToString()][Battle_Deploy.strike_atk_time];
        }
        else
        {
            t = GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][type.ToString()][Battle_Deploy.normal_atk_time];
        }
        string[] ts = t.Split(',');
        // The invariant culture keeps '.' as the decimal separator whatever the device locale is.
        float time = float.Parse(ts[0], CultureInfo.InvariantCulture);
        // "0.5,0.8" gives 0.8 for areaSwap 1 and keeps the default 0.5 for areaSwap 2.
        if (ts.Length > areaSwap)
        {
            time = float.Parse(ts[areaSwap], CultureInfo.InvariantCulture);
        }

        return time;
    }

    /// <summary>
    /// 获取受击时间
    /// </summary>
    /// <returns>The hurt time.</returns>
    /// <param name="army_type">Army_type.</param>
    public static float GetHurtTime(CArmyType army_type, int areaSwap)
    {
        int type = (int)army_type;
        string t = GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][type.ToString()][Battle_Deploy.hurt_act_time];
        string[] ts = t.Split(',');
        float time = float.Parse(ts[0], CultureInfo.InvariantCulture);
        if (ts.Length > areaSwap)
        {
            time = float.Parse(ts[areaSwap], CultureInfo.InvariantCulture);
        }
        return time;
    }

    /// <summary>
    /// 获取待机时间
    /// </summary>
    /// <returns>The idle time.</returns>
    /// <param name="army_type">Army_type.</param>
    public static float GetIdleTime(CArmyType army_type)
    {
        int type = (int)army_type;
        // Idle time is one value with no area variants.
        float time = float.Parse(GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][type.ToString()][Battle_Deploy.idle_act_time], CultureInfo.InvariantCulture);
        return time;
    }

    /// <summary>
    /// 获取同时攻击个数上限
    /// </summary>
    public static int GetAttackerCountLimit(CArmyType army_type)
    {
        int type = (int)army_type;
        // Read as one whole number, not split by area.
        int time = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][type.ToString()][Battle_Deploy.atk_ac_limit]);
        return time;
    }

    /// <summary>
    /// 获取同时防御者上限
    /// </summary>
    public static int GetDefencerCountLimint(CArmyType army_type)
    {
        int type = (int)army_type;
        int time = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][type.ToString()][Battle_Deploy.atk_dc_limit]);
        return time;
    }

    /// <summary>
    /// 获取施放技能
    /// </summary>
    /// <returns>The common released skill.</returns>
    /// <param name="fa">Fight attribute.</param>
    public static string GetCommonReleasedSkill(FightAttribute fa)
    {
        // Uses the unit's own army type and area variant.
        return BattleUtil.GetCommonReleasedSkill(fa.armyType, fa.areaSwap);
    }

    public static string GetCommonReleasedSkill(CArmyType at, int area = 0)
    {
        int type = (int)at;
        string t = GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][type.ToString()][Battle_Deploy.common_skill];

        return GetSkillNameByArea(t, area);
    }

    private static string GetSkillNameByArea(string szSkill, int area)
    {
        string skillname = string.Empty;
        string[] skillnames = szSkill.Split(',');
        // The first entry is the default and stays when the area index is past the end.
        skillname = skillnames[0];
        if (skillnames.Length > area)
        {
            skillname = skillnames[area];
        }
        return skillname;
    }

    public static string GetStrikeReleaseSkill(FightAttribute fa)
    {
        int type = (int)fa.armyType;
        string t = GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][type.ToString()][Battle_Deploy.strike_skill];

        // Reads the strike column and resolves it per area like the common skill.
        return GetSkillNameByArea(t, fa.areaSwap);
    }

    public static string GetStrikeReleaseSkill(CArmyType at, int area = 0)
    {
        int type = (int)at;
        string t = GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][type.ToString()][Battle_Deploy.strike_skill];

        return GetSkillNameByArea(t, area);
    }

    public static string GetAngerEffSkill(CArmyType aType)
    {
        int type = (int)aType;
        string t = GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][type.ToString()][Battle_Deploy.anger_eff];
        return t;
    }


    public static string GetBuffEffect(CArmyType aType)
    {
        int type = (int)aType;
        string t = GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][type.ToString()][Battle_Deploy.buff];
        return t;
    }

    /// <summary>
    /// 获取所有effect
    /// </summary>
    /// <returns>The buff effects.</returns>
    /// <param name="aT">A t.</param>
    public static List<string> GetBuffs(CArmyType aT)
    {
        int type = (int)aT;
        string t = GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][type.ToString()][Battle_Deploy.buff];

        string[] ts = t.Split(',');

        List<string> lstBuffEffect = new List<string>();

        for (int i = 0; ts != null && i < ts.Length;i++ )
        {
            // Each entry must hold "type:effect"; the part after the colon is kept, and an entry
            // without a colon, including an empty cell, makes the [1] index throw.
            string eff =ts[i].Split(':')[1];
            lstBuffEffect.Add(eff);
        }

        t = GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][type.ToString()][Battle_Deploy.buff0];
        // The idle effect from buff0 is appended last and only if it is not already in the list.
        if (!string.IsNullOrEmpty(t) && !lstBuffEffect.Contains(t))
        {
            lstBuffEffect.Add(t);
        }

        return lstBuffEffect;
    }
    /// <summary>
    /// 指定特效类型
    /// </summary>
    /// <returns>The buff.</returns>
    /// <param name="aT">A t.</param>
    /// <param name="bT">B t.</param>
    public static string GetBuff(CArmyType aT, int bT)
    {
        string targetEffect = string.Empty;
        int type = (int)aT;
        string t = GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][type.ToString()][Battle_Deploy.buff];

        string[] ts = t.Split(',');

        for (int i = 0; i < ts.Length; i++)
        {
            string[] eff = ts[i].Split(':');
            // The first entry whose numeric type equals bT wins; no match returns an empty string.
            int buffType = int.Parse(eff[0]);
            if (bT == buffType)
            {
                targetEffect = eff[1];
                break;
            }
        }
        return targetEffect;
    }
    /// <summary>
    /// 待机特效
    /// </summary>
    /// <returns>The buff0.</returns>
    /// <param name="aT">A t.</param>
    public static string GetBuff0(CArmyType aT)
    {
        int type = (int)aT;
        string t = GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][type.ToString()][Battle_Deploy.buff0];
        return t;
    }

    /// <summary>
    /// 选中外发光参数: "r,g,b;r,g,b;r,g,b;speed;strength" (splash, attenuation and rim colours)
    /// </summary>
    public static void GetOutRimSI(CArmyType aT, out Color splash, out Color attenuation, out Color rim, out float speed, out float strength)
    {
        int type = (int)aT;
        // The cell is split on ';' into three colours, then speed and strength; fewer than five
        // parts throws.
        string[] ts = GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][type.ToString()][Battle_Deploy.outrimsplash].Split(';');
        splash = ParseColor(ts[0]);
        attenuation = ParseColor(ts[1]);
        rim = ParseColor(ts[2]);
        // Speed and strength are parsed with the current culture, unlike the timing values above.
        speed = float.Parse(ts[3]);
        strength = float.Parse(ts[4]);
    }

    private static Color ParseColor(string sz)
    {
        string[] c = sz.Split(',');
        // Only three components are given, so Unity's Color constructor sets alpha to 1.
        return new Color(float.Parse(c[0]), float.Parse(c[1]), float.Parse(c[2]));
    }
}
