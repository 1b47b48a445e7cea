/*
 * Decides whether a dump file left by an earlier session can be used. Parse reads the file at
 * IBtInitializer.GetDumpPath(false) into lines and returns true only when IsSamePlayer and then
 * IsDataActive both accept them. Both checks read fixed line positions, each line holding one JSON
 * object, so the line order of the file is what ties them together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class AbnormalDataParser
{
	public static bool Parse()
	{
        string file = IBtInitializer.GetDumpPath(false);

        string[] lines = FileHelper.ReadLinesStream(file);

        if (!IsSamePlayer(lines))
        {
            return false;
        }

        if (!IsDataActive(lines))
        {
            return false;
        }

        return true;
	}

    /// <summary>
    /// Line index 1 is the player record, and its "pid" must equal the loaded player's Player_id. A
    /// file with fewer than two lines, a record without "pid", or no loaded player gives false.
    /// </summary>
    protected static bool IsSamePlayer(string[] linesData)
    {
        int index = 1;

        if (linesData.Length > index)
        {
            string playerData= linesData[index];

            JsonData playerJB = JsonMapper.ToObject(playerData);

            if (((IDictionary)playerJB).Contains("pid"))
            {
                long pid = long.Parse((playerJB["pid"]).ToString());

                if (DataManager.Instance().Player != null && DataManager.Instance().Player.Player_id == pid)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public static bool IsDataActive(string[] lines)
    {
        bool bRes = false;

        int offset = 4;

        if(lines.Length > offset)
        {
            offset++;

            if (offset > lines.Length - 1)
            {
                return bRes;
            }

            JsonData _jb = JsonMapper.ToObject(lines[offset]);

            if (!((IDictionary)_jb).Contains ("bty")) 
            {
                return bRes;
            }

            int ty = int.Parse (_jb ["bty"].ToString ());

            offset++;

            if(offset > lines.Length - 1)
            {
                return bRes;
            }

            JsonData _jb_wid = JsonMapper.ToObject(lines[offset]);

            long wid = long.Parse(_jb_wid ["i"] ["d"].ToString ());

            if (NewbiewLevelUtil.IsNewbiewLevel(wid) || wid == 0) 
            {
                return false;
            }

            // Types 1 and 2 carry one extra line. Scanning starts one past the final offset, so
            // for bty 1 the offset becomes 9 and lines[10] is checked first, while other types
            // start at lines[9].
            if (ty == 1 || ty == 2) 
            {
                offset++;
            }

            offset = offset + 2;

            if (lines.Length > offset)
            {
                for (int loop = lines.Length, i = offset; i < loop - 1; ++i)
                {
                    string line = lines [i + 1];

                    if (line.CompareTo (IDumper.flagEnd) == 0) 
                    {
                        break;
                    }

                    // The first line before IDumper.flagEnd that has no "ridx" key marks the data
                    // active. Lines with "ridx" are skipped.
                    JsonData _json = JsonMapper.ToObject (line);

                    if (((IDictionary)_json).Contains ("ridx")) 
                    {
                        continue;
                    }

                    bRes = true;

                    break;
                }
            }
        }

        return bRes;
    }
}
