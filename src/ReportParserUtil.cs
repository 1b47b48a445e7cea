/*
 * Loads battle reports from a local cache or the server, saves them to the server, and parses them
 * into the static _data string that the report battle scene starts from. A stored payload is a
 * three-character header followed by text. A header of "##1" means the JSON is BZip2-compressed
 * and its version is checked. Any other header means the text is used as is, with no version
 * check. ReadServer tries the cache first and falls back to the network callback, which rewrites
 * the cache before parsing. A successful parse sets _data and runs BattleSceneHandler with
 * InitType.Report.
 */
using System;
using static Network;
using Thrift.Async;
using HoneyComb;

public class ReportParserUtil
{
	public static string _data;

    //cache存储地址
    private static string _cachepath = PathConst.OSPersistDataPath() + "Data/cache.dat";

    /// <summary>
    /// Expected as three dot-separated numbers. It is sent with every save and load request and
    /// compared in IsVersionError.
    /// </summary>
    public static string version = "00.00.00";

    public static void SetData(string data)
    {
        _data = data;
    }

    public static string GetData()
    {
        return _data;
    }


    /// <summary>
    /// 区分客户端版本号
    /// </summary>
    /// <param name="data"></param>
    /// <returns>return 0:相同 1:较高 -1:较低 </returns>
    private static int IsVersionError(string data)
    {
        int isError = 0;
        LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(data);
        if (((System.Collections.IDictionary)jsonData).Contains("v"))
        {
            string strVerson = jsonData["v"]["v"].ToString();
            string[] verson = strVerson.Split('.');
            int v1 = int.Parse(verson[0]);
            int v2 = int.Parse(verson[1]);
            int v3 = int.Parse(verson[2]);

            long version1 = v1 * 10000 + v2 * 100 + v3;

            string[] verson2 = version.Split('.');
            int v4 = int.Parse(verson2[0]);
            int v5 = int.Parse(verson2[1]);
            int v6 = int.Parse(verson2[2]);

            long version2 = v4 * 10000 + v5 * 100 + v6;


            if (version1 == version2)
            {
                isError = 0;
            }
            else if (version2 > version1)   //客户端版本号大于存储版本号
            {
                isError = 1;
            }
            else //客户端版本号小于存储版本号
            {
                isError = -1;
            }
        }

        return isError;
    }

    public static void ReadNative()
    {
    }

	// 无有效的测试服舞器。
	public static void ReadTestServer()
	{
	}

    public static void ReadServer(long reportId)
    {
        string path = string.Format(_cachepath, reportId);
		
		// A cache miss, or a cached payload that fails to parse, goes to the network. A version
		// mismatch there shows one of two localized errors, chosen by sign.
		if (!_ReadFromeCache(reportId, path))
		{
            _ReadFromeNet(reportId, path, (error) =>
            {
                if(error == -1)
                {
                    TipShow.MsgTipError(I2.Loc.ScriptLocalization.Get("ReportVersionError1"));
                }
                else if(error == 1)
                {
                    TipShow.MsgTipError(I2.Loc.ScriptLocalization.Get("ReportVersionError2"));
                }
            });
		}
    }

    /// <summary>
    /// 测试情况读取战报
    /// </summary>
    /// <param name="reportId"></param>
    public static void TestReadServer(long reportId)
    {
        // The fixed path is also the cache path, so the network response overwrites that file
        // before it is parsed.
        _ReadFromeNet(reportId, "C:/bug_report.json");
    }

    public static void SaveToServer(long reportID, string reportContext)
    {
        // Header 1 selects the BZip2 form.
        byte[] save_data = _CombineData(reportID, reportContext, 1);

        Network.Client.save_battle_report(reportID, save_data, version, delegate(System.Reflection.MethodInfo mi, object a)
        {

        });
    }

