/*
 * Looks brushes up in seasonBrushes by type, and the first match wins. InitBrush activates and
 * inits that brush, doing nothing when none matches. GetBrush returns it, or null when no brush
 * has that type.
 */
using UnityEngine;

public class SeasonBrushManager : Singleton<SeasonBrushManager>
{
    /// <summary>
    /// 刷子
    /// </summary>
    public SeasonBrush[] seasonBrushes;

    /// <summary>
    /// 初始化刷子，找到刷子并启动刷子
    /// </summary>
    /// <param name="sbt"></param>
    public void InitBrush(SeasonBrushType sbt) 
    {
        for (int i = 0; i < seasonBrushes.Length; i++)
        {
            if (seasonBrushes[i].seasonBrushType == sbt)
            {
                seasonBrushes[i].gameObject.SetActive(true);
                seasonBrushes[i].Init();
                return;
            }
        }
    }

    public SeasonBrush GetBrush(SeasonBrushType sbt) 
    {
        for (int i = 0; i < seasonBrushes.Length; i++)
        {
            if (seasonBrushes[i].seasonBrushType == sbt)
            {
                return seasonBrushes[i];
            }
        }
        return null;
    }
}
