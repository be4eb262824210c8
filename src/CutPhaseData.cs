using UnityEngine;

/// <summary>
/// Serialized settings for one cutting phase, edited in the inspector.
/// </summary>
[System.Serializable]
public class CutPhaseData
{
    /// <summary>
    /// 切菜类型
    /// </summary>
    public CutType cutType;
    /// <summary>
    /// 切菜方向
    /// </summary>
    public CutDirection cutDirection;
    /// <summary>
    /// 切菜开始位置
    /// </summary>
    public Vector2 knifePos;
    /// <summary>
    /// 切菜显示切的方式时，刀的角度
    /// </summary>
    public Vector3 knifeAngle;
    /// <summary>
    /// 切菜描边的范围,依赖与方向
    /// </summary>
    public float cutLength;
    /// <summary>
    /// 切菜描边的范围，依赖与方向
    /// </summary>
    public float cutRange;
    /// <summary>
    /// 保存骨骼动画配置中切割动画的名字
    /// </summary>
    public string cutAnimationName;
    /// <summary>
    /// 保存骨骼动画配置中切割完毕动画的名字
    /// </summary>
    public string cutOverAnimationName;
    /// <summary>
    /// 被激活的食物（例如含具体食物）
    /// </summary>
    public GameObject objWith;
}