    public static void SaveBugReport()
    { 
        long reportId = BattleReport.Instance().Data().battleID;
        // The default header 1 applies here as well, so bug reports are compressed too.
        byte[] save_data = _CombineData(reportId, BattleReport.Instance().ToJson());

        Network.Client.save_battle_report(reportId, save_data, version, delegate(System.Reflection.MethodInfo mi, object a)
        {
        });
    }

	#region func

    private static bool _ReadFromeCache(long reportID, string path)
    {
        // The cache holds three lines: player id, report id and payload. It is used only when both
        // ids match the current player and the requested report.
        string[] lines = FileHelper.ReadLinesStream(path);
        if (lines != null && lines.Length >= 3)
        {
            long playerid = long.Parse(lines[0]);
            if (playerid == DataManager.Instance().Player.Player_id)
            {
                long roundId = long.Parse(lines[1]);
                if (roundId == reportID)
                {
                    var data = System.Text.Encoding.Default.GetBytes(lines[2]);
                    int error = 0;
                    return _DoParse(data, roundId, ref error);
                }
            }
        }
        return false;
    }

    private static bool _ReadFromeNet(long reportId, string path, OnVoidHandler<int> handlerParserError = null)
    {
        // The loading indicator is ended inside the callback. The method returns true at once,
        // before any response has arrived.
        NetLoadingHandler.Instance().StartLoading(1f);
        Network.Client.get_battle_report(reportId, version, delegate(System.Reflection.MethodInfo mi, object a)
        {
            NetLoadingHandler.Instance().EndLoading();
		try {
            byte[] data = RpcResult.getResult<byte[]>(mi, a);
            BattleSimulator.simulatorType = SimulatorType.Simulator_Unknown;

			// The raw response is cached together with the player and report ids before parsing,
			// so even a version-rejected payload is kept.
			string[] savestrs = new string[3];
			savestrs[0] = DataManager.Instance().Player.Player_id.ToString();
            savestrs[1] = reportId.ToString();
			savestrs[2] = System.Text.Encoding.Default.GetString(data);
			FileHelper.WriteStreamLines(path, savestrs);

            int error = 0;
            if (!_DoParse(data, reportId, ref error))
            {
                if (handlerParserError != null)
                {
                    handlerParserError(error);
                }
            }
		} catch(battle_exception) {
				TipShow.MsgTipError(I2.Loc.ScriptLocalization.Get("Battle/FailedToReceiveReport"));
		}
        });
        return true;
    }

    private static bool _DoParse(byte[] data, long reportID, ref int error)
	{
        bool result = false;
		// Payloads of three bytes or fewer return false without starting the scene.
		if (data.Length > 3)
		{
            string mcString = System.Text.Encoding.Default.GetString(data, 0, 3);
            if (mcString.Equals("##1"))
            {
                result = true;
                // The text after the header is decompressed. A non-zero version result returns
                // false before the scene starts and leaves the code in 'error' for the caller.
                _data = new BZip2().DeCompress(System.Text.Encoding.Default.GetString(data, 3, data.Length - 3));
                error = IsVersionError(_data);
                if (error != 0)
                {
                    result = false;
                    return result;
                }
            }
            else
            {
                result = true;
                _data = System.Text.Encoding.Default.GetString(data, 3, data.Length - 3);
            }

            // This runs only after _data holds the report text.
            BattleSceneHandler.SetArgs(new BSHandlerArgs(InitType.Report));
			BattleSceneHandler.Run();
		}
        return result;
	}

    private static byte[] _CombineData(long id, string data, int encrypt = 1)
    {
        // The header is "##" followed by the encrypt value. With 1 the data is compressed, giving
        // "##1" plus the compressed text. With any other value, such as 0, the data is appended
        // raw after "##0".
        string mcString = string.Format("##{0}", encrypt);

        string combineStr = mcString;
        if (encrypt == 1)
        {
            combineStr += new BZip2().Compress(data);
        }
        else
        {
            combineStr += data;
        }
        return System.Text.Encoding.Default.GetBytes(combineStr);
    }

	#endregion
}
