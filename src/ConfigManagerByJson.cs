/*
 * Loads a Resources text asset by path and deserializes it with JsonUtility into T; an empty path
 * logs a warning and yields null.
 */
using System;
using UnityEngine;

public static class ConfigManagerByJson
{
    /// <summary>
    /// 解析Json
    /// </summary>
    public static T AnalysisJson<T>(string jsonPath) where T : class
    {
        if (string.IsNullOrEmpty(jsonPath))
        {
            Debug.LogWarning("jsonPath IsNullOrEmpty");
            return null;
        }

        T deserializeBaseClass = null;
        try
        {
            deserializeBaseClass = JsonUtility.FromJson<T>(Resources.Load<TextAsset>(jsonPath).text);
        }
        catch
        {
            // Any failure, a missing asset included, becomes this generic exception.
            throw new Exception("JSon解析出错！ConfigManagerByJson/AnalysisJson");
        }
        return deserializeBaseClass;
    }
}
