/*
 * Converts the BattleReport singleton to and from a compact JSON string with short keys.
 * ReportToJson collects the seed, the mode, the optional join partners, the island, PVP and
 * attacker-force data, the tactics and additional data, the rounds, the result and a version
 * object. ReportToObject reads the same keys back into BattleReport and BattlePrevData. It turns
 * each stored command into an ICommand through the supplied ReportCmdConvert, and it sets the
 * BattleData last. The writer and the reader must agree on every key, including the inner round
 * keys "rd", "mr", "ar", "er" and the result key "result".
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Planet;
using PlaneHexMap;

public class DataTransUtil
{
	#region func Store

	// 数据存储的时候会调用。
	public static string ReportToJson()
	{
		JsonData jd = new JsonData();
		jd["ts"] = BattleReport.Instance().RandomSeed();
		jd["b"] = BattleReport.Instance().BattleMode();

		// The partner keys are written only when a partner exists, which is why the loader checks
		// for "aj" and "dj" before reading them.
		if (BattleReport.Instance().GetJoinParter(true) != null) // attacker_join_partner
		{
			jd["aj"] = BattleReport.Instance().GetJoinParter(true).Serialize();
		}
		if (BattleReport.Instance().GetJoinParter(false) != null) // defencer_join_partner
		{
			jd["dj"] = BattleReport.Instance().GetJoinParter(false).Serialize();
		}

		jd["i"] = TransSerializeUtil.SerializeToWorldIsland(BattleReport.Instance().Data().island);
        jd["pvp"] = TransSerializeUtil.SerializeToPVP(BattleReport.Instance().Data().pvp_objs);
        jd["af"] = TransSerializeUtil.SerializeToAttackerForce(BattleReport.Instance().Data().forces);

        jd["tc"] = toTacticsObject();
        jd["ad"] = toAdditionalObject();
        jd["lr"] = toRoundsDataObject(BattleReport.Instance().RoundsList());
        jd["r"] = toResultObject(BattleReport.Instance().Result());
        // The version is nested as {"v":{"v":version}}, and that is the shape ReportParserUtil's
        // version check reads back.
        jd["v"] = ToVersoin();

		return jd.ToJson();
	}

    /// <summary>
    /// Each force becomes an object with six short keys. A null or empty list yields null rather
    /// than an empty array.
    /// </summary>
    private static JsonData FightForcesToData(List<FightForce> lstfightforces)
    {
        JsonData jd = null;
        if (lstfightforces != null && lstfightforces.Count > 0)
        {
            jd = new JsonData();
            for (int i = 0; i < lstfightforces.Count; i++)
            {
                FightForce ff = lstfightforces[i];             
                JsonData data =new JsonData();
                data["op"] = ff.ownForce_pos;
                data["mp"] = ff.mercenary_pos;
                data["bm"] = ff.isMercenary;
                data["br"] = ff.isReady;
                data["oi"] = ff.ownForce_id;
                data["mi"] = ff.mercenary_id;
                jd.Add(data);
            }
        }
        return jd;
    }
    /// <summary>
    /// 保存战术卡数据
    /// </summary>
    /// <returns></returns>
    private static JsonData toTacticsObject()
    {
        return BattlePrevData.TacticstoJsonData();
    }

    /// <summary>
    /// 保存额外数据
    /// </summary>
    /// <returns></returns>
    private static JsonData toAdditionalObject()
    {
        return BattlePrevData.AdditionalToJsonData();
    }
    #endregion

    #region func Load

	// 数据加载的时候会调用。
	public static void ReportToObject(string strValue, ReportCmdConvert dataConverter)
    {
        // The seed and the mode are read first and the partners next. BattleData is assembled only
        // after rounds and result have been applied to the report.
        JsonData data = JsonMapper.ToObject(strValue);
        ParseRanomSeedData(data["ts"]);
        ParseBattleModeData(data["b"]);
        // JsonData is cast to IDictionary so that key presence can be tested without reading the
        // key.
        if (((IDictionary)data).Contains("aj"))
        {
            BattleReport.Instance().SetJoinParter(data["aj"], true);
        }
        if (((IDictionary)data).Contains("dj"))
        {
            BattleReport.Instance().SetJoinParter(data["dj"], false);
        }

        WorldIslandData islandData = TransParserUtil.ParseIslandData(data["i"]);
        pvp_battle_data pvpData = TransParserUtil.ParsePVPData(data["pvp"]);
		attacker_forces aForces = TransParserUtil.ParseAttackerForce(data["af"]);

        parseTacticsData(data["tc"]);
        parseAdditionalData(data["ad"]);
        parseBattleRoundsData(data["lr"], dataConverter);
        parseBattleResultData(data["r"]);

        // A BattleData id of 0 is used for every loaded report.
        BattleReport.Instance().SetData(new BattleData(0, islandData, aForces, pvpData));
    }

    private static void ParseRanomSeedData(JsonData data)
    {
        // The JSON value is converted through its text form, so a stored number like 12345 parses
        // to the int 12345.
        int randomSeed = int.Parse(data.ToString());
        BattleReport.Instance().SetRandomSeed(randomSeed);
    }

    private static void ParseBattleModeData(JsonData data)
    {
        int battleMode = int.Parse(data.ToString());
        BattleReport.Instance().SetBattleMode(battleMode);
    }

    /// <summary>
    /// A thin wrapper over TransParserUtil.ParseAttackerForce.
    /// </summary>
    private static attacker_forces ParseAttackerForces(JsonData data)
    {
		attacker_forces af = TransParserUtil.ParseAttackerForce(data);
        return af;
    }

    private static void parseTacticsData(JsonData data)
    {
        BattlePrevData.ParseTacticsJsonData(data);
    }

    private static void parseAdditionalData(JsonData data)
    {
        BattlePrevData.ParseAdditionalJsonData(data);
    }

    /// <summary>
    /// A null value, which is what the writer stores for an empty round list, adds no rounds.
    /// </summary>
    private static void parseBattleRoundsData(JsonData data, ReportCmdConvert dataConveter)
    {
        if (data != null)
        {
            for (int i = 0; i < data.Count; i++)
            {
                JsonData jsonRound = data[i];
                // Each round needs "rd" plus three command arrays: "mr" for attacker, "ar" for
                // assister and "er" for defender. This order matches toRoundObject.
                int roundIndex = int.Parse(jsonRound["rd"].ToString());
                List<ICommand> att = toCommandList(jsonRound["mr"], dataConveter);
                List<ICommand> assis = toCommandList(jsonRound["ar"], dataConveter);
                List<ICommand> def = toCommandList(jsonRound["er"], dataConveter);
                BattleRound round = new BattleRound(roundIndex, att, assis, def);
                BattleReport.Instance().AddRound(round);
            }
        }
    }


    /// <summary>
    /// Always returns a list, which is empty for null or empty input. Entries the converter maps to
    /// null are dropped, so the result can be shorter than the JSON array.
    /// </summary>
    private static List<ICommand> toCommandList(JsonData data, ReportCmdConvert dataConverter)
    {
        List<ICommand> lstCommand = new List<ICommand>();
        if (data != null && data.Count > 0)
        {
            for (int i = 0; i < data.Count; i++)
            {
                ICommand cmd = dataConverter.Convert(data[i]);
                if (cmd != null)
                {
                    lstCommand.Add(cmd);
                }
            }
        }
        return lstCommand;
    }

    private static void parseBattleResultData(JsonData data)
    {
        if (data != null)
        {
            // The stored int is cast straight back to ResultCode, which mirrors the int cast in
            // toResultObject.
            BattleReport.Instance().Result().resultCode = (ResultCode)(int.Parse(data["result"].ToString()));
        }
    }

    #endregion

	#region func DataObject(Json Object)

    /// <summary>
    /// An empty or null round list serializes as null, not as an empty array.
    /// </summary>
    private static JsonData toRoundsDataObject(List<BattleRound> lstRounds)
    {
        JsonData ja = null;
        if (lstRounds != null && lstRounds.Count > 0)
        {
            ja = new JsonData();
            for (int i = 0; i < lstRounds.Count; i++)
            {
                BattleRound round = lstRounds[i];
                JsonData jr = toRoundObject(round);
                ja.Add(jr);
            }
        }
        return ja;
    }

    private static JsonData toRoundObject(BattleRound round)
    {
        JsonData jr = new JsonData();
        jr["rd"] = round.roundIndex;
        jr["mr"] = toRoundCommands(round.lstAttackerCommands);
        jr["ar"] = toRoundCommands(round.lstAssisterCommands);
        jr["er"] = toRoundCommands(round.lstDefencerCommands);
        return jr;
    }

    /// <summary>
    /// Commands whose Serialize returns null are left out. A null or empty list gives null.
    /// </summary>
    private static JsonData toRoundCommands(List<ICommand> lstCommands)
    {
        JsonData jc = null;
        if (lstCommands != null && lstCommands.Count > 0)
        {
            jc = new JsonData();
            for (int i = 0; i < lstCommands.Count; i++)
            {
                ICommand command = lstCommands[i];
                JsonData jsonData = command.Serialize();
                if (jsonData != null)
                {
                    jc.Add(jsonData);
                }
            }
        }
        return jc;
    }

    private static JsonData toResultObject(BattleResult result)
    {
        JsonData jData = new JsonData();
        // The enum is stored as its underlying int.
        jData["result"] = (int) result.resultCode;
        return jData;
    }

    private static JsonData ToVersoin()
    {
        JsonData jData = new JsonData();
        jData["v"] = ReportParserUtil.version;

        return jData;
    }
    #endregion
}
