/*
 * Singleton that maps the selected store config to a Resources path and lazily loads its promotion
 * node list on first read, caching it for later calls.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 解析推广界面的配置文件
/// </summary>
public class UIMoreGameConfig : Singleton<UIMoreGameConfig>
{
    public enum Config
    {
        Oppo,
        Vivo,
        XiaoMi,
        Huawei
    }
    /// <summary>
    /// Read only when the list is first built; changing it afterwards does not reload the cached
    /// list.
    /// </summary>
    public Config CurrentConfig = Config.Oppo;
    
    private string _configPath;
    private List<SpreadUINode> _spreadUIList;
    public List<SpreadUINode> SpreadUIList
    {
        get
        {
            // The null check makes the load happen once per instance; a missing asset or bad JSON
            // throws out of this getter via AnalysisJson.
            if(_spreadUIList == null)
            {
                switch (CurrentConfig)
                {
                    case Config.Oppo:
                        // Paths are relative to a Resources folder and have no extension, as
                        // Resources.Load requires.
                        _configPath = "Config/Oppo/SpreadUIConfig";
                        break;
                    case Config.Vivo:
                        _configPath = "Config/Vivo/SpreadUIConfig";
                        break;
                    case Config.XiaoMi:
                        _configPath = "Config/XiaoMi/SpreadUIConfig";
                        break;
                    case Config.Huawei:
                        _configPath = "Config/Huawei/SpreadUIConfig";
                        break;
                    default:
                        _configPath = "Config/Oppo/SpreadUIConfig";
                        break;
                }

                _spreadUIList = new List<SpreadUINode>();
                _spreadUIList = ConfigManagerByJson.AnalysisJson<SpreadUIData>(_configPath).SpreadUIList;
            }

            return _spreadUIList;
        }
    }

    public UIMoreGameConfig()
    {

    }

}
