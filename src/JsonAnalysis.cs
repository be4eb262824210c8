/*
 * Serializable shapes that JsonUtility fills from the spread UI config: a root holding a list of
 * four-string nodes.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SpreadUINode
{
    public string Name;

    public string GlobalName;

    public string Packname;

    public string Sprite;
}

[System.Serializable]
public class SpreadUIData
{
    public List<SpreadUINode> SpreadUIList;
}

public class JsonAnalysis
{
}
