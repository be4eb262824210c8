using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;

/// <summary>
/// Reads and writes the save files as JSON text. Every SetData rewrites the whole file and every
/// GetData reads it again from disk, so nothing is cached between calls.
/// </summary>
public static class IOHelper
{
    /// <summary>
    /// 创建文件夹，已存在时什么也不做
    /// </summary>
    public static void CreateDirectory(string path)
    {
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
    }

    /// <summary>
    /// 把对象序列化为JSON写入文件，覆盖旧内容
    /// </summary>
    public static void SetData(string path, object obj)
    {
        string json = JsonConvert.SerializeObject(obj, Formatting.Indented);
        File.WriteAllText(path, json, Encoding.UTF8);
    }

    /// <summary>
    /// 从文件读取JSON并还原为type类型的对象；文件不存在时返回null
    /// </summary>
    public static object GetData(string path, Type type)
    {
        if (!File.Exists(path))
        {
            return null;
        }

        string json = File.ReadAllText(path, Encoding.UTF8);
        return JsonConvert.DeserializeObject(json, type);
    }
}
