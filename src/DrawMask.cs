using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Paints the rice mask under the pointer during brushing. After SetAble(true), every frame with
/// the button held marks the pointer's world position as painted and, when prefBrush is set in
/// the scene, places a copy of it there. SetAble(false) stops painting; what was painted stays.
/// The brushing count itself is done by BrushCollider's triggers, not here.
/// </summary>
public class DrawMask : Singleton<DrawMask>
{
    //刷子印，每个涂过的点放一个
    public GameObject prefBrush;

    //两个涂点之间的最小距离，指针不动时不重复涂
    private const float Spacing = 0.2f;

    //是否可以涂
    private bool _able;

    //涂过的点
    private List<Vector2> _paintedPoints = new List<Vector2>();

    private void Update()
    {
        if (!_able || !Input.GetMouseButton(0))
        {
            return;
        }

        Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (_paintedPoints.Count > 0 && (pos - _paintedPoints[_paintedPoints.Count - 1]).magnitude < Spacing)
        {
            return;
        }

        _paintedPoints.Add(pos);

        if (prefBrush != null)
        {
            GameObject objBrush = Instantiate(prefBrush);
            objBrush.transform.SetParent(transform, true);
            // The mark lies at the mask's depth.
            objBrush.transform.position = new Vector3(pos.x, pos.y, transform.position.z);
            objBrush.SetActive(true);
        }
    }

    /// <summary>
    /// 开关涂抹
    /// </summary>
    public void SetAble(bool able)
    {
        _able = able;
    }
}
