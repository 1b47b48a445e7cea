/*
 * Static helpers around System.IO for existence checks, creating and deleting files and
 * directories, and reading and writing text or bytes, plus one loader for Unity Resources text
 * assets. Write methods create a missing file through CreateFile before writing. Read methods
 * return null or an empty string for a missing file instead of throwing. CsvUtil reaches files
 * through isFileExists and ReadLinesStream.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Derives from MonoBehaviour, but every member is static and no instance state is kept.
/// </summary>
public class FileHelper : MonoBehaviour
{
    /// <summary>
    /// 检查目录是否存在
    /// </summary>
    /// <param name="directoryPath">目录路径</param>
    /// <returns></returns>
    public static bool isDirectoryExists(string directoryPath)
    {
        return Directory.Exists(directoryPath);
    }

    /// <summary>
    /// 检查文件是否存在
    /// </summary>
    /// <param name="filePath">文件路径</param>
    /// <returns></returns>
    public static bool isFileExists(string filePath)
    {
        return File.Exists(filePath);
    }

    /// <summary>
    /// 创建目录
    /// </summary>
    /// <param name="directoryPath">目录路径</param>
    public static void CreateDirectory(string directoryPath)
    {
        // Directory.CreateDirectory also creates any missing parent directories.
        if (!isDirectoryExists(directoryPath))
        {
            Directory.CreateDirectory(directoryPath);
        }
    }

    /// <summary>
    /// 创建文件
    /// </summary>
    /// <param name="filePath"></param>
    /// <param name="bRecreate"></param>
    public static void CreateFile(string filePath, bool bRecreate = false)
    {
        try
        {
            // With bRecreate set, an existing file is truncated to empty. Without it, an existing
            // file is left untouched.
            if (bRecreate && isFileExists(filePath))
            {
                File.WriteAllText(filePath, string.Empty);
                return;
            }

            if (!isFileExists(filePath))
            {
                FileInfo fileInfo = new FileInfo(filePath);
                // The new file's stream is closed at once so that later writes can open the file.
                FileStream fileStream = fileInfo.Create();
                fileStream.Close();
            }
        }
        catch (IOException ioEx)
        {
            throw ioEx;
        }
    }

    /// <summary>
    /// 向文本文件中写入内容
    /// </summary>
    /// <param name="filePath">文件路径</param>
    /// <param name="data">文件内容</param>
    public static void WriteStream(string filePath, string data)
    {
        if (!isFileExists(filePath))
        {
            CreateFile(filePath);
        }

        // WriteAllText replaces the entire contents.
        File.WriteAllText(filePath, data);
    }

    /// <summary>
    /// 向文本文件中写入内容
    /// </summary>
    /// <param name="filePath">文件路径</param>
    /// <param name="data">文件内容</param>
    /// <param name="encoding">编码格式</param>
    public static void WriteStream(string filePath, string data, Encoding encoding)
    {
        if (!isFileExists(filePath))
        {
            CreateFile(filePath);
        }

        File.WriteAllText(filePath, data, encoding);
    }

    /// <summary>
    /// 写入文件
    /// </summary>
    /// <param name="filePath"></param>
    /// <param name="line"></param>
    /// <param name="appended"></param>
    public static void WriteStream(string filePath, string line, bool appended)
    {
        if (!isFileExists(filePath))
        {
            CreateFile(filePath);
        }

        // appended true adds the line at the end, and false replaces the contents; WriteLine puts
        // a newline after the line.
        StreamWriter sw = new StreamWriter(filePath, appended);
        sw.WriteLine(line);
        sw.Close();
        sw = null;
    }

    /// <summary>
    /// 向文本文件写入多行内容
    /// </summary>
    /// <param name="filePath"></param>
    /// <param name="lines"></param>
    public static void WriteStreamLines(string filePath, string[] lines)
    {
        if (!isFileExists(filePath))
        {
            CreateFile(filePath);
        }

        // Each array element becomes its own line, and earlier contents are replaced.
        File.WriteAllLines(filePath, lines);
    }

    /// <summary>
    /// 读取文本内容
    /// </summary>
    /// <param name="filePath">文件路径</param>
    /// <returns></returns>
    public static string ReadStream(string filePath)
    {
        if (!isFileExists(filePath))
        {
            // A missing file gives an empty string here, while ReadLinesStream and ReadBytes give
            // null.
            return string.Empty;
        }
        return File.ReadAllText(filePath, Encoding.Default);
    }

    /// <summary>
    /// 读取文本内容
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public static string[] ReadLinesStream(string filePath)
    {
        if (!isFileExists(filePath))
        {
            return null;
        }

        // ReadAllLines splits on \r\n, \n and \r, so a quoted CSV field containing a line break
        // reaches CsvUtil.ParseLine as separate lines.
        return File.ReadAllLines(filePath, Encoding.Default);
    }

    /// <summary>
    /// 向文本文件中写入内容
    /// </summary>
    /// <param name="filePath">文件路径</param>
    /// <param name="bytes">文件内容</param>
    public static void WriteBytes(string filePath, byte[] bytes)
    {
        if (!isFileExists(filePath))
        {
            CreateFile(filePath);
        }
        File.WriteAllBytes(filePath, bytes);
    }

    /// <summary>
    /// 读取文件字节数组
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public static byte[] ReadBytes(string filePath)
    {
        if (!isFileExists(filePath))
        {
            return null;
        }
        return File.ReadAllBytes(filePath);
    }

    /// <summary>
    /// 移除文件
    /// </summary>
    /// <param name="filePath"></param>
    public static void RemoveFile(string filePath)
    {
        if (!isFileExists(filePath))
        {
            return;
        }

        File.Delete(filePath);
    }

    /// <summary>
    /// 移除目录
    /// </summary>
    /// <param name="directory"></param>
    public static void RemoveDirectory(string directory)
    {
        if (!isDirectoryExists(directory))
        {
            return;
        }

        // Without the recursive flag, Directory.Delete throws if the directory is not empty.
        Directory.Delete(directory);
    }

    /// <summary>
    /// 清空文件
    /// </summary>
    /// <param name="filePath"></param>
    public static void Clear(string filePath)
    {
        if (!isFileExists(filePath))
        {
            return;
        }

        File.WriteAllText(filePath, string.Empty);
    }

    /// <summary>
    /// 获取文件后缀名，包含"."(如：".txt"则返回 .txt。)
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public static string GetPostfixStr(string fileName)
    {
        // For "a.b.txt" the last dot is at 3, giving ".txt". With no dot, start is -1 and
        // Substring throws ArgumentOutOfRangeException.
        int start = fileName.LastIndexOf(".");
        int length = fileName.Length;
        string postfix = fileName.Substring(start, length - start);
        return postfix;

    }

    /// <summary>
    /// 加载文本数据
    /// </summary>
    /// <param name="path"></param>
    /// <param name="content"></param>
    /// <returns></returns>
    public static bool LoadFileContent(string path, out string content)
    {
        content = string.Empty;
        // Resources.Load takes a path relative to a Resources folder, without the extension.
        TextAsset textAsset = Resources.Load<TextAsset>(path);
        // An asset that exists but has empty text is handled like a missing one: the error is
        // logged, content stays empty, and the method returns false.
        if (textAsset == null || textAsset.text.Equals(string.Empty))
        {
            LogDebug.LogError("Can't find " + path);
            return false;
        }
        content = textAsset.text;
        return true;
    }

}
