using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class CsvUtil
{
    public CsvUtil()
    {

    }

    /// <summary>
    /// Returns null when the file is missing; otherwise one array per line, in file order, and an
    /// empty line becomes an empty array.
    /// </summary>
    public static string[][] Parse(string fileName, bool isRowHead = false)
    {
        string filePath = PathConst.CsvRootPath + fileName;
        if (!FileHelper.isFileExists(filePath))
        {
            return null;
        }

        List<string[]> listRowData = new List<string[]>();
        string[] lines = FileHelper.ReadLinesStream(filePath);

        for (int i = 0; i < lines.Length; i++)
        {
            //如果不包含列名,则不解析首行
            if (i == 0 && !isRowHead)
            {
                // Index 0 is taken as the header and dropped unless isRowHead is true.
                continue;
            }

            listRowData.Add(ParseLine(lines[i]));

        }

        return listRowData.ToArray();
    }

    /// <summary>
    /// Maps the field at keyCol to its whole row. A duplicate key overwrites the earlier row, so
    /// the last one wins.
    /// </summary>
    public static Dictionary<string, string[]> Parse(string fileName, int keyCol, bool isRowHead = false)
    {
        string filePath = PathConst.CsvRootPath + fileName;
        if (!FileHelper.isFileExists(filePath))
        {
            return null;
        }
        Dictionary<string, string[]> dictRetData = new Dictionary<string, string[]>();

        string[] lines = FileHelper.ReadLinesStream(filePath);

        for (int i = 0; i < lines.Length; i++)
        {
            //如果不包含列名,则不解析首行
            if (i == 0 && !isRowHead)
            {
                continue;
            }
            string[] rowData = ParseLine(lines[i]);
            if (rowData.Length <= keyCol)
            {
                // A single line with keyCol or fewer fields, an empty line included, discards the
                // whole map and returns null rather than a partial result.
                return null;
            }
            dictRetData[rowData[keyCol]] = rowData;
        }

        return dictRetData;
    }

    /// <summary>
    /// Linear search that returns the first row whose keyCol field equals keyValue exactly. It
    /// returns null for an empty keyValue, a missing file or no match, and also when it reaches a
    /// line too short to have keyCol, even if a later line would match.
    /// </summary>
    public static string[] Parse(string fileName, int keyCol, string keyValue, bool isRowHead = false)
    {
        
        //如果要查找的值为空，则返回为空
        if (string.IsNullOrEmpty(keyValue))
        {
            return null;
        }
        string filePath = PathConst.CsvRootPath + fileName;
        if (!FileHelper.isFileExists(filePath))
        {
            return null;
        }
        string[] lines = FileHelper.ReadLinesStream(filePath);

        for (int i = 0; i < lines.Length; i++)
        {
            //如果不包含列名,则不解析首行
            if (i == 0 && !isRowHead)
            {
                continue;
            }
            string[] rowData = ParseLine(lines[i]);
            if (rowData.Length <= keyCol)
            {
                return null;
            }
            if (keyValue == rowData[keyCol])
            {
                return rowData;
            }
          
        }

        return null;
    }

    /// <summary>
    /// 解析Line数据
    /// </summary>
    /// <param name="csv"></param>
    /// <returns></returns>
    private static string[] ParseLine(string csv)
    {
        string[] data = null;
        List<string> listData = new List<string>();
        List<string> listBackData = new List<string>();

        if (!string.IsNullOrEmpty(csv))
        {
            int lastCommaPos = 0;   //上一个","的位置
            int quoteCount = 0;     //"出现的次数
            string lastComer = string.Empty;

            // Forward pass: a comma splits only when an even number of quotes has been seen so
            // far, meaning it sits outside a quoted field.
            for(int i=0;i<csv.Length;i++)
            {
                if (csv[i] == '"')
                {
                    ++quoteCount;
                }
                else if (csv[i] == ',' && quoteCount % 2 == 0)
                {
                    listData.Add(ReplaceQuote(csv.Substring(lastCommaPos, i - lastCommaPos)));

                    lastCommaPos = i + 1;
                }

                // At the last character, the text after the last splitting comma is held as
                // lastComer instead of being added. For "a,b" lastCommaPos is 2, so lastComer is
                // "b". A line ending in a splitting comma leaves lastComer empty, so "a," yields
                // only ["a"].
                if (i == csv.Length - 1 && lastCommaPos < csv.Length)
                {
                    lastComer = csv.Substring(lastCommaPos, i - lastCommaPos + 1);
                }
            }

            // The tail is split again from its end with a fresh quote count, so commas the forward
            // pass treated as inside unbalanced quotes can still split here. Each piece is
            // reversed back before ReplaceQuote.
            if (!string.IsNullOrEmpty(lastComer))
            {
                lastCommaPos = 0;
                quoteCount = 0;
                string revertStr = Reverse(lastComer);
                for (int i = 0; i < revertStr.Length; i++)
                {
                    if (revertStr[i] == '"')
                    {
                        ++quoteCount;
                    }
                    else if (revertStr[i] == ',' && quoteCount % 2 == 0)
                    {
                        listBackData.Add(ReplaceQuote(Reverse(revertStr.Substring(lastCommaPos, i - lastCommaPos))));

                        lastCommaPos = i + 1;
                    }
                    if (i == revertStr.Length - 1 && lastCommaPos < revertStr.Length)
                    {
                        listBackData.Add(ReplaceQuote(Reverse(revertStr.Substring(lastCommaPos, i - lastCommaPos + 1))));

                        lastCommaPos = i + 1;
                    }
                }

                string[] backData = listBackData.ToArray();
                // Pieces were gathered right to left; reversing the array restores left-to-right
                // order before they are appended.
                System.Array.Reverse(backData);

                listData.AddRange(backData);
            }
        }
        // Null or empty input yields an empty array.
        data = listData.ToArray();
        return data;
    }

    /// <summary>
    /// 反转
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    private static string Reverse(string str)
    {
        // Each character is prepended, so "abc" becomes "cba".
        string retStr = string.Empty;

        foreach (char char1 in str)
        {
            retStr = char1.ToString() + retStr;
        }

        return retStr;
    }

    /// <summary>
    /// 读取CSV的值现在要做的是要把双引号去掉，连续的两个双引号替换成一个双引号。注意不连续的两个双引号则替换成空。
    /// </summary>
    /// <param name="csvValue"></param>
    /// <returns></returns>
    private static string ReplaceQuote(string csvValue)
    {
        string csvV = csvValue;

        if (!string.IsNullOrEmpty(csvValue))
        {
            // Matches only when the value both starts and ends with a quote; the $ anchor makes
            // the lazy group take everything between the outer quotes. For "\"a\"\"b\"" the group
            // is a""b, which becomes a"b.
            Match myMatch = Regex.Match(csvValue, "^\"(.*?)\"$");
            if (myMatch.Success)
                csvV = myMatch.Result("${1}").Replace("\"\"", "\"");
            else
                csvV = csvV.Replace("\"\"", "\"");
        }
        // Null or empty input is returned as given.
        return csvV;
    }
}
