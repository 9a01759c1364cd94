/*
 * Static file helpers that create folders, read, write and delete name.json files under a folder,
 * and read PNG bytes.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class ResourceManager {

    /// <summary>
    /// 创建文件
    /// </summary>
    /// <param name="path"></param>
    public static void CreateFile(string path)
    {
        // This overload creates a directory at path; if it already exists, it only logs and
        // returns.
        DirectoryInfo directory = new DirectoryInfo(path);
        if (directory.Exists)
        {
            Debug.Log("This file is already exists!");
            return;
        }
        //创建目录/文件夹
        Directory.CreateDirectory(path);
        Debug.Log("Create File=" + path);
    }

    /// <summary>
    /// Writes info as UTF-8 to path//name.json and replaces any existing content.
    /// </summary>
    public static void CreateFile(string path, string name, string info)
    {
        //写入文件
        File.WriteAllText(path + "//" + name + ".json", info, Encoding.UTF8);
    }

    public static string LoadFile(string path, string name)
    {
        StreamReader sr = null;

        // Only opening the file is guarded, so a missing or unreadable file returns null.
        try
        {
            sr = File.OpenText(path + "//" + name + ".json");
        }
        catch (Exception)
        {
            return null;
        }
        string info = sr.ReadToEnd();
        //关闭流
        sr.Close();
        //销毁流
        sr.Dispose();

        return info;
    }


    public static byte[] LoadImageByte(string imagePath, string name)
    {
        // Images use a single slash separator and a .png extension, and any read failure returns
        // null.
        string imageName = imagePath + "/" + name + ".png";
        try {
            return File.ReadAllBytes(imageName);
        } catch (Exception) {            
            return null;
        }        
    }
    


    public static void DeleteFile(string path, string name)
    {
        File.Delete(path + "//" + name + ".json");
    }
}
